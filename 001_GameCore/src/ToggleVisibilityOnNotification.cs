/*
 * Scales the object to zero or to one when the configured hide or show notification arrives. The
 * hidden flag keeps repeated notifications from restarting a tween. Listeners exist only while the
 * object is enabled.
 */
using Logic;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.Backend.NativeBinding.Generated;
using UnityEngine;

public class ToggleVisibilityOnNotification : MonoBehaviour
{
    [SerializeField, ConstStringPicker(typeof(NotificationIds), true, false)]
    private string hideNotification;

    [SerializeField, ConstStringPicker(typeof(NotificationIds), true, false)]
    private string showNotification;

    [SerializeField] private bool hiddenOnAwake;

    private bool hidden;

    private void Awake()
    {
        // Hides instantly, without a tween, so the object starts invisible.
        if (hiddenOnAwake)
        {
            transform.localScale = Vector3.zero;
            hidden = true;
        }
    }

    private void OnEnable() 
    {
        Notifications.Instance.Register(hideNotification, Hide);
        Notifications.Instance.Register(showNotification, Show);
    }
    
    private void OnDisable()
    {
        Notifications.Instance.Unregister(hideNotification, Hide);
        Notifications.Instance.Unregister(showNotification, Show);
    }

    private void Hide(object payload = null)
    {
        if(!hidden)
        {
            // Shrinks over 0.15 seconds.
            Tween.TweenToScale(transform, Vector3.zero, 0.15f, Curves.Instance.Logarithmic);
            hidden = true;
        }
    }

    private void Show(object payload = null)
    {
        if(hidden)
        {
            // Grows back to exactly one over 0.5 seconds with an overshoot curve, not to any
            // earlier scale.
            Tween.TweenToScale(transform, Vector3.one, 0.5f, Curves.Instance.Overshoot);
            hidden = false;
        }
    }
}
