/*
 * Turns on one randomly chosen eye object when the robot starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class BotEyesSelector : MonoBehaviour
{
    [Header("Eyes Sprites")]
    public GameObject[] Eyes;

    int activeEye;

    // Start is called before the first frame update
    void Start()
    {
        NewEyes();
    }

    void NewEyes()
    {
        // Integer Random.Range excludes its maximum, so the index runs from 0 to Length - 1.
        activeEye = Random.Range(0, Eyes.Length);
        Eyes[activeEye].SetActive(true);
    }
}
