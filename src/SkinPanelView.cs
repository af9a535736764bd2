/*
 * Builds the scrollable skin list by cloning a template cell once for each skin, pairing
 * `Skins[i]` with `SkinVisuals[i]`, and then hiding the template. It also maps saved skin IDs to
 * list indices, positions the scroll content on a given index, refreshes every cell's ownership
 * look, and counts owned skins for the completion total.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class SkinPanelView : ShopPanel
{
    public List<Skin> Skins;
    public List<Sprite> SkinVisuals;

    public SkinUIView ViewPrefab;

    SkinRecapView m_recapView;
    ScrollRect m_srollingRect;

    public void Awake()
    {
    }

    /// <summary>
    /// `SkinVisuals` must have at least as many entries as `Skins`. Clones are created under the
    /// template's parent so they join the same layout.
    /// </summary>
    public void Initialise(SkinRecapView recap)
    {
        m_recapView = recap;
        for (int i = 0; i < Skins.Count; i++)
        {
            Skin skin = Skins[i];
            SkinUIView view = GameObject.Instantiate(ViewPrefab, ViewPrefab.transform.parent);
            view.Skin = skin;
            view.Build(m_recapView, SkinVisuals[i]);
        }

        StartCoroutine(ResizeContent());

        ViewPrefab.gameObject.SetActive(false);
        m_srollingRect = GetComponent<ScrollRect>();
    }

    /// <summary>
    /// After half a second of real time, lets the `ContentSizeFitter` size the content width once,
    /// then turns fitting off so the extra 60 units of padding are not overwritten.
    /// </summary>
    IEnumerator ResizeContent()
    {
        yield return new WaitForSecondsRealtime(.5f);

        ContentSizeFitter fitter = GetComponentInChildren<ContentSizeFitter>();
        fitter.SetLayoutHorizontal();
        fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        RectTransform rect = fitter.GetComponent<RectTransform>();
        Vector2 newSize = rect.sizeDelta;
        newSize.x += 60;
        rect.sizeDelta = newSize;
    }

    /// <summary>
    /// Returns the list index of the skin with the given ID. An unknown ID falls back to index 0.
    /// </summary>
    public int GetID(int skinID)
    {
        for (int i = 0; i < Skins.Count; i++)
        {
            Skin skin = Skins[i];
            if (skin.ID == skinID)
            {
                return i;
            }
        }
        return 0;
    }

    public override void SetEnable(bool b)
    {
        base.SetEnable(b);
        m_srollingRect.enabled = b;
    }

    /// <summary>
    /// Takes a list index, offsets it by one and clamps it to the last child. For example, index 2
    /// with 5 children targets child 3, and index 9 targets child 4. The content is then moved by
    /// the negated x so that child lands at the content's origin.
    /// </summary>
    public void ForceScroll(int skinId)
    {
        m_srollingRect.enabled = false;
        int index = Mathf.Min(skinId + 1, m_srollingRect.content.transform.childCount - 1);
        Vector3 TargetPosition = m_srollingRect.content.transform.GetChild(index).localPosition;
        Vector3 newposition = new Vector3(-TargetPosition.x, 0, 0);
        m_srollingRect.content.transform.localPosition = newposition;
        m_srollingRect.enabled = true;
    }

    public void Refresh()
    {
        SkinUIView[] views = GetComponentsInChildren<SkinUIView>();
        foreach (SkinUIView view in views)
        {
            view.CheckOwn();
            view.CheckColor();
        }
    }

    /// <summary>
    /// Adds one to the caller's running `totalCount` for every skin, and returns only the owned
    /// count according to `PurchaseSaver.HasSkin`.
    /// </summary>
    public int GetCompletion(ref int totalCount)
    {
        int hasCount = 0;
        for (int i = 0; i < Skins.Count; i++)
        {
            totalCount++;
            if (PurchaseSaver.HasSkin(Skins[i].ProductName))
            {
                hasCount++;
            }
        }
        return hasCount;
    }
}
