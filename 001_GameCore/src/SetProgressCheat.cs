/*
 * Debug cheat that sets progress to its int parameter through a debug set-data event, then
 * dispatches a lives widget refresh that reads the player's life count.
 */
using System;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class SetProgressCheat : Cheat
{
    public override string Category => "Progression";
    public override string DisplayName => "Set Progress";
    public override Type[] ExpectedParameters => new[] {typeof(int)};

    public override void Execute()
    {
        Notifications.Instance.DispatchGameEvent(new DebugSetPlayerDataEvent() {key="progress", value=(int)parameters[0]});
        Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget
            {
                getCount = () => BackendAdapter.Instance.GetPlayer().life,
                animateCount = false
            });
    }
}
