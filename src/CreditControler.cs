/*
 * Builds the credits list by cloning a row template for each entry, then hides the template. For
 * every entry that has a bot sprite, it also scatters a floating Deadbot beside the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using FMODUnity;

public class CreditControler : MonoBehaviour
{
    public CreditVisualEntry EntryPrefab;

    public List<CreditEntry> entries;

    public Deadbot dead;
    public void Awake()
    {
        // Walks the list backwards; each clone is appended as the last child of the template's
        // parent, so rows end up in reverse list order.
        for (int i = entries.Count - 1; i >= 0; i--)
        {
            var entry = entries[i];

            var copy = Instantiate(EntryPrefab, EntryPrefab.transform.parent);

            copy.JobText.text = entry.Job;
            copy.NameText.text = entry.Identity;

            if (entry.BotVisual != null)
            {
                var created = Instantiate(dead, transform.parent);

                // x falls in [-2, 2) and y sits about 3 units per index; for example, entry 4 gets
                // a y in [11.5, 12.5).
                created.transform.localPosition = new Vector3(4f * (UnityEngine.Random.value - 0.5f), 3 * i + UnityEngine.Random.value - 0.5f, 0);
                created.Visual.sprite = entry.BotVisual;
            }

            if(entry.IsTitle)
            {
                // Title rows get a smaller, centred job text.
                copy.JobText.fontSize = 10;
                copy.JobText.alignment = TextAnchor.MiddleCenter;
            }
        }

        EntryPrefab.gameObject.SetActive(false);
    }
}
