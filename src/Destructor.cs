/*
 * When the player lands with this power-up, it spawns the impact effect at the planet, facing the
 * same way as the player, runs the base landing, and then destroys the planet.
 */
using UnityEngine;

public class Destructor : BasePowerUP
{
    public GameObject ImpactFX;

    public override void OnLand(Planet planet)
    {
        GameObject effect = GameObject.Instantiate(ImpactFX, planet.transform.position, m_player.transform.rotation);        
        base.OnLand(planet);
        m_player.DestructorDestroyPlanet();
    }
}
