/*
 * The card that presents a power-up when the player picks it up (inside the PowerUpGift's
 * TutoCanvas prefab, shown by Player.AddPowerUp), in the manner of WorldEnterRoot's world title
 * card. It shows the picture, the title and the description of the power-up's type. Time stands
 * still while it is up (the animator runs on unscaled time), and closing it resumes time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutoPowerUpRoot : MonoBehaviour
{
    public Canvas canvas;

    public Image ImageTuto;
    public Animator Animator;

    public GameObject DestroyTarget;

    public Text Title;
    public Text Description;

    /// <summary>
    /// One picture per PowerUpType, in the order of the enum (None first).
    /// </summary>
    public List<Sprite> PowerUpSprites = new List<Sprite>();

    private BasePowerUP m_powerUp;

    public void Initialise(BasePowerUP powerUp)
    {
        m_powerUp = powerUp;

        // The texts use the shop's keys of the matching upgrade, e.g. MAGNETOR_title.
        string upgrade = PlanetTools.PowerUpToUpgrade(m_powerUp.PowerType).ToString();

        ImageTuto.sprite = PowerUpSprites[(int)m_powerUp.PowerType];
        Title.text = TranslationBase.Instance.GetTranslationFor(upgrade + "_title");
        Description.text = TranslationBase.Instance.GetTranslationFor(upgrade + "_desc");
        Animator.updateMode = AnimatorUpdateMode.UnscaledTime;

        canvas.worldCamera = FindObjectOfType<CameraRoot>().uiCamera;
    }

    public void OnTutoClose()
    {
        Animator.enabled = false;

        TimeManager.instance.SetTimeScale(1, float.MaxValue);
        Destroy(DestroyTarget);
    }
}
