/*
 * Keeps one persistent object that starts the Facebook SDK once, logs the player in with read
 * permissions and calls back on success. Awake keeps the first instance, destroys later copies and
 * initialises the SDK, or only activates the app when the SDK is already initialised. Login stores
 * the callback, and AuthCallback invokes it once the SDK reports a logged-in user.
 */
using System.Collections.Generic;
using UnityEngine;


public class FacebookHandler : MonoBehaviour
{
    public static FacebookHandler Instance;
    public System.Action OnLogSucces;

    private void Awake()
    {
        if (Instance != null)
        {
            // The duplicate is removed at once, and the return stops it from overwriting Instance
            // or initialising the SDK again.
            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        Init();
    }

    private void Init()
    {
        if (!Facebook.Unity.FB.IsInitialized)
            Facebook.Unity.FB.Init(InitCallback, OnHideUnity);
        else
            Facebook.Unity.FB.ActivateApp();
    }

    public void Login(System.Action logSucces = null)
    {
        // Each call replaces the previous callback. Calling with no argument clears it, so a
        // successful login then only logs.
        OnLogSucces = logSucces;

        Debug.Log("FACEBOOK: Login");

        var perms = new List<string>() { "public_profile", "email" ,"user_photos" };
        Facebook.Unity.FB.LogInWithReadPermissions(perms, AuthCallback);
    }
    
    private void InitCallback()
    {
        if (Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.ActivateApp();
            Debug.Log("Facebook SDK activated");
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
    private void OnHideUnity(bool isGameShown)
    {
    }

    private void AuthCallback(Facebook.Unity.ILoginResult result)
    {
        Debug.Log("FB Log callback: " + Facebook.Unity.FB.IsLoggedIn);


        if (Facebook.Unity.FB.IsLoggedIn)
        {
            var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;
            Debug.Log(aToken.UserId);
            foreach (string perm in aToken.Permissions)
                Debug.Log(perm);

            if (OnLogSucces != null)
                OnLogSucces();
        }
        else
        {
            // Every result without a logged-in user takes this branch, whether the login was
            // cancelled or failed.
            Debug.Log("User cancelled login");
        }
    }
}
