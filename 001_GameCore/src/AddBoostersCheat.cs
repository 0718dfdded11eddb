/*
 * Debug cheat that grants ten of each of three booster items. It fills an empty inventory with
 * only those additions, sends it as one inventory change event, then asks coin widgets to refresh.
 */
using System;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class AddBoostersCheat : Cheat
{
    public override string Category => "Boosters";
    public override string DisplayName => "Add 10 Boosters";
    public override Type[] ExpectedParameters => new Type[0];

    public override void Execute()
    {
        Inventory p = Inventory.GetEmptyInventory();
        p.UpdateInventoryItem("BoosterAcorn", 10, false, true);
        p.UpdateInventoryItem("BoosterArrow", 10, false, true);
        p.UpdateInventoryItem("BoosterBomb", 10, false, true);
        Notifications.Instance.DispatchGameEvent(new InventoryChangeEvent {inventoryChange = p});

        // The count is a lambda, so a widget reads the player's coin total when it calls it rather
        // than a value captured here.
        Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget
        {
            getCount = () => BackendAdapter.Instance.GetPlayer().inventory["coins"],
            animateCount = false
        });
    }
}
