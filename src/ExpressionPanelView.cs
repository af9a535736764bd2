/*
 * Fills a shop scroll list with one EyeUIView per player eye sprite, cloned from a template under
 * the same parent, then hides the template. ResizeContent widens the content after layout settles.
 * ForceScroll jumps to an entry, and Refresh and GetCompletion query each active entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


public class ExpressionPanelView : ShopPanel
{
    public EyeUIView ViewPrefab;
    private SkinRecapView m_recapView;
    private ScrollRect m_srollingRect;

    public void Initialise(SkinRecapView recap, Player player)
    {
        for (int i = 0; i < player.Eyes.Eyes.Count; i++)
        {
            Sprite eyeSprite = player.Eyes.Eyes[i];
            EyeUIView newView = Instantiate(ViewPrefab, ViewPrefab.transform.parent);
            newView.Visual.sprite = eyeSprite;
            newView.ID = i;
            // The last eye index is passed as the random ID, so that eye counts as owned in
            // IsOwned.
            newView.Initialise(recap, player.Eyes.Eyes.Count - 1);
        }
        StartCoroutine(ResizeContent());

        ViewPrefab.gameObject.SetActive(false);

        m_srollingRect = GetComponent<ScrollRect>();

    }

    private IEnumerator ResizeContent()
    {
        // Waits half a second of real time for layout, fits the width once, then freezes it and
        // adds 60 units of padding.
        yield return new WaitForSecondsRealtime(0.5f);
        ContentSizeFitter fitter = GetComponentInChildren<ContentSizeFitter>();
        fitter.SetLayoutHorizontal();
        fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        RectTransform trans = fitter.GetComponent<RectTransform>();
        Vector2 size = trans.sizeDelta;
        size.x += 60.0f;
        trans.sizeDelta = size;
    }

    public override void SetEnable(bool b)
    {
        base.SetEnable(b);
    }


    public void ForceScroll(int skinId)
    {
        // Scrolling is paused while the content is moved. The index is offset by one and clamped:
        // with 5 children, skinId 2 picks child 3 and skinId 9 picks child 4.
        m_srollingRect.enabled = false;
        int index = Mathf.Min(skinId+1, m_srollingRect.content.transform.childCount - 1);

        Vector3 pos = m_srollingRect.content.transform.GetChild(index).localPosition;
        Vector3 newContentPos = new Vector3(-pos.x, 0, 0);
        Debug.Log(newContentPos);
        m_srollingRect.content.transform.localPosition = newContentPos;
        m_srollingRect.enabled = true;
    }

    public void Refresh()
    {
        EyeUIView[] items = GetComponentsInChildren<EyeUIView>();
        foreach(var item in items)
        {
            item.CheckOwn();
        }
    }

    public int GetCompletion(ref int totalItems)
    {
        int own = 0;
        // Inactive children, such as the hidden template, are not returned, so they are not
        // counted.
        var items = GetComponentsInChildren<EyeUIView>();
        foreach (var item in items)
        {
            totalItems++;
            if (item.IsOwned())
            {
                own++;
            }
        }

        return own;
    }
}
