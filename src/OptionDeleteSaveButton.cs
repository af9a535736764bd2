/*
 * Guards the save wipe behind glass. The first two clicks break it in stages, each with a sound
 * and an effect. The third and any later click opens a confirmation popup whose validation calls
 * DeleteSave.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class OptionDeleteSaveButton : MonoBehaviour {

	public GameObject BrokenVitre;
	public GameObject Vitre;
	public Popup popupPrefab;
	public GameObject GlassBreak;

	public int Life = 2;

	public void Awake() {
		Init();
	}
	/// <summary>
	/// Restores only the visuals; Life keeps its current value.
	/// </summary>
	public void Init(){
		Vitre.SetActive(true);
		BrokenVitre.SetActive(false);
	}

	public void OnClic() {
		Life --;
		// After the first click both glass objects are active; after the second click both are
		// hidden.
		BrokenVitre.SetActive(Life == 1);
		Vitre.SetActive(Life>0);
        if (Life == 1)
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Restart_Glass_Break_Once_01");
        if (Life == 0)
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Restart_Glass_Break_Twice_01");

        if (Life < 0) {
			FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Restart_Confirm_ClickOn_01");
            var popup = Instantiate(popupPrefab);
            popup.MessageLabel.text = TranslationBase.Instance.GetTranslationFor("DELETE_SAVE");
            popup.ValidateAction = this.DeleteSave;
            popup.Open();
            popup.SetAdMode(PopupStyle.NORMAL);
		}
		else
			Instantiate(GlassBreak, transform.position, Quaternion.identity);
	}

	public void DeleteSave() {
		ObscuredPrefs.DeleteAll();
		// After the wipe, purchases are restored only when a Purchaser instance exists.
		if (Purchaser.instance != null) {
			Purchaser.instance.CallRestorePurchases();
        }
        LoadingScene.instance.LoadScene("Tuto", "UI_LOADING");
        TimeManager.instance.SetTimeScale(1.0f, float.MaxValue);
    }
}
