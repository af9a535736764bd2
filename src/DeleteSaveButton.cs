using UnityEngine;
using UnityEngine.SceneManagement;

public class DeleteSaveButton : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		Destroy(gameObject);
	}

	public void OnClic()
	{
        TimeManager.instance.SetTimeScale(1.0f, float.MaxValue);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteAll();
        SceneManager.LoadScene("Tuto");
	}
}
