/*
 * Fills the Content list at start with one new item per sprite, showing that sprite on the item's
 * first Image found.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuDialog : MonoBehaviour
{
    [HideInInspector]
    public Image DragItem;
    public GameObject CustoItemPrefab;
    public RectTransform Content;
    public List<Sprite> Sprites = new List<Sprite>();

    private void Start()
    {
        // An empty Sprites list leaves Content unchanged.
        foreach (Sprite sprite in Sprites)
        {
            GameObject item = Instantiate(CustoItemPrefab);
            item.GetComponentInChildren<Image>().sprite = sprite;
            item.GetComponent<RectTransform>().SetParent(Content); //set the parent to "Content"
        }
    }
}
