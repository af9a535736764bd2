/*
 * Opens the skin panel after a short press animation, and keeps a pastille showing whether any new
 * skin is waiting. When the saved "BotCount" is below 2, the completion text is hidden and
 * `DestroyTarget` is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SkinOpenButton : MonoBehaviour
{
    public GameObject DestroyTarget;
    public SkinPanel Panel;
    public GameObject Visual;
    public GameObject Pastille;
    public Text CompletionText;

    void Start()
    {
        Pastille.SetActive(false);
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0) < 2)
        {
            CompletionText.gameObject.SetActive(false);
            Destroy(DestroyTarget);
        }
        NeedRefresh();
        // Assigning, not adding, makes this the panel's single close listener, so the pastille is
        // updated after every close or panel refresh.
        Panel.OnClose = NeedRefresh;
    }

    public void NeedRefresh()
    {
        Pastille.SetActive(LocalSaveData.instance.HasNewSkin());
    }

    public void OnClic()
    {
        TweenScale.AddTween(Visual, Vector3.one * 0.8f, Vector3.one * 1f, .15f).UnscaledTime = true;
        StartCoroutine(OpenRoutine());
    }

    IEnumerator OpenRoutine()
    {
        // Waits the same 0.15 s as the press tween, in real time, so the delay is not affected by
        // the time scale.
        yield return new WaitForSecondsRealtime(.15f);
        Panel.Open();
    }
}
