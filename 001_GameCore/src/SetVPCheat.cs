/*
 * Debug cheat that sets the player's vp value to its int parameter through a debug set-data event,
 * then refreshes vp widgets with a lambda that reads the live value.
 */
using System;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class SetVPCheat : Cheat
{
    public override string Category => "Player";
    public override string DisplayName => "Set Voucherpoints";
    public override Type[] ExpectedParameters => new[] {typeof(int)};

    public override void Execute()
    {
        Notifications.Instance.DispatchGameEvent(new DebugSetPlayerDataEvent() { key = "vp", value = (int)parameters[0] });

        Notifications.Instance.Dispatch("Updated widget counts", new VPWidget()
        {
            getCount = () => BackendAdapter.Instance.GetPlayer().vp,
            animateCount = false
        });
    }
}
