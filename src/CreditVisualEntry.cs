/*
 * Holds the job and name text fields for one credits row.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditVisualEntry : MonoBehaviour
{
    public Text JobText;
    public Text NameText;
}
