/*
 * Debug cheat that adds ten of each of six powerups through one inventory change event, then
 * triggers a coin widget refresh that reads the live coin total.
 */
using System;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class AddPowerupsCheat : Cheat
{
    public override string Category => "Boosters";
    public override string DisplayName => "Add 10 Powerups";
    public override Type[] ExpectedParameters => new Type[0];

    public override void Execute()
    {
        // All six items go into one empty inventory, so a single event carries every addition;
        // adding another powerup needs one more UpdateInventoryItem line.
        Inventory p = Inventory.GetEmptyInventory();
        p.UpdateInventoryItem("PowerupKatana", 10, false, true);
        p.UpdateInventoryItem("PowerupDrill", 10, false, true);
        p.UpdateInventoryItem("PowerupShuriken", 10, false, true);
        p.UpdateInventoryItem("PowerupTimeTurner", 10, false, true);
        p.UpdateInventoryItem("PowerupTornado", 10, false, true);
        p.UpdateInventoryItem("PowerupWreckingBall", 10, false, true);
        Notifications.Instance.DispatchGameEvent(new InventoryChangeEvent {inventoryChange = p});

        Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget
        {
            getCount = () => BackendAdapter.Instance.GetPlayer().inventory["coins"],
            animateCount = false
        });
    }
}
