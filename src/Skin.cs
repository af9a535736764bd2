/*
 * Holds one bot skin's sprites and colours and applies them to a renderer and eye set supplied by
 * the player. `Initialise` must run first, because `OnStateChange` and `SetSpriteIndex` use the
 * stored renderer and eyes. Each player state maps to a sprite, an eye visibility and an internal
 * skin state. Only the idle state lets `SetSpriteIndex` step through the idle frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skin : MonoBehaviour
{
    [Header("Effect")]
    public Color EyeColor = Color.white;

    public string ProductName;

    public int ID;

    [Header("Death")]
    public Sprite DeathSprite;

    [Header("Idle")]
    public List<Sprite> IdlePSprite;

    [Header("Jump")]
    public Sprite JumpSprite;

    [Header("Orbit")]
    public Sprite OrbitSprite;

    public Gradient TrailGradient;
    public Color GlowColor;

    /// <summary>
    /// Tracks which sprite family is showing, so that idle frame changes are ignored while another
    /// look is active.
    /// </summary>
    private enum PlayerSkinState {
        Death,
        Fly,
        Turn,
        Idle
    }
    PlayerSkinState m_state;
    SpriteRenderer m_renderer;
    EyeRoot m_eyes;

    public void Initialise(SpriteRenderer renderer,EyeRoot eyes)
    {
        m_renderer = renderer;
        m_eyes = eyes;
        m_eyes.SetColor(EyeColor);
    }

    public void OnStateChange(PlayerState state)
    {
        switch (state)
        {
            case PlayerState.Dead:
                m_eyes.gameObject.SetActive(false);
                m_renderer.sprite = DeathSprite;
                m_state = PlayerSkinState.Death;
                break;
            case PlayerState.OnShip:
                m_eyes.gameObject.SetActive(true);
                // Entering idle resets to the first idle frame, so `IdlePSprite` needs at least
                // one entry.
                m_renderer.sprite = IdlePSprite[0];
                m_state = PlayerSkinState.Idle;
                break;
            case PlayerState.OnStart:
                m_eyes.gameObject.SetActive(true);
                m_renderer.sprite = IdlePSprite[0];
                m_state = PlayerSkinState.Idle;
                break;
            case PlayerState.Turning:
                m_eyes.gameObject.SetActive(false);
                m_renderer.sprite = OrbitSprite;
                m_state = PlayerSkinState.Turn;
                break;
            // Any player state not listed above gets the flying look, with eyes visible and the
            // jump sprite.
            default:
            case PlayerState.StartJump:
            case PlayerState.Flying:
                m_eyes.gameObject.SetActive(true);
                m_renderer.sprite = JumpSprite;
                m_state = PlayerSkinState.Fly;
                break;
        }
    }

    /// <summary>
    /// `spriteIndex` must be a valid index into `IdlePSprite`. Calls made outside the idle state
    /// are ignored, so they cannot overwrite the death, jump or orbit sprite.
    /// </summary>
    public void SetSpriteIndex(int spriteIndex)
    {
        if(m_state== PlayerSkinState.Idle)
        {
            m_renderer.sprite = IdlePSprite[spriteIndex];
        }
    }
}
