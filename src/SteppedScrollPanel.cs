/*
 * Makes a ScrollRect snap to one item at a time. Content's children are the items, and the first
 * and last act as end padding that can never be selected. A press records where and when it
 * started; on release, a tap snaps at once, while a drag keeps its inertia until Update sees the
 * content stop and StopScroll picks the nearest item. Every snap goes through SetStep, which
 * tweens Content and reports the chosen item through OnSelectionChange, so that callback must be
 * set before any step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class SteppedScrollPanel : MonoBehaviour
{
    public GameObject Content;
    public Transform Center;
    public Action<GameObject> OnSelectionChange;

    private float m_pressedTime;
    private Vector3 m_pressedPosition;
    private List<Transform> m_items;

    /// <summary>
    /// Index into the children list of the selected item; selectable values run from 1 to Count -
    /// 2.
    /// </summary>
    private int m_curentID = 1;

    private ScrollRect m_scrollRect;

    private float m_lastX;
    private bool m_pressed;
    private bool m_stoped;

    public void Awake()
    {
        m_items    = new List<Transform>();
        for (int i = 0; i < Content.transform.childCount; i++)
        {
            m_items.Add(Content.transform.GetChild(i));
        }

        m_scrollRect = GetComponent<ScrollRect>();
        m_stoped = true;
    }

    public void OnDown()
    {
        m_pressedPosition = Input.mousePosition;
        m_pressedTime = Time.realtimeSinceStartup;
        m_scrollRect.inertia = true;
        m_pressed = true;
    }

    public void OnRelease()
    {
        float actualX = Content.transform.position.x;
        float direction = actualX - m_lastX;
        m_curentID = GetNearestId(direction, true);

        m_pressed = false;

        // Less than one pixel of horizontal pointer travel counts as a tap, which cancels inertia
        // and snaps immediately.
        m_stoped = Mathf.Abs((Input.mousePosition - m_pressedPosition).x) < 1f;

        if (m_stoped)
        {
            m_scrollRect.inertia = false;
            SetStep(m_curentID - 1, false);
        }

        // Makes the next Update see a huge change, so the stop check cannot fire on the frame
        // right after release.
        m_lastX = int.MaxValue;
    }

    public void Update()
    {
        float actualX = Content.transform.position.x;

        // A free scroll counts as stopped once Content moves less than 0.1 between two frames.
        if(!m_pressed && !m_stoped && Mathf.Abs(actualX - m_lastX) < 0.1f)
        {
            StopScroll();
        }

        m_lastX = actualX;
    }

    public void StopScroll()
    {
        m_stoped = true;
        m_scrollRect.inertia = false;

        float actualX = Content.transform.position.x;
        float direction = actualX - m_lastX;

        int nearestStepId = GetNearestId(direction, false);
        // A quick flick, released less than 0.2 s after the press, that stays on the current item
        // still moves one step opposite the drag: dragging left from item 2 selects item 3.
        if(m_curentID == nearestStepId && Time.realtimeSinceStartup - m_pressedTime < 0.2f)
        {
            nearestStepId = Mathf.Clamp(nearestStepId - (int)Mathf.Sign((Input.mousePosition - m_pressedPosition).x), 1, m_items.Count - 1);
        }

        m_curentID = Mathf.Clamp(nearestStepId, 0, m_items.Count - 2);
        SetStep(m_curentID - 1, false);
    }

    /// <summary>
    /// Returns the item from 1 to Count - 2 that is closest to Center. When Content moved at least
    /// 1 unit, an item qualifies only if its trailing neighbour lies on the other side of Center
    /// from the motion; that neighbour is at the item's index minus the sign of direction. If no
    /// item qualifies, the result is -1 for rightward motion and Count otherwise.
    /// </summary>
    int GetNearestId(float direction, bool skipDirection = false)
    {
        int result = direction > 0 ? -1 : m_items.Count;
        float distanceMin = float.MaxValue;


        if (Mathf.Abs(direction) < 1f)
            skipDirection = true;

        for (int i = 1; i < m_items.Count - 1; i++)
        {
            float distanceFromCenter = (m_items[i].position - Center.transform.position).magnitude;

            float itemToCenterX = (m_items[i - (int)Mathf.Sign(direction)].position - Center.transform.position).x;
            bool sameDirection = itemToCenterX * direction < 0;

            if(distanceFromCenter < distanceMin && (sameDirection || skipDirection))
            {
                result = i;
                distanceMin = distanceFromCenter;
            }
        }

        return result;
    }

    public void ToLeft()
    {
        m_curentID = Mathf.Clamp(m_curentID - 1, 1, m_items.Count - 2);
        SetStep(m_curentID - 1, false);
    }

    public void ToRight()
    {
        m_curentID = Mathf.Clamp(m_curentID + 1, 1, m_items.Count - 2);
        SetStep(m_curentID - 1, false);
    }

    /// <summary>
    /// id counts selectable items from 0, so with five children SetStep(2) selects child 3, and any
    /// larger id also stops at child 3.
    /// </summary>
    public void SetStep(int id, bool forced = false)
    {
        m_curentID = Mathf.Min(m_items.Count - 3, id);
        m_curentID++;

        Vector3 endPosition = Content.transform.localPosition;
        // Shifting Content by minus the item's local x lines that item up with Content's origin.
        endPosition.x = -m_items[m_curentID].transform.localPosition.x;

        // Removes any running position tween so two tweens never fight over Content.
        Destroy(Content.GetComponent<TweenPosition>());

        if(forced)
        {
            Content.transform.localPosition = endPosition;
            m_scrollRect.inertia = false;
            m_stoped = true;
            m_pressed = false;
        }
        else
            TweenPosition.AddTween(Content.gameObject, Content.transform.localPosition, endPosition, 0.2f).UnscaledTime = true;

        OnSelectionChange(m_items[m_curentID].gameObject);
    }
}
