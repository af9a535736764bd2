/*
 * Runs the splash screen. After a 0.5 s delay it starts the splash sound, music and animation.
 * Once at least 2 s of unscaled time have passed, the gyroscope pans a parallax layer and a press
 * outside the UI starts loading the next scene. The tutorial loads when BotCount is zero or
 * missing, and the endless scene loads otherwise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class CosmobotSplashScreen : MonoBehaviour
{
    public Transform Paralax;
    public float GyroSpeed = 10;
    public Animator Animator;
    private float m_timer = 2;

    private bool m_isOpen;

    void Awake()
    {
        // The Animator stays off until Start's delay ends, so the animation starts together with
        // the sound.
        Animator.enabled = false;
    }


    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_SplashScreen_01");
        AudioControler.instance.PlayMusic("event:/MUSIC/MUS_SplashScreen_01", 0);
        Animator.enabled = true;
        m_isOpen = true;
    }

    public void Update()
    {
        m_timer -= Time.unscaledDeltaTime;
        // Both the 2 s timer and Start's delay must have passed. m_isOpen goes false on the first
        // accepted press, so Load starts only once and the parallax stops.
        if (m_timer <= 0 && m_isOpen)
        {
            if (Input.GetMouseButtonDown(0) && !IsUIClic())
            {
                m_isOpen = false;
                StartCoroutine(Load());
            }

            Vector3 paralaxPosition = Paralax.localPosition;
            // Gyro rotation rates pan the layer, clamped to x in [-4, 4] and y in [0, 8] in local
            // units.
            paralaxPosition.x = Mathf.Clamp(paralaxPosition.x + Input.gyro.rotationRate.y * GyroSpeed * Time.deltaTime, -4, 4);
            paralaxPosition.y = Mathf.Clamp(paralaxPosition.y + Input.gyro.rotationRate.x * GyroSpeed * Time.deltaTime, 0, 8);
            Paralax.localPosition = paralaxPosition;
        }
    }

    /// <summary>
    /// True when any EventSystem raycast hit at the pointer is on the UI or LoadingScene layer, so
    /// presses on those layers do not start loading.
    /// </summary>
    public bool IsUIClic()
    {
        {
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = Input.mousePosition;
            System.Collections.Generic.List<RaycastResult> res = new System.Collections.Generic.List<RaycastResult>();

            EventSystem.current.RaycastAll(pointerData, res);
            foreach (RaycastResult Hit in res)
            {
                Debug.Log(Hit.gameObject.name);
                Debug.Log(LayerMask.LayerToName(Hit.gameObject.layer));
                if (Hit.gameObject.layer == LayerMask.NameToLayer("UI") || Hit.gameObject.layer == LayerMask.NameToLayer("LoadingScene"))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private IEnumerator Load()
    {
        AudioControler.instance.StopMusic();
        yield return new WaitForSecondsRealtime(0.2f);

        int botCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0);
        // A BotCount of 0, including a missing key, sends the player to the tutorial.
        if (botCount == 0)
            LoadingScene.instance.LoadScene("Tuto", "UI_LOADING");
        else
        {
            LoadingScene.instance.LoadScene("Endless", "UI_LOADING");
        }
    }

    public void OnAnimationFinished()
    {
        GetComponent<Animator>().enabled = false;
    }

}
