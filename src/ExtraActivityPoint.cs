/*
 * Interaction point that can move a villager to a target for the interaction and put it back at
 * its start position when the interaction ends.
 */
using UnityEngine;

/// <summary>
/// Specialized InteractionPoint for extra activities (chat, etc).
/// </summary>
public class ExtraActivityPoint : InteractionPoint
{
    [SerializeField] bool _shouldTeleport = false;
    [SerializeField] Transform _teleportTarget = null;

    Vector3 _startPosition = Vector3.zero;

    public override void StartInteraction(Villager villager)
    {
        // The base call runs first because it may end a previous villager's interaction, and that
        // restores the previous villager with the old start position before it is overwritten
        // here.
        base.StartInteraction(villager);

        if (_shouldTeleport)
        {
            _startPosition = villager.transform.position;
            // Applied after the base call, so the teleport overrides any forced exact position.
            villager.transform.position = _teleportTarget.position;
        }
    }
    
    public override void EndInteraction()
    {
        if (_shouldTeleport)
        {
            // This must come before the base call, which clears _currentVillager.
            _currentVillager.transform.position = _startPosition;
        }
        
        base.EndInteraction();
    }
}
