/*
 * An enemy whose eye follows the player and which links to its partner mob with a laser. Build
 * pairs this mob with the enemy in the same PatternId whose MobId is one higher. It stretches
 * LaserTrigger between the two and gives the partner a back reference. Explode spreads along these
 * links in both directions.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserMob : BaseEnemy
{
    public SpriteRenderer Eye;
    public GameObject LaserTrigger;

    BaseEnemy m_son;
    BaseEnemy m_parent;

    bool m_destroyed;

    public virtual void Update()
    {
        // The eye sits 0.15 units from the mob's centre, on the side facing the player.
        Vector3 direction = (m_player.transform.position - this.transform.position);
        Eye.transform.localPosition = direction.normalized * 0.15f;
    }

    public override void Build(List<BaseEnemy> enemies)
    {
        LaserTrigger.gameObject.SetActive(false);
        foreach(var enemy in enemies)
        {
            if(enemy.MobId == MobId + 1 && enemy.PatternId == PatternId)
            {
                m_son = enemy;
                (enemy as LaserMob).SetOther(this);
                LaserTrigger.gameObject.SetActive(true);

                Vector3 diference = this.transform.position - enemy.transform.position;
                LineRenderer lr = LaserTrigger.GetComponentInChildren<LineRenderer>();
                lr.positionCount = 2;
                lr.SetPosition(0,this.transform.position);
                lr.SetPosition(1,enemy.transform.position );
                // The y scale equals the distance between the mobs, so mobs 4 units apart give a
                // scale of 4. The trigger is turned to lie along the line between them.
                LaserTrigger.transform.localScale = new Vector3(1,diference.magnitude, 1);
                LaserTrigger.transform.rotation = Quaternion.Euler(0, 0, MelleriaTools.GetAngle(diference));
            }
        }
    }

    private void SetOther(LaserMob laserMob)
    {
        m_parent = laserMob;
    }

    public override void Explode()
    {
        // The flag is set before recursing, so when the partner calls back into this method it
        // returns at once and the chain ends.
        if (m_destroyed == false)
        {
            m_destroyed = true;
            base.Explode();
            if (m_son != null)
                m_son.Explode();

            if (m_parent != null)
                m_parent.Explode();
        }
    }
}
