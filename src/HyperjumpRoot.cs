/*
 * Shows a fullscreen background sprite during hyper, bonus and boss jumps, fading it in and out
 * and keeping it sized to the camera view. A Start call activates the object and runs
 * FadeInCoroutine. That coroutine sets the sprite and m_spriteSize before its first yield, so
 * Update never divides by an unset size. Each frame, Update publishes the camera position, with
 * m_shaderFactor in w, as the global _CameraPosition vector, and rescales the sprite to cover the
 * orthographic view. A Stop call fades the sprite out and deactivates the object, which halts
 * Update until the next Start.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;
using UnityEngine.Rendering;

public class HyperjumpRoot : MonoBehaviour
{
    /// <summary>
    /// Renderer whose sprite, material, colour and scale all of the coroutines and Update drive.
    /// </summary>
    public SpriteRenderer BG_Front;

    [SerializeField]
    private Material m_hyperJumpMaterialAlpha;
    [SerializeField]
    private Material m_hyperJumpMaterialOpaque;
    [SerializeField]
    private Sprite   m_hyperJumpSprite;

    [SerializeField]
    private Material m_bonusJumpMaterialAlpha;
    [SerializeField]
    private Material m_bonusJumpMaterialOpaque;
    [SerializeField]
    private Sprite   m_bonusJumpSprite;

    [SerializeField]
    private Material m_bossJumpMaterialAlpha;
    [SerializeField]
    private Material m_bossJumpMaterialOpaque;

    [SerializeField]
    private float m_margin = 0.0f;

    /// <summary>
    /// World width of the current sprite's texture at its pixelsPerUnit. It stays zero until the
    /// first fade-in, and Update divides by it.
    /// </summary>
    private float m_spriteSize = 0.0f;
    private Transform m_spriteTransform = null;
    private Camera    m_camera          = null;
    private Transform m_cameraTransform = null;
    private int       m_CameraPositionID = 0;
    /// <summary>
    /// Sent to shaders as the w component of _CameraPosition. Each fade-in resets it to 0, and
    /// ApplyShaderFactor tweens it.
    /// </summary>
    private float     m_shaderFactor     = 0.0f;

    /// <summary>
    /// Handle for the running tween, so a new ApplyShaderFactor call can cancel it first.
    /// </summary>
    private Coroutine m_applyShaderFactorCoroutine = null;

    /// <summary>
    /// Handle for the running fade, so a new Start or Stop call can cancel it first and an old
    /// fade-out never deactivates the object after a new fade-in began.
    /// </summary>
    private Coroutine m_fadeCoroutine = null;

    /// <summary>
    /// Deactivating here keeps Update from running before a Start call has set a sprite size. The
    /// hyper and boss starts set the depth back to 3.
    /// </summary>
    public void Awake()
    {
        BG_Front.transform.localPosition = new Vector3(0f, 0f, 3f);
        gameObject.SetActive(false);
        m_spriteTransform = BG_Front.transform;
        m_camera = FindObjectOfType<CameraRoot>().mainCamera;
        m_cameraTransform = m_camera.transform;

        m_CameraPositionID = Shader.PropertyToID("_CameraPosition");
    }

    public void StartHyperJump()
    {
        BG_Front.transform.localPosition = new Vector3(0f, 0f, 3f);
        gameObject.SetActive(true);
        StartFade(FadeInCoroutine(m_hyperJumpMaterialAlpha, m_hyperJumpMaterialOpaque, m_hyperJumpSprite));
    }

    public void StartBonusJump()
    {
        // Bonus jumps move the sprite to depth 1; the hyper and boss starts set it back to 3.
        BG_Front.transform.localPosition = new Vector3(0f, 0f, 1f);
        gameObject.SetActive(true);
        StartFade(FadeInCoroutine(m_bonusJumpMaterialAlpha, m_bonusJumpMaterialOpaque, m_bonusJumpSprite));
    }

    public void StartBossJump()
    {
        BG_Front.transform.localPosition = new Vector3(0f, 0f, 3f);
        gameObject.SetActive(true);
        StartFade(FadeInCoroutine(m_bossJumpMaterialAlpha, m_bossJumpMaterialOpaque,m_bonusJumpSprite));
    }

    public void StopHyperJump()
    {
        StartFade(FadeOutCoroutine(m_hyperJumpMaterialAlpha, m_hyperJumpMaterialOpaque));
    }

    public void StopBonusJump()
    {
        StartFade(FadeOutCoroutine(m_bonusJumpMaterialAlpha, m_bonusJumpMaterialOpaque));
    }

    public void StopBossJump()
    {
        // Boss fade-out lasts 2 seconds instead of the default 0.25.
        StartFade(FadeOutCoroutine(m_bossJumpMaterialAlpha, m_bossJumpMaterialOpaque, 2));
    }

    /// <summary>
    /// A repeated call stops the old tween and starts from the current factor, so the value never
    /// jumps.
    /// </summary>
    public void ApplyShaderFactor(float target, float duration)
    {
        if(m_applyShaderFactorCoroutine != null)
        {
            StopCoroutine(m_applyShaderFactorCoroutine);
        }

        m_applyShaderFactorCoroutine = StartCoroutine(ApplyShaderFactorCoroutine(target, duration));
    }

    private void StartFade(IEnumerator fade)
    {
        if(m_fadeCoroutine != null)
        {
            StopCoroutine(m_fadeCoroutine);
        }

        m_fadeCoroutine = StartCoroutine(fade);
    }

    private void Update()
    {
        //* Set _CameraPositionID
        var position = m_cameraTransform.position;
        Shader.SetGlobalVector(m_CameraPositionID, new Vector4(position.x, position.y, position.z, m_shaderFactor));

        //* Scale background to prevent seeing beyond borders
        float height = m_camera.orthographicSize * 2;
        float width = height * ((float)Screen.width / Screen.height);
        // The scale is non-uniform so that both axes fill the view, and the margin adds extra
        // cover. Example: orthographicSize 5 on a 16:9 screen gives 10 × 17.78 world units; a 1024
        // px sprite at 100 ppu is 10.24 wide, so the scale is about (1.74, 0.98) plus the margin.
        m_spriteTransform.localScale = new Vector3(width, height, 1) / m_spriteSize + new Vector3(m_margin, m_margin, 0);
    }

    private IEnumerator ApplyShaderFactorCoroutine(float target, float duration)
    {
        var wait       = new WaitForEndOfFrame();
        var startValue = m_shaderFactor;
        // This uses scaled deltaTime, unlike the fades, so the tween stalls while Time.timeScale
        // is 0. The final assignment snaps to the exact target.
        for(float p = 0; p < 1; p += Time.deltaTime / duration)
        {
            m_shaderFactor = Mathf.Lerp(startValue, target, p);
            yield return wait;
        }
        m_shaderFactor = target;

        m_applyShaderFactorCoroutine = null;
    }

    private IEnumerator FadeInCoroutine(Material alpha, Material opaque, Sprite sprite)
    {
        // Size comes from the full texture width, not from the sprite rect.
        m_spriteSize = sprite.texture.width / sprite.pixelsPerUnit;

        var wait = new WaitForEndOfFrame();

        BG_Front.sprite   = sprite;
        BG_Front.material = alpha;

        m_shaderFactor = 0;

        var startColor = new Color(BG_Front.color.r, BG_Front.color.g, BG_Front.color.b, 0);
        var endColor = new Color(BG_Front.color.r, BG_Front.color.g, BG_Front.color.b, 1f);

        var fadeDuration = 0.25f;

        // Unscaled time lets the fade run while the game is paused. The loop takes at least one
        // frame, and the colour is snapped to full alpha afterwards.
        for (float p = 0; p < 1f; p = p + Time.unscaledDeltaTime / fadeDuration)
        {
            BG_Front.color = Color.Lerp(startColor, endColor, p);
            yield return wait;
        }

        BG_Front.color = endColor;

        // The opaque material is used only once the sprite is fully visible; the alpha material
        // covers the transition.
        BG_Front.material = opaque;
    }

    private IEnumerator FadeOutCoroutine(Material alpha, Material opaque, float duration = 0.25f)
    {
        var wait = new WaitForEndOfFrame();

        // The sprite switches back to the alpha material so the fading alpha actually renders. The
        // fade always starts from alpha 1 and keeps the current RGB.
        BG_Front.material = alpha;

        var startColor = new Color(BG_Front.color.r, BG_Front.color.g, BG_Front.color.b, 1);
        var endColor = new Color(BG_Front.color.r, BG_Front.color.g, BG_Front.color.b, 0);

        for(float p = 0; p < 1; p += Time.unscaledDeltaTime / duration)
        {
            BG_Front.color = Color.Lerp(startColor, endColor, p);
            yield return wait;
        }

        BG_Front.color = endColor;

        // Deactivating stops Update, and with it the global _CameraPosition updates.
        gameObject.SetActive(false);
    }
}
