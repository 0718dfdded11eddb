/*
 * Starts a loading animation in Start and hides it when a "LoadingIsDone" notification arrives.
 * The listener is added in OnEnable and removed in OnDisable, so it only hears the notice while
 * enabled.
 */
using Logic.Events;
using Logic.Unity;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Interfaces;
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(Animator))]
public class LoadingAnimationController : MonoBehaviour
{
    [SerializeField] protected Animator anim;
    public string loadingTrigger = "loading";

    private void OnEnable()
    {
        Notifications.Instance.Register("LoadingIsDone", isLoadingDone);
    }

    private void Start()
    {
        anim.SetTrigger(loadingTrigger);
    }
    
    private void OnDisable()
    {
        Notifications.Instance.Unregister("LoadingIsDone", isLoadingDone);
    }

    private void isLoadingDone(object payload)
    {
        if (anim.gameObject != null)
        {
            // If the animator sits on this object, deactivating it runs OnDisable and removes the
            // listener.
            anim.gameObject.SetActive(false);
        }
    }
}
