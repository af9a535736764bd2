/*
 * Holds the background and completed-mark images that draw one challenge star.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeStarUI : MonoBehaviour
{
    public Image BG;
    public Image Completed;
}
