/*
 * Plays the opening cutscene as one coroutine: it waits for the player and camera rig, shows the
 * meteor up close, then pulls the camera back toward the level's spawn point while zooming out. A
 * hyper jump carries the camera into the first world, which is loaded when the coroutine starts,
 * and stops once the camera nears its target. Finally the splash canvas fades in and the input
 * blocker is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;



public class TutoCinematique : MonoBehaviour
{
    public GameObject Meteor;
    public GameObject InputLocker;
    public LevelControler Level;

    private Player m_player;
    private CameraRoot m_camera;

    public IEnumerator Start()
    {

        // Reports an analytics event whose segmentAB value is Random.value times two, truncated to
        // an int.
        Analytics.CustomEvent("AB", new Dictionary<string, object> { { "segmentAB", (int) (Random.value * 2) } });
        string filename = "World/World01";

        
        var w = Resources.Load<World>(filename);

        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        // Both objects may appear after this script starts, so each is polled once per frame until
        // found.
        while (m_player == null)
        {
            yield return wait;
            m_player = FindObjectOfType<Player>();
        }

        while (m_camera == null)
        {
            yield return wait;
            m_camera = FindObjectOfType<CameraRoot>();
        }

        float initialSize = 35;
        var splashCanvas = m_camera.SplashCanvas.GetComponent<CanvasGroup>();

        // The camera starts centred on the meteor at orthographic size 35, with the splash canvas
        // hidden.
        splashCanvas.alpha = 0f;
        m_camera.SetCinematiqueMode(true);
        m_camera.mainCamera.orthographicSize = initialSize;
        m_camera.SetPosition(Meteor.transform.position);
        Meteor.SetActive(true);
        m_camera.SetTarget(Meteor.transform, CameraTriggerType.Fix, Vector3.zero, true);


        // The input blocker fades out over 1.5 seconds but stays in the scene until the end of the
        // cutscene.
        TweenAlpha.AddTween(InputLocker, 1, 0, 1.5f);
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Intro/SFX_Intro_Boss_Presentation_01");
        yield return new WaitForSeconds(4);
        
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Intro/SFX_Intro_Boss_Presentation_Transition_01");

        m_camera.SetTarget(Level.CameraSpawn, CameraTriggerType.Target, Vector3.zero, true);
        // Zooms from size 35 to 15 over 5 seconds while the camera moves toward the spawn point.
        TweenCameraSize.AddTween(m_camera.mainCamera.gameObject, initialSize, 15, 5);
        m_camera.SetCinematiqueMode(false);

        yield return new WaitForSeconds(1f);

        m_camera.HyperJumpRoot.StartHyperJump();
        Destroy(Meteor);

        yield return new  WaitForSeconds(1f);

        Level.CreateWorld(w);
        m_camera.CurrentWorld.EnableWorld();
        // Parallax stays off during the jump and is turned back on only once the camera has
        // settled.
        m_camera.CurrentWorld.ActivateParalax(false);
        yield return new WaitForSecondsRealtime(2f);
        yield return new WaitForSeconds(1f);


        // The hyper jump stops when the camera comes within 10 units of its target, and the
        // cutscene continues once it is within 0.1.
        while (m_camera.DistanceToTarget > 10)
        {
            yield return wait;
        }

        m_camera.HyperJumpRoot.StopHyperJump();


        while (m_camera.DistanceToTarget> 0.1f)
        {
            yield return wait;
        }

        m_camera.CurrentWorld.ActivateParalax(true);

        yield return new WaitForSeconds(1f);

        TweenAlpha.AddTween(splashCanvas.gameObject, 0f, 1f, 1f);
        Destroy(InputLocker);
    }


}
