/*
 * Interaction point linked to a Shop through Initialize. Starting an interaction runs the base
 * timed interaction, then the shop's transaction and animation.
 */
using UnityEngine;

public class ShopPoint : InteractionPoint
{
    #region Fields

    Shop _shop = null;

    #endregion

    #region Props

    public Shop Shop
    {
        get { return _shop; }
    }

    #endregion

    public void Initialize(Shop shop)
    {
        _shop = shop;
    }

    public override void StartInteraction(Villager villager)
    {
        base.StartInteraction(villager);

        // Initialize must have set the shop before a villager arrives here.
        _shop.MakeTransaction(this, villager);
        _shop.LaunchInteractionAnimation();
    }
}
