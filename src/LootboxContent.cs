/*
 * Serializable record of one reward's values, with no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class LootboxContent {

	public Lootbox_lootType Type;
	public bool RareItem;
	public Sprite Visual;
	public float Data;
	public float Weight;
	
}
