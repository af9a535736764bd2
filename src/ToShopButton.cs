/*
 * Start-screen button leading to the shop. It shows a badge when ShopRoot reports something worth
 * a look and refreshes that badge after purchases. It also reloads the level with a flag asking
 * the level to open the shop.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ToShopButton : MonoBehaviour, ICollectionPastille
{
    public ShopRoot ShopRoot;
    public GameObject Pastille;
    public TweenScale Animation;
    public PlayerUIRoot playerUI;
    public bool OnGameOver;

    public GameObject BG;

    Player m_player;

    public void Awake()
    {
        // When there is no obscured "BotCount" value, the whole button group is hidden and its
        // background destroyed.
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0) == 0)
        {
            transform.parent.gameObject.SetActive(false);
            Destroy(BG);
        }
    }

    public bool NeedShowPastille(bool hasMagnetor)
    {
        bool needShow = ShopRoot.NeedShowPastille(hasMagnetor);

        Pastille.SetActive(needShow);
        if(Animation != null)
        { 
            Animation.enabled = needShow;
        }
        return needShow;
    }

    public void Initialise(Player player)
    {
        m_player = player;

        // Replaces any earlier buy callback, so purchases now refresh this badge and the player
        // UI.
        ShopRoot.BuyButton.OnBuySomething = Refresh;
        NeedShowPastille(m_player.Charac.HasFirstUpgrade());
    }

	public void RestartPlayAction()
	{
		RestartPlayActionValidate();
	}

	public void RestartPlayActionValidate()
	{
		LevelControler.s_openShopOnLoad = true;

		TimeManager.instance.SetTimeScale(1.0f, float.MaxValue);
		// Reloads the scene at index 0, swapping the tutorial for Endless. Time scale is set back
		// to 1 before loading.
		string currentSceneName = SceneManager.GetSceneAt(0).name;
		if (currentSceneName == "Tuto") {
			currentSceneName = "Endless";
		}
		LoadingScene.instance.LoadScene (currentSceneName, "UI_LOADING");
		AudioControler.instance.StopMusic ();
		FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_ClickOn_01");
	}

    public void Refresh()
    {
        NeedShowPastille(m_player.Charac.HasFirstUpgrade());
        playerUI.CharacChanged();
    }
}
