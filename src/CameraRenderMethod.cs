/*
 * On a camera: when a callback is set, the next frame this camera renders is read into a texture of
 * the screen's size and handed to the callback once; the callback is then cleared.
 */
using UnityEngine;

public class CameraRenderMethod : MonoBehaviour
{
    public System.Action<Texture2D> OnPostRenderCallback;

    private void OnPostRender()
    {
        if (OnPostRenderCallback == null)
        {
            return;
        }

        Texture2D snap = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        snap.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        snap.Apply();

        System.Action<Texture2D> callback = OnPostRenderCallback;
        OnPostRenderCallback = null;
        callback(snap);
    }
}
