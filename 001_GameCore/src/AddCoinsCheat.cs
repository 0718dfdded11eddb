/*
 * Debug cheat that adds 20000 coins by dispatching a one-item inventory change, then refreshes
 * coin widgets with a count read live from the player.
 */
using System;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class AddCoinsCheat : Cheat
{
    public override string Category => "Player";
    public override string DisplayName => "Add 20.000 Coins";
    public override Type[] ExpectedParameters => new Type[0];

    public override void Execute()
    {
        // The inventory starts empty, so the event carries only the added coins rather than a full
        // inventory.
        Inventory p = Inventory.GetEmptyInventory();
        p.UpdateInventoryItem("coins", 20000, false, true);
        Notifications.Instance.DispatchGameEvent(new InventoryChangeEvent {inventoryChange = p});

        Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget
        {
            getCount = () => BackendAdapter.Instance.GetPlayer().inventory["coins"],
            animateCount = false
        });
    }
}
