using UnityEngine;

/// <summary>
/// Specialized InteractionPoint for when a villager exits the street and despawns.
/// </summary>
public class ExitPoint : InteractionPoint
{
    public override void StartInteraction(Villager villager)
    {
        // No base call here: the villager is deactivated at once with no timer or animation.
        VillagersManager.DeactivateVillager(villager);
    }
}
