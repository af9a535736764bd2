/*
 * Moves an enemy back and forth between two marker enemies of its pattern, and shows only the
 * reactors on the side facing away from its travel.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobMoving : Pike 
{
    public List<GameObject> Reactors;
    private float m_lerpValue;
    private Vector3 m_firstSpot;
    private Vector3 m_secondSpot;

    public float Speed = 10.0f;

    public override void Build(List<BaseEnemy> enemies)
    {
        foreach (var e in enemies)
        {
            if (e.PatternId == PatternId)
            {
                if (e.MobId == 1)
                    m_firstSpot = e.transform.position;
                if (e.MobId == 2)
                    m_secondSpot = e.transform.position;

                // Markers with a nonzero MobId are removed once their positions are read; objects
                // with MobId 0 stay.
                if(e.MobId != 0)
                    Destroy(e.gameObject);
            }
        }

        // Starting fraction along the path: first spot (0,0), second spot (10,0) and the mob at
        // (4,0) give 0.4.
        m_lerpValue = (this.transform.position - m_firstSpot).magnitude / (m_firstSpot - m_secondSpot).magnitude;
    }

    public override void Update()
    {
        // Speed is a fraction of the path per second, and its sign flips at each end.
        m_lerpValue += Speed * Time.deltaTime;
        if (m_lerpValue > 1.0f)
        {
            m_lerpValue = 1.0f;
            Speed *= -1;
        }
        if (m_lerpValue < 0.0f)
        {
            m_lerpValue = 0.0f; Speed *= -1;
        }

        var lastPosition = transform.position;
        this.transform.position = Vector3.Lerp(m_firstSpot, m_secondSpot, m_lerpValue);
        var diff = this.transform.position - lastPosition;
        for(int i = 0; i < Reactors.Count; i++)
        {
            // A reactor is active when it lies more than 120 degrees from the movement. With no
            // movement the zero vector gives a dot of 0, so all reactors are off.
            if (Vector3.Dot((Reactors[i].transform.position - transform.position).normalized, diff.normalized) < -0.5f)
            {
                Reactors[i].SetActive(true);
            }
            else
                Reactors[i].SetActive(false);
        }
    }
}
