/*
 * Debug cheat that changes the star count by the given int, a delta rather than a total, through
 * an update-stars event. It then dispatches the star chest reward notification with no payload.
 */
using System;
using Logic.Events;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class GetStarsCheat : Cheat
{
    public override string Category => "Player";
    public override string DisplayName => "Set Stars";
    public override Type[] ExpectedParameters => new[] {typeof(int)};

    public override void Execute()
    {
        Notifications.Instance.DispatchGameEvent(new UpdateStarsGameEvent() { changeBy = (int)parameters[0] });
        Notifications.Instance.Dispatch("Get Star Chest Reward", null);
    }
}
