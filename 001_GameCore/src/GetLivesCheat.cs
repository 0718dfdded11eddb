/*
 * Debug cheat that sets lives to its single int parameter through a debug set-data event, then
 * refreshes lives widgets with a count read from the player.
 */
using System;
using Logic.Events;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class GetLivesCheat : Cheat
{
    public override string Category => "Player";
    public override string DisplayName => "Set Lives";
    public override Type[] ExpectedParameters => new[] {typeof(int)};

    public override void Execute()
    {
        // parameters[0] must hold a boxed int, matching ExpectedParameters, or the unboxing cast
        // throws.
        Notifications.Instance.DispatchGameEvent(new DebugSetPlayerDataEvent() { key = "life", value = (int)parameters[0] });
        Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget
            {
                getCount = () => BackendAdapter.Instance.GetPlayer().life,
                animateCount = false
            });
    }
}
