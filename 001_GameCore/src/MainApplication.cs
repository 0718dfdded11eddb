/*
 * A persistent application object. On Awake it records itself as App, sets the frame rate and
 * works out whether this is the first boot. Its Start waits for the backend, initializes features
 * and then releases callbacks queued through OnApplicationLoaded.
 */
using System.Collections;
using System.Linq;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class MainApplication : MonoBehaviour
{
    public static MainApplication App
    {
        get; private set;
    }
    
    public bool IS_FIRST_TIME_LOAD
    {
        get; private set;
    }

    private const int FRAME_RATE = 60;

    public static bool IsEditor
    {
        get { return (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.LinuxEditor); }
    }

    void Awake()
    {
        App = this;
        DontDestroyOnLoad(this);
        Application.targetFrameRate = FRAME_RATE;
        // The stored value defaults to 1, so the first run reads true and stores 2, and every
        // later run reads false.
        IS_FIRST_TIME_LOAD = MidaVel.Plugin.Backend.PVStorage.GetInt("FIRST_TIME_BOOT", 1) == 1;
        if (IS_FIRST_TIME_LOAD)
        {
            MidaVel.Plugin.Backend.PVStorage.SetInt("FIRST_TIME_BOOT", 2);
        }
        MidaVel.PopupMediator.PopupMediator.Initialize();
    }

    private static readonly System.Collections.Generic.HashSet<System.Action> listeners =
        new System.Collections.Generic.HashSet<System.Action>();

    private static bool loaded = false;

    IEnumerator Start()
    {
        yield return new WaitUntil(() => BackendAdapter.Instance != null);
        GameTemplate.Features.FeatureController.Initialize();
        var controllers = new System.Collections.Generic.List<object>();
        while (controllers.Any(o => o == null))
            yield return null;

        loaded = true;
        Notifications.Instance.Dispatch("all controllers loaded");
        // Listeners are copied and the set cleared before calling, so each queued callback runs
        // once. Later registrations run at once because loaded is already true.
        var list = new System.Collections.Generic.HashSet<System.Action>(listeners);
        listeners.Clear();
        foreach (var listener in list)
        {
            listener();
        }
    }

    public static void OnApplicationLoaded(System.Action action)
    {
        if (loaded)
        {
            action();
            return;
        }

        // Callbacks are queued in a HashSet, so the same delegate registered twice before loading
        // runs only once.
        listeners.Add(action);
    }

    public static RuntimePlatform GetPlatform()
    {
        return Application.platform;
    }
}
