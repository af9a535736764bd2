/*
 * Renders a camera to PNG files, either as numbered single frames or, for a particle effect, as
 * one grid atlas. Pressing Space starts the Capture coroutine. With a particle system assigned, it
 * first plays the effect live to measure how long it stays alive. It then replays the effect with
 * a fixed seed, stepping time by a set interval and reading each rendered frame back from a render
 * texture. Without a particle system it grabs frames until Space is pressed again or the image
 * limit is reached. m_coroutine marks a running capture and is cleared at the end so another can
 * start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleCapture : MonoBehaviour
{
    public int m_resolutionX;
    public int m_resolutionY;
    
    [SerializeField]
    private Camera m_camera;
    [SerializeField]
    private int m_framerate;
    [SerializeField]
    private int m_framecount;
    [SerializeField]
    private uint m_seed;
    [SerializeField]
    private ParticleSystem m_particleSystem;
    [SerializeField]
    private bool m_createAtlas;
    [SerializeField]
    private int m_maxImagesCount;
    [SerializeField]
    private string sequenceName;

    /// <summary>
    /// Index of the next frame; it names single-frame PNGs (0.png, 1.png, ...) and is counted
    /// against m_maxImagesCount.
    /// </summary>
    private int m_number;
    private string m_path;
    /// <summary>
    /// The root system and its descendants, since GetComponentsInChildren includes the component on
    /// the same GameObject; all of them get the same seed before the replay.
    /// </summary>
    private ParticleSystem[] m_particleSystems;

    Coroutine m_coroutine = null;
    private bool m_stopCapture = false;

    // Use this for initialization
    void Awake()
    {
        m_number = 0;
        if (m_camera == null)
        {
            m_camera = Camera.main;
        }
        if (m_particleSystem != null)
        {
            m_particleSystems = m_particleSystem.gameObject.GetComponentsInChildren<ParticleSystem>();
        }
        // Output goes under the project data folder, in ScreenShots/<sequenceName>/;
        // CreateDirectory does nothing if the folder already exists.
        m_path = Application.dataPath + "/ScreenShots/" + sequenceName + "/";

        System.IO.Directory.CreateDirectory(m_path);

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
                Application.targetFrameRate = m_framerate;
                // While a capture runs, a second Space press only sets the stop flag in
                // particle-free mode; a timed particle capture ends by itself.
                if (m_coroutine == null)
                {
                    m_coroutine = StartCoroutine(Capture());
                    Debug.Log("StartCoroutine");
                }
                else if (m_particleSystem == null)
                {
                    Debug.Log("Stop");
                    m_stopCapture = true;
                }

        }
    }

    IEnumerator Capture()
    {
        m_stopCapture = false;
        m_number = 0;
        float particleDuration = 0;
        var waitForEndOfFrame = new WaitForEndOfFrame();
        // Live pass: sums frame times while the effect is alive to measure its duration, which
        // then sizes the replay and the atlas.
        if (m_particleSystem != null)
        {
            m_particleSystem.Play();
            while (m_particleSystem.IsAlive())
            {
                particleDuration += Time.deltaTime;
                yield return waitForEndOfFrame;
            }
            m_particleSystem.Stop();
        }


        // Replay step: one frame at m_framerate, or the measured duration split into m_framecount
        // steps, e.g. 2 s and 16 frames give 0.125 s per frame.
        float wait = 1.0f / m_framerate;
        if (m_framecount > 0)
        {
            wait = particleDuration / m_framecount;
        }
        int dimension = 0;

        Texture2D tex;
        if (m_createAtlas && particleDuration > 0)
        {
            float x = particleDuration * m_framerate;
            if (m_framecount > 0)
            {
                x = m_framecount;
            }
            // The atlas is a square grid just big enough for the frame count, e.g. 2 s at 30 fps
            // gives 60 frames, sqrt 7.75 rounds up to 8, so an 8 x 8 grid of resolution-sized
            // cells.
            dimension = Mathf.CeilToInt(Mathf.Sqrt(x));
            tex = new Texture2D(m_resolutionX * dimension, m_resolutionY * dimension, TextureFormat.ARGB32, false);
        }
        else
        {
            tex = new Texture2D(m_resolutionX, m_resolutionY, TextureFormat.ARGB32, false);
        }

        // Has length 0 when no atlas is built.
        Texture2D[] texArray = new Texture2D[dimension*dimension];
        if (m_createAtlas && particleDuration > 0)
        {
            for (int i = 0; i < texArray.Length; i++)
            {
                texArray[i] = new Texture2D(m_resolutionX, m_resolutionY, TextureFormat.ARGB32, false);
            }
        }

        RenderTexture rt = new RenderTexture(m_resolutionX, m_resolutionY, 24);
        rt.format = RenderTextureFormat.ARGB32;

        m_camera.targetTexture = rt;

        // Fixing the seed on every system makes each restarted Simulate produce the same
        // particles.
        if (m_particleSystem != null)
        {
            for (int i = 0; i < m_particleSystems.Length; i++)
            {
                m_particleSystems[i].useAutoRandomSeed = false;
                m_particleSystems[i].randomSeed = m_seed;
            }
        }

        if (particleDuration > 0)
        {
            for (float f = 0; f < particleDuration; )
            {
                f += wait;
                // Restarts the effect, children included, and simulates it up to absolute time f
                // on each step, so every frame is reproducible whatever the real frame time.
                m_particleSystem.Simulate(f, true, true, false);

                m_camera.Render();
                // ReadPixels reads from RenderTexture.active, so the camera's target is made
                // active after Render and before reading.
                RenderTexture.active = rt;


                if (m_createAtlas)
                {
                    texArray[m_number].ReadPixels(new Rect(0, 0, m_resolutionX, m_resolutionY), 0, 0);
                }
                else
                {
                    tex.ReadPixels(new Rect(0, 0, m_resolutionX, m_resolutionY), 0, 0);
                    byte[] bytes = tex.EncodeToPNG();
                    System.IO.File.WriteAllBytes(m_path + m_number.ToString() + ".png", bytes);
                }


                m_number++;
                // The limit is checked after the increment, so at least one frame is captured even
                // when m_maxImagesCount is zero or less.
                yield return waitForEndOfFrame;

                if (m_number >= m_maxImagesCount)
                {
                    break;
                }

            }

        }
        else
        {
            while (!m_stopCapture)
            {

                m_camera.Render();
                RenderTexture.active = rt;

                // In this mode an atlas capture writes nothing; frames are saved only as single
                // PNGs.
                if (!m_createAtlas)
                {
                    Debug.Log("Screen = " + Screen.width + " " + Screen.height);
                    Debug.Log("Texture = " + tex.width + " " + tex.height);
                    tex.ReadPixels(new Rect(0, 0, m_resolutionX, m_resolutionY), 0, 0);
                    byte[] bytes = tex.EncodeToPNG();
                    System.IO.File.WriteAllBytes(m_path + m_number.ToString() + ".png", bytes);
                    Debug.Log("Texture Created");
                }


                m_number++;
                yield return waitForEndOfFrame;
                if (m_number >= m_maxImagesCount)
                {
                    break;
                }
            }
        }



        if (m_createAtlas && particleDuration > 0)
        {
            for (int i = 0; i < texArray.Length; i++)
            {
                var pixels = texArray[i].GetPixels();
                // Cells fill left to right from the top row, while texture rows start at the
                // bottom, hence the flipped y: with 4 cells per side and 256-pixel cells, cell 5
                // lands at column 1 and y = 1024 - 256 - 256 = 512.
                int x = (i % dimension) * texArray[i].width;
                int y = texArray[i].height * dimension - (i / dimension) * texArray[i].height - texArray[i].height;

                tex.SetPixels(x, y, texArray[i].width, texArray[i].height, pixels);
                tex.Apply();
                Object.Destroy(texArray[i]);
            }

            

            byte[] bytes = tex.EncodeToPNG();
            // The atlas file is named after the particle system's GameObject.
            System.IO.File.WriteAllBytes(m_path + m_particleSystem.gameObject.name + ".png", bytes);
        }



        Object.Destroy(tex);
        m_camera.targetTexture = null;
        Object.Destroy(rt);
        Debug.Log("End");

        // Clearing the handle lets the next Space press start a new capture.
        m_coroutine = null;

    }



}
