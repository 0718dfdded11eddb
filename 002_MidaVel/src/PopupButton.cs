/*
 * A Button that reports each click as an Execute UI Action carrying its uiAction id, and switches
 * interactability when Add or Remove UI Action names that id. It can also disable itself after a
 * click, either permanently through Remove UI Action or for reactivationDelay seconds via a
 * coroutine.
 */
using System.Collections;
using MidaVel.Plugin.Backend;
using MidaVel.UIActions;
using UnityEngine;
using UnityEngine.UI;

public class PopupButton : Button
{
    public string customUIAction = "#";
    public bool overrideUIAction = false;
    public float reactivationDelay = 1f;
    public bool setToInactiveOnClick=false;
    public bool stayInactive = false;
    bool reactivating;
    /// <summary>
    /// Without the override, the id is the object's hash code as text, so only overridden ids can
    /// be shared or targeted by name.
    /// </summary>
    public string uiAction
    {
        get
        {
            if (!overrideUIAction)
                return GetHashCode().ToString();
            return customUIAction;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Registered on enable, so a disabled button misses Add and Remove notifications sent in
        // the meantime.
        Notifications.Instance.Register("Add UI Action", ActivateUIAction);
        Notifications.Instance.Register("Remove UI Action", DeactivateUIAction);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The delay's coroutine ends with the disabling: the button is made interactable again here.
        if (reactivating)
        {
            reactivating = false;
            interactable = true;
        }
        Notifications.Instance.Unregister("Add UI Action", ActivateUIAction);
        Notifications.Instance.Unregister("Remove UI Action", DeactivateUIAction);
    }

    protected override void Start()
    {
        base.Start();
        // Added in Start rather than OnEnable, so the listener is attached once per lifetime.
        onClick.AddListener(Execute);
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

    protected virtual void Execute()
    {
        Notifications.Instance.Dispatch("Execute UI Action", new UIAction
        {
            name = uiAction,
            payload = null,
        });
        OnUsedButton();
    }

    void OnUsedButton()
    {
        if (!setToInactiveOnClick)
            return;

        if (stayInactive)
        {
            // This is a broadcast, so every button and toggle with the same id also becomes
            // non-interactable.
            Notifications.Instance.Dispatch("Remove UI Action", new UIAction
            {
                name = uiAction,
            });
        }
        else if (reactivationDelay > 0 && IsActive())
        {
            StartCoroutine(SetButtonStatusCO(reactivationDelay));
        }
    }

    /// <summary>
    /// The reactivating flag lets OnDisable restore interactability if the object is disabled
    /// before the wait ends.
    /// </summary>
    IEnumerator SetButtonStatusCO(float time)
    {
        interactable = false;
        reactivating = true;
        yield return new WaitForSeconds(time);
        reactivating = false;
        interactable = true;
    }
}
