using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts out fires hit by this object's particles. Each collision with another object is expanded
/// into its individual collision events, and any ExtinguishableFire found on a hit collider
/// component is extinguished.
/// </summary>
public class ParticleCollision : MonoBehaviour
{

    ParticleSystem m_ParticleSystem;
    List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

    void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    void OnParticleCollision(GameObject other)
    {
        // Fills the reused event list and returns how many events apply to this object, so the
        // loop reads only that many entries.
        int numCollisionEvents = m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);
        int i = 0;

        while (i < numCollisionEvents)
        {
            Component coll = m_CollisionEvents[i].colliderComponent;
            ExtinguishableFire fire = coll.GetComponent<ExtinguishableFire>();
            if (fire != null)
            {
                fire.Extinguish();
            }
            i++;
        }
    }
}
