/*
 * Moves a background layer by a fraction of the camera's movement to create parallax, and can wrap
 * its sprites around so the layer never runs out. Awake records the starting positions of the
 * layer and the camera, sorts the child sprites from left to right and can lay them end to end.
 * Update then places the layer from the camera's movement since that start. When IsPermanent is
 * set, it moves any sprite that has scrolled off one side of the view to the other side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary> 
/// Smart paralaxing effect.
/// </summary>
public class ParalaxRoot : MonoBehaviour
{
    [Range(-1, 1)]
    public float ParalaxFactor;
    public bool ParalaxXFix;
    public bool IsPermanent = false;
    public bool IsYPermanent = false;
    public bool LinkedItems = false;
    public bool DefaultEnable;

    private List<SpriteRenderer> m_renderers;
    private List<Vector3> m_rendererPosition;

    private CameraRoot m_cameraRoot;
    private Vector3 m_initialCamPosition;
    private Vector3 m_initialPosition;

    /// <summary>
    /// Replaces the camera start point, so later offsets are measured from camPosition.
    /// </summary>
    public void SetCameraPosition(Vector3 camPosition)
    {
        m_initialCamPosition = camPosition;
    }

    public void Awake()
    {
        // The component starts enabled only when DefaultEnable is set; OnEnable later takes new
        // starting points.
        enabled = DefaultEnable;

        m_cameraRoot = GameObject.FindGameObjectWithTag("CameraRoot").GetComponent<CameraRoot>();
        m_initialCamPosition = m_cameraRoot.transform.position;
        m_initialPosition = transform.position;

        m_renderers = GetComponentsInChildren<SpriteRenderer>().ToList();
        Comparison<SpriteRenderer> TriLeftToRight = delegate (SpriteRenderer t1, SpriteRenderer t2)
        {
            return t1.transform.position.x.CompareTo(t2.transform.position.x);
        };

        m_rendererPosition = new List<Vector3>();
        // Sorts by world x and then sets the sibling order to match, so list order and hierarchy
        // order are both left to right.
        m_renderers.Sort(TriLeftToRight);

        for (int i = 0; i < m_renderers.Count; i++)
        {
            m_rendererPosition.Add(m_renderers[i].transform.localPosition);
            m_renderers[i].transform.SetSiblingIndex(i);
        }

        if (LinkedItems)
        {
            for (int i = 0; i < m_renderers.Count - 1; i++)
            {
                SpriteRenderer rend = m_renderers[i + 1];
                Vector3 ext = m_renderers[i + 1].transform.position;

                ext = rend.transform.position;
                // Puts each sprite's left edge on the previous sprite's right edge, which chains
                // the sorted sprites with no gaps.
                ext.x = m_renderers[i].bounds.max.x + rend.bounds.extents.x;
                rend.transform.position = ext;
            }
        }
    }

    public void OnEnable()
    {
        if(m_cameraRoot == null)
        {
            m_cameraRoot = GameObject.FindGameObjectWithTag("CameraRoot").GetComponent<CameraRoot>();
        }

        // Taking new start points on every enable keeps the layer from jumping when it is switched
        // back on after the camera has moved.
        m_initialCamPosition = m_cameraRoot.transform.position;
        m_initialPosition = transform.position;
    }

    public void Update()
    {
        if(m_cameraRoot == null)
        {
            m_cameraRoot = GameObject.FindGameObjectWithTag("CameraRoot").GetComponent<CameraRoot>();
        }

        float widthSize = 0.1f;

        // Offsets the layer by the camera's movement times the factor; if the camera moves +10 in
        // x with a factor of 0.5, the layer moves +5 and appears to scroll at half speed, and a
        // factor of 1 keeps it fixed on screen.
        Vector3 position = m_initialPosition + (m_cameraRoot.transform.position - m_initialCamPosition) * ParalaxFactor;
        if (ParalaxXFix)
            position.x = m_cameraRoot.transform.position.x;

        transform.position = position;

        if (!IsPermanent)
            return;

        for (int i = 0; i < m_renderers.Count; i++)
        {
            var item = m_renderers[i];
            var pos = m_cameraRoot.mainCamera.WorldToViewportPoint(item.bounds.max);
            // The right edge is more than 10% of the view width past the left side, so the sprite
            // is fully off screen.
            if (pos.x < - widthSize)
            {
                Vector3 ext = m_renderers[i].transform.position;
                if (!LinkedItems)
                {
                    ext.x = m_cameraRoot.mainCamera.ViewportToWorldPoint(Vector3.one).x + item.bounds.extents.x;
                }
                else
                {
                    // Wraps around, so sprite 0 is moved after the last sprite, keeping the chain
                    // circular.
                    int j = (i - 1 + m_renderers.Count) % m_renderers.Count;

                    ext = item.transform.position;
                    ext.x = m_renderers[j].bounds.max.x + item.bounds.extents.x;
                }

                item.transform.position = ext;
            }

            pos = m_cameraRoot.mainCamera.WorldToViewportPoint(item.bounds.min);
            // The sprite's left edge lies more than 10% of the view width past the right side, so
            // it is moved to the left.
            if (pos.x > 1 + widthSize)
            {
                Vector3 ext = m_renderers[i].transform.position;
                if (!LinkedItems)
                {
                    ext.x = m_cameraRoot.mainCamera.ViewportToWorldPoint(Vector3.zero).x - item.bounds.extents.x;
                }
                else
                {
                    int j = (i + 1) % m_renderers.Count;

                    ext = item.transform.position;
                    ext.x = m_renderers[j].bounds.min.x - item.bounds.extents.x;
                }
                
                item.transform.position = ext;
            }

            // Vertical wrapping always uses the edges of the view and ignores LinkedItems.
            if(IsYPermanent)
            {
                pos = m_cameraRoot.mainCamera.WorldToViewportPoint(item.bounds.max);
                if (pos.y < -widthSize)
                {
                    Vector3 ext = m_renderers[i].transform.position;
                    ext.y = m_cameraRoot.mainCamera.ViewportToWorldPoint(Vector3.one).y + item.bounds.extents.y;
                    item.transform.position = ext;
                }

                pos = m_cameraRoot.mainCamera.WorldToViewportPoint(item.bounds.min);
                if (pos.y > 1 + widthSize)
                {
                    Vector3 ext = m_renderers[i].transform.position;
                    ext.y = m_cameraRoot.mainCamera.ViewportToWorldPoint(Vector3.zero).y - item.bounds.extents.y;
                    item.transform.position = ext;
                }
            }
        }
    }
}
