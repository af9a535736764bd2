/*
 * A test component. On start it switches on the notification flags. Its public methods request
 * microphone permission, push pending notifications or cancel them, and they report progress in
 * StatusText.
 */
using UnityEngine;
using UnityEngine.UI;

public class PermissionGranterAndNotificationTest : MonoBehaviour
{
	public Text StatusText;

	void Start ()
	{
		NotificationManager.PushAllowed = true;
		NotificationManager.NotificationEnabled = true;
		NotificationManager.SoundEnabled = true;
		NotificationManager.VibrationEnabled = true;
	}

	public void GrantAudioPermission ()
	{
		// Only OnYes's name and this GameObject's name reach the plugin, so OnYes can stay
		// private.
		PermissionGranter.GrantPermission (gameObject, OnYes, PermissionGranter.RecordAudio, "We need Audio", " Please accept, we don't want to spy your conversations or ... other things !");
	}

	public void PushNotif ()
	{
		NotificationManager.CalculateAndPushNotifications ();
		StatusText.text = "Notif Pushed";
	}

	public void CancelNotif ()
	{
		StatusText.text = ("Cancel notif ");
		NotificationManager.CancelNotifications ();
	}

	/// <summary>
	/// Prefixes whatever result string arrives with the granted message.
	/// </summary>
	void OnYes (string result)
	{
		StatusText.text = "Permission granted !\n" + result;
	}
}
