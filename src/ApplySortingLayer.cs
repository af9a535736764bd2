/*
 * Stores inspector flags and values for a sorting layer ID and a sorting order, and runs in edit
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ApplySortingLayer : MonoBehaviour
{
    [SerializeField] private bool m_applySortingLayer = false;
    [SerializeField] private int m_sortingLayerID = 0;
    [SerializeField] private bool m_applySortingOrder = false;
    [SerializeField] private int m_sortingOrder = 0;
}
