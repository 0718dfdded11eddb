/*
 * Toggle counterpart of PopupButton: each value change dispatches Execute UI Action with its
 * uiAction id and the new isOn value as payload. Add and Remove UI Action naming that id switch
 * its interactability.
 */
using MidaVel.Plugin.Backend;
using MidaVel.UIActions;
using UnityEngine.UI;

public class PopupToggle : Toggle
{
    public string customUIAction="#";
    public bool overrideUIAction = false;

    public string uiAction
    {
        get
        {
            // Unless overrideUIAction is set, the id is the hash code as text, so Popup's handler
            // map holds it only under that generated key.
            if (!overrideUIAction)
                return GetHashCode().ToString();
            return customUIAction;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Notifications.Instance.Register("Add UI Action", ActivateUIAction);
        Notifications.Instance.Register("Remove UI Action", DeactivateUIAction);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Notifications.Instance.Unregister("Add UI Action", ActivateUIAction);
        Notifications.Instance.Unregister("Remove UI Action", DeactivateUIAction);
    }

    protected override void Start()
    {
        base.Start();
        // onValueChanged also fires when isOn is set from code, so programmatic changes dispatch
        // as well.
        onValueChanged.AddListener(Execute);
    }

    void DeactivateUIAction(object payload)
    {
        if (payload is UIAction)
        {
            UIAction action = (UIAction)payload;
            if (uiAction == action.name)
            {
                interactable = false;
            }
        }
    }

    void ActivateUIAction(object payload)
    {
        if (payload is UIAction)
        {
            UIAction action = (UIAction)payload;
            if (uiAction == action.name)
            {
                interactable = true;
            }
        }
    }

    protected virtual void Execute(bool isOn)
    {
        // Popup passes this bool payload to the handler registered for this id.
        Notifications.Instance.Dispatch("Execute UI Action", new UIAction
        {
            name = uiAction,
            payload = isOn,
        });
    }
}
