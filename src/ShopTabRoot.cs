/*
 * Holds the shop tabs and keeps one page visible. ClicOnTab records the tab, and ChangeTabAction
 * hides every page before showing the recorded one. It also searches the tabs for the first
 * affordable item or for a product, returning tab and item indices that ForceClicOnId turns into a
 * click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class ShopTabRoot : MonoBehaviour, ICollectionPastille
{
    public Text Title;

    private ShopTabButton m_lastButtonPressed;
    private List<ShopTabButton> m_buttons;

    public void Initialise()
    {
        m_buttons = GetComponentsInChildren<ShopTabButton>().ToList();
        foreach (ShopTabButton button in m_buttons)
        {
            button.Initialise(this);

            // A tab whose GameObject is named "Button (3)" is deactivated at startup but stays in
            // the list.
            if (button.transform.gameObject.name == "Button (3)")
            {
                button.transform.gameObject.SetActive(false);
            }
        }
    }

    public void ClicOnTab(ShopTabButton shopTabButton)
    {
        m_lastButtonPressed = shopTabButton;
        ChangeTabAction();
    }

    public void ChangeTabAction()
    {
        foreach (var button in m_buttons)
        {
            button.PanelToActivate.SetEnable(false);
            // Unselected tabs get a fully transparent Visual; the chosen one is set to white
            // below.
            button.Visual.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }

        if (Title != null)
        {
            Title.text = m_lastButtonPressed.Title;
        }

        m_lastButtonPressed.Visual.color = Color.white;
        m_lastButtonPressed.PanelToActivate.SetEnable(true);
    }

    /// <summary>
    /// Each tab is queried and updates its own badge; the result is true if any tab needs one.
    /// </summary>
    public bool NeedShowPastille(bool hasMagnetor)
    {
        bool needShow = false;
        foreach (ShopTabButton button in m_buttons)
        {
            needShow |= button.NeedShowPastille(hasMagnetor);
        }
        return needShow;
    }

    public int SetFirstByableSelected(out int buttonID)
    {
        buttonID = -1;
        // The loop stops before the last tab, so that tab is never searched.
        for (int i = 0; i < m_buttons.Count - 1; ++i)
        {
            ShopTabButton button = m_buttons[i];
            int needTarget = button.PanelToActivate.GetFirstByable();
            if (needTarget >= 0)
            {
                buttonID = needTarget;
                return i;
            }
        }
        return -1;
    }

    public int GetProduct(string product, out int buttonID)
    {
        buttonID = -1;
        for (int i = 0; i < m_buttons.Count; ++i)
        {
            ShopTabButton button = m_buttons[i];
            int needTarget = button.PanelToActivate.GetProduct(product);
            if (needTarget >= 0)
            {
                buttonID = needTarget;
                return i;
            }
        }
        return -1;
    }

    public void ForceClicOnId(int id, int btnId = 0)
    {
        // The item index is capped at 3: a request for item 5 clicks item 3.
        if (btnId >= 3)
        {
            btnId = 3;
        }
        m_buttons[id].OnClic(btnId);
    }
}
