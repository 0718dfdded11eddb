/*
 * Debug cheat that moves the player ten levels ahead: it reads current progress and sends a debug
 * set-data event with progress plus ten, so 12 becomes 22.
 */
using System;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class AddToProgressCheat : Cheat
{
    public override string Category => "Progression";
    public override string DisplayName => "Complete 10 Levels";
    public override Type[] ExpectedParameters => new Type[0];

    public override void Execute()
    {
        int progress = BackendAdapter.Instance.GetPlayer().progress;
        Notifications.Instance.DispatchGameEvent(new DebugSetPlayerDataEvent() {key="progress", value=progress+10});
    }
}
