/*
 * Fills a lootbox's cards with weighted random contents and gives the player the items on the
 * cards that pay out. Initialise collects the cards under CardRoot and numbers them. Reveal runs
 * once per box until Reset, starting a coroutine that gives each card a content drawn from a
 * per-slot type pool and collects it for the first four or six slots. It marks the opening
 * finished a second after the last card; IsOpen reports that flag and OnClose clears it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class LootboxUI : MonoBehaviour
{
    public GameObject CardRoot;

    List<LootboxCard> m_cards;
    bool m_opened = false;
    bool m_openningFinished = false;

    public void Initialise()
    {
        m_openningFinished = false;

        m_cards = CardRoot.GetComponentsInChildren<LootboxCard>().ToList();

        for (int i = 0; i < m_cards.Count; i++)
        {
            var card = m_cards[i];
            card.Initialise(i);
        }
    }

    public void Reveal(Player player)
    {
        if (!m_opened)
        {
            m_opened = true;
            player.ChallengeManager.OnOpenLootBox();
            StartCoroutine(RevealCoroutine(player));
        }
    }

    IEnumerator RevealCoroutine(Player player)
    {
        var box = LootboxManager.instance.Content;

        List<Lootbox_lootType> forbiddenTypes = new List<Lootbox_lootType>();

        // Four cards pay out, or six with turbo loot; any remaining cards are revealed but not
        // collected.
        int cardToReveal = 4 + (PurchaseSaver.HasTurboLoot() ? 2 : 0);

        // Shuffles the paying cards' indices by pushing each one to the front or the back at
        // random, e.g. 0, then 1 in front, 2 at the back and 3 in front gives 3,1,0,2; without
        // turbo loot, cards 4 and 5 are appended so they stay last.
        List<int> cardRandomID = new List<int>();
        for (int i = 0; i < cardToReveal; i++)
        {
            if (UnityEngine.Random.value > 0.5f)
                cardRandomID.Insert(0, i);
            else
                cardRandomID.Add(i);
        }

        if (!PurchaseSaver.HasTurboLoot())
        {
            cardRandomID.Add(4);
            cardRandomID.Add(5);
        }

        // cardRandomID always holds six indices, so this loop needs at most six cards.
        for (int i = 0; i < m_cards.Count; i++)
        {
            List<Lootbox_lootType> availlableTypesContents = new List<Lootbox_lootType>();

            // Slots below ForcedItemCount draw only the four consumables, the next RandomITemCount
            // slots draw from all seven types, and any later slot draws only gold.
            if (i < box.ForcedItemCount)
            {
                availlableTypesContents.Add(Lootbox_lootType.CASH_MACHINE);
                availlableTypesContents.Add(Lootbox_lootType.DRINK);
                availlableTypesContents.Add(Lootbox_lootType.FUEL);
                availlableTypesContents.Add(Lootbox_lootType.SHIELD);

                if (availlableTypesContents.Count == 0)
                    availlableTypesContents.Add(Lootbox_lootType.GOLD);
            }
            if (i < (box.RandomITemCount + box.ForcedItemCount) && i >= box.ForcedItemCount)
            {
                availlableTypesContents.Add(Lootbox_lootType.CASH_MACHINE);
                availlableTypesContents.Add(Lootbox_lootType.DRINK);
                availlableTypesContents.Add(Lootbox_lootType.FUEL);
                availlableTypesContents.Add(Lootbox_lootType.SHIELD);

                availlableTypesContents.Add(Lootbox_lootType.GOLD);
                availlableTypesContents.Add(Lootbox_lootType.SKIN);
                availlableTypesContents.Add(Lootbox_lootType.EYE);
            }
            if (i >= (box.RandomITemCount + box.ForcedItemCount))
            {
                availlableTypesContents.Add(Lootbox_lootType.GOLD);
            }

            List<Lootbox_lootType> replacedContent = new List<Lootbox_lootType>();

            // Consumables the player already holds more than three of stay drawable, but
            // GetContent swaps them for the box's default content.
            if (player.Charac.CurrentCashMachin > 3)
                replacedContent.Add(Lootbox_lootType.CASH_MACHINE);
            if (player.Charac.CurrentEnergyDrink > 3)
                replacedContent.Add(Lootbox_lootType.DRINK);
            if (player.Charac.CurrentFuelBonus > 3)
                replacedContent.Add(Lootbox_lootType.FUEL);
            if (player.Charac.CurrenShield > 3)
                replacedContent.Add(Lootbox_lootType.SHIELD);


            // Non-gold types already drawn are removed so they do not repeat; if this empties a
            // pool, GetContent logs an error and falls back to the box's first content.
            foreach (Lootbox_lootType type in forbiddenTypes)
            {
                availlableTypesContents.Remove(type);
            }
            
            var card = m_cards[cardRandomID[i]];
            var content = GetContent(box, availlableTypesContents, replacedContent);
            if (content.Type != Lootbox_lootType.GOLD)
                forbiddenTypes.Add(content.Type);

            card.Reveal(content, box, i < cardToReveal);

            if (i < cardToReveal)
                box.CollectContent(player, content);

            // Realtime waits keep the card cascade timing independent of the game's time scale.
            yield return new WaitForSecondsRealtime(0.1f);
        }

        yield return new WaitForSecondsRealtime(1.0f);
        m_openningFinished = true;
    }


    public LootboxContent GetContent(LootboxLevel box, List<Lootbox_lootType> availlableTypesContents, List<Lootbox_lootType> replacedContent)
    {
        float total = 0;

        List<LootboxContent> availlableContent = new List<LootboxContent>();

        foreach (LootboxContent c in box.Content)
        {
            if (availlableTypesContents.Contains(c.Type))
            {
                availlableContent.Add(c);
                total += c.Weight;
            }
        }

        
        // Picks by weight: contents are sorted heaviest first and rand walks down them. With
        // weights 5, 3 and 2 the total is 10, and a rand of 6.5 passes the 5, leaves 1.5 and lands
        // on the weight-3 item.
        float rand = UnityEngine.Random.value * total;

        Comparison<LootboxContent> wCompare =
              delegate (LootboxContent c1, LootboxContent c2)
              {
                  // The weight difference is truncated to int, so weights less than 1 apart sort
                  // as equal.
                  return -(int)(c1.Weight - c2.Weight);
              }
           ;

        availlableContent.Sort(wCompare);

        foreach (LootboxContent content in availlableContent)
        {
            if (rand < content.Weight)
            {
                if (replacedContent.Contains(content.Type))
                {
                    return box.GetDefaultContent();
                }
                else if (content.Type == Lootbox_lootType.SKIN && ObscuredPrefs.GetBool(string.Format("LootSkin{0:D3}", (int)content.Data)))
                {
                    return box.GetRareDefaultContent();
                }
                else if (content.Type == Lootbox_lootType.EYE && ObscuredPrefs.GetBool(string.Format("Eyes_{0:D3}", (int)content.Data)))
                {
                    return box.GetRareDefaultContent();
                }

                return content;
            }

            rand -= content.Weight;
        }

        Debug.LogError("CAN'T FIND LOOT ITEM");
        return box.Content[0];
    }

    public bool IsOpen()
    {
        return m_openningFinished;
    }

    public void OnClose()
    {
        m_openningFinished = false;
    }

    public void Reset()
    {
        m_openningFinished = false;
        m_opened = false;

        foreach (var card in m_cards)
        {
            card.Reset();
        }
    }
}
