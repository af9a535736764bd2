/*
 * Shares a camera snapshot to Facebook. A click waits 0.2 s for the press tween, starts a login if
 * needed, then asks for publish permission. Once logged in, the camera's post-render callback
 * delivers a texture, which is encoded as PNG and posted to me/photos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FacebookButton : MonoBehaviour
{
    public CameraRenderMethod CameraRenderTools;
    public Button button;
    public GameObject TweenTarget;

    public void OnClic()
    {
        Share();
    }

    void Share()
    {
        TweenScale.AddTween(TweenTarget, Vector3.one * 0.75f, Vector3.one, 0.2f);
        StartCoroutine(ShareRoutine());
    }

    IEnumerator ShareRoutine()
    {
        yield return new WaitForSecondsRealtime(0.2f);

        if (!FB.IsLoggedIn)
        {
            FacebookHandler.Instance.Login(null);
            // When not logged in, this click only starts the login; sharing needs another click.
            yield break;
        }

        var permissions = new List<string> { "publish_to_groups"};
        FB.LogInWithPublishPermissions(permissions, OnLogSucces);
        // Re-enabled only in PostRenderCallback.
        button.interactable = false;

    }

    public void OnLogSucces(ILoginResult result)
    {
        Debug.Log("FB Log callback: " + FB.IsLoggedIn);
        if (FB.IsLoggedIn)
        {
            CameraRenderTools.OnPostRenderCallback = PostRenderCallback;
        }
    }

    private void PostRenderCallback(Texture2D snap)
    {
        button.interactable = true;
        WWWForm form = new WWWForm();
        form.AddBinaryData("image", snap.EncodeToPNG(), "Cosmobot.png");

        FB.API("me/photos", HttpMethod.POST, OnShareIMG, form);
    }

    private void OnShareIMG(IGraphResult result)
    {
        Debug.Log("share result:  " + result.Error);
    }

    private void OnShare(IShareResult result)
    {
    }
}
