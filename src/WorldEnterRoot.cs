/*
 * Drives the world intro popup. Initialise plays a sound, loads a world-numbered image and title,
 * and binds the canvas to the UI camera. OnTutoClose resets the time scale to 1 and destroys the
 * popup.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class WorldEnterRoot : MonoBehaviour
{
    public Canvas canvas;

    public Image ImageTuto;
    public Animator Animator;

    public GameObject DestroyTarget;

    public Text Title;

    private BasePowerUP m_powerUp;

    public void Initialise( int worldID )
    {
        RuntimeManager.PlayOneShot( "event:/SD/UI/SFX_UI_Level_Name_Apparition_01" );

        // "{0:D2}" zero-pads the ID, so world 3 loads "Textures/WorldUI/03" and the key
        // "WORLD_TITLE_03".
        ImageTuto.sprite = Resources.Load<Sprite>( "Textures/WorldUI/" + string.Format( "{0:D2}", worldID ) );
        Title.text = TranslationBase.Instance.GetTranslationFor( "WORLD_TITLE_" + string.Format("{0:D2}", worldID ) );
        // Runs on unscaled time so the animation still plays when the time scale is changed.
        Animator.updateMode = AnimatorUpdateMode.UnscaledTime;

        canvas.worldCamera = FindObjectOfType<CameraRoot>().uiCamera;
    }

    public void OnTutoClose()
    {
        Animator.enabled = false;

        TimeManager.instance.SetTimeScale( 1, float.MaxValue );
        Destroy( DestroyTarget );
    }
}
