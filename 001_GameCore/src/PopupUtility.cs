/*
 * Opens and closes popups by dispatching "OpenPopup" and "ClosePopup" notifications, and reads
 * PopupMediator's ActivePopups to see what is on screen. The other openers defer the same
 * OpenPopup call until no popup is active, until a delay passes or until a given notification
 * fires, or they pass the request to the mediator's queue. The optional parent flow travels inside
 * OpenPopupParameters with the name and view object.
 */
using System;
using System.Linq;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using UnityEngine;

/** Use OpenPopup to bring up views by name. The popup is opened by dispatching a notification,
 *  so don't bind your own delegates to buttons or similar.
 */
public class PopupUtility
{
    public static bool AnyPopupsOpen
    {
        get
        {
            return PopupMediator.Instance.ActivePopups.Any();
        }
    }

    /** Opens a popup with the given name.
     * Most prefabs' asset names are the valid name with which to call this method.
     * The PopupUtility passes on the viewObject via the OpenPopupParameters,
     * so in the corresponding Popup class (named by the name) override that function and access it via: (OpenPopupParameters)parameters.ViewObject
     * Set a popup flow as the parent flow to hook onto its responses once that popup has closed. The flow is optional.
     */
    public static void OpenPopup(string name, object viewObject = null, PopupFlow parentFlow = null)
    {
        OpenPopupParameters parameters = new OpenPopupParameters
        {
            PopupName = name,
            ViewObject = viewObject,
            ParentFlow = parentFlow
        };

        Notifications.Instance.Dispatch("OpenPopup", parameters);
    }

    public static void QueuePopup(string name, object viewObject = null)
    {
        PopupMediator.QueuePopup(new OpenPopupParameters
        {
            PopupName = name,
            ViewObject = viewObject
        });
    }

    /** Opens a popup with the given name once the current popup has been closed,
     * or if no popups are currently open, immediately.
     */
    public static void OpenPopupAfterCurrent(string name, object viewObject = null)
    {
        // The duplicate check compares GameObject names and runs only now, so a popup opened while
        // waiting is not rechecked, and two calls made before the screen clears both open.
        var exists = PopupMediator.Instance.ActivePopups.FirstOrDefault(pu => pu.name == name) != null;
        if (exists) return;
        CoroutineRunner.ExecuteWhen(() => {
            OpenPopup(name, viewObject);
        }, () => {
            return !PopupMediator.Instance.ActivePopups.Any();
        });
    }

    /** Opens a popup with the given name after a specified amount of seconds
     */
    public static void OpenPopupDelayed(string name, float delay, object viewObject = null)
    {
        CoroutineRunner.ExecuteAfter(() => {
            OpenPopup(name, viewObject);
        }, delay);
    }

    /** Opens a popup when a given notification is dispatched and registers the callback as one-shot.
     */
    public static void OpenPopupOnNotification(string notificationId, string name, object viewObject = null)
    {
        // One-shot, so the popup opens on the first dispatch of notificationId only; the payload
        // is ignored.
        MidaVel.Plugin.Backend.Notifications.RegisterOneShot(notificationId, delegate(object p) {
            OpenPopup(name, viewObject);
        });
    }

    /** Tells the Mediator to close the most recently displayed Popup
     */
    public static void ClosePopup(object payload = null)
    {
        MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("ClosePopup", payload);
    }

    /** Closes the most recently displayed popup if it is the expected one,
     * and registers a one-shot handler on ClosedPopup for the given callback.
     */
    public static void ClosePopup(Action onDidClose, string expectedPopupName, object payload = null)
    {
        // Needs at least one active popup, since Last throws on an empty sequence.
        Popup lastPopup = PopupMediator.Instance.ActivePopups.Last();
        if (lastPopup.name != expectedPopupName) // Make sure send correct popup name, else you will wipe current view
        {
            Debug.LogError("trying to close popup with callback, but open popup did not match. Current open is: " + lastPopup.name);
            return;
        }

        // Registered before the close is dispatched, so a ClosedPopup sent during that dispatch is
        // still caught; the handler ignores the payload and fires on the next ClosedPopup of any
        // name.
        MidaVel.Plugin.Backend.Notifications.RegisterOneShot("ClosedPopup", delegate(object p) {
            onDidClose?.Invoke();
        });
        ClosePopup(payload);
    }
}
