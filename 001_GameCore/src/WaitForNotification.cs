/*
 * A yield instruction that keeps a coroutine waiting until the named notification is dispatched.
 * It registers a one-shot listener when constructed, so dispatches before that don't count.
 */
using System;
using UnityEngine;

public class WaitForNotification : CustomYieldInstruction
{
    private bool notificationWasDispatched = false;

    public override bool keepWaiting { get { return !notificationWasDispatched; } }

    public WaitForNotification(string notificationId)
    {
        MidaVel.Plugin.Backend.Notifications.RegisterOneShot(notificationId, OnNotification);
    }

    private void OnNotification(System.Object payload)
    {
        notificationWasDispatched = true;
    }
}
