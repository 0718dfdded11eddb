/*
 * Moves the game between scenes by way of an additive loading screen. LoadScene runs one coroutine
 * at a time: it loads LoadScreen, plays In transitions, and swaps the old scene for the new while
 * feeding progress displays. It then loads the new scene's dependencies, plays Out transitions and
 * unloads LoadScreen. Callers follow progress through the SceneChangeBegun, BeginLoadScreen,
 * LoadingIsDone and SceneLoadedAndReady notifications and two optional callbacks. The single
 * instance is found or created on demand and survives scene loads.
 */
using System;
using System.Collections;
using System.Linq;
using GameTemplate;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadManager : MonoBehaviour
{
    private static LoadManager _instance;
    /// <summary>
    /// Uses an existing LoadManager in the scene if there is one; otherwise it creates a GameObject
    /// named Load Manager to hold one.
    /// </summary>
    public static LoadManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LoadManager>();
            }
            if (_instance == null)
            {
                GameObject go = new GameObject("Load Manager");
                _instance = go.AddComponent<LoadManager>();
            }
            return _instance;
        }
    }
    private bool loadInProgress = false;
    void Start()
    {
        // Keeps the manager from being destroyed when the scene it came from is unloaded partway
        // through a load.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Marked obsolete with the error flag set, so any call fails to compile.
    /// </summary>
    [Obsolete("Don't use this function. Use 'LoadScene' instead, which is exactly the same except the name actually implies what it does and it has better callbacks.",true)]
    public void GetScene(string sceneName, Action OnLoaded = null, float minLoadTime = 0)
    {
            
    }

    /// <summary>
    /// These are the scene names passed to LoadScene. LOADING must name the loading screen scene,
    /// which the routine also looks up by the literal LoadScreen.
    /// </summary>
    public class SceneNames
    {
        public const string LOADING  = "LoadScreen";
        public const string GAME     = "Game";
        public const string PRELOAD  = "Preload";      
        public const string MENU     = "Menu";
        public const string SPLASH   = "Splash";
        public const string GAMEOVER = "GameOver";
        public const string INTROVIDEO = "Introvideo";
        public const string PYRAMID = "Pyramid";    
        public const string DEPENDENCY = "Dependencies";
    }

    /// <summary>
    /// Loads a new scene and adds all SceneDependency scenes to the new scene.
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="OnLoadedAndReady">Lets the old scene unload and others update the scene before we call the callback function. This is when we want to make sure the scene has fully unloaded.</param>
    /// <param name="OnLoaded">Called as soon as the new scene loads.</param>
    /// <param name="minLoadTime"></param>
    public void LoadScene(string sceneName, Action OnLoadedAndReady = null, Action OnLoaded = null, float minLoadTime = 0, IEnumerator additionalLoadingWork = null)
    {
        Debug.Log("Loading scene: " + sceneName);
        // A second request while one is running is dropped with an error, and its callbacks never
        // run.
        if (!loadInProgress)
        {
            IEnumerator loadSceneRoutine = LoadSceneRoutine(sceneName, OnLoadedAndReady, OnLoaded, minLoadTime, additionalLoadingWork);
            StartCoroutine(loadSceneRoutine);
        }
        else
        {
            Debug.LogError("Trying to load a scene while another scene load is in progress. You should never do that - pls fix. SceneName: " + sceneName);
        }
    }

    IEnumerator LoadSceneRoutine(string sceneName, Action OnSceneLoadedAndReady, Action OnSceneLoaded, float minLoadTime, IEnumerator additionalLoadingWork = null)
    {
        // This is set before the first yield, so it is already true when StartCoroutine returns to
        // LoadScene.
        loadInProgress = true;
        Notifications.Instance.Dispatch("SceneChangeBegun", sceneName);

        // This starts the minLoadTime window, so the window also counts the loading screen load
        // and the In transitions.
        float loadStartTime = Time.time;
        Scene currentScene = SceneManager.GetActiveScene();
        string currentSceneName = currentScene.name;
        AsyncOperation loadScreenLoadAsync = SceneManager.LoadSceneAsync(SceneNames.LOADING, LoadSceneMode.Additive);

        // rename and untag current main camera, because the new load screen camera will be main 
        Camera.main.name = "Previous Main Camera";
        Camera.main.gameObject.tag = "Untagged";
        
        yield return new WaitUntil(() => loadScreenLoadAsync.isDone);
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("LoadScreen"));
        
        Notifications.Instance.Dispatch("BeginLoadScreen");
        Debug.Log($"Loading scene loaded in {Time.time - loadStartTime}\nLoading {sceneName} now.");

        // The In transitions see the move from the old scene to LoadScreen; the Out transitions
        // later see LoadScreen to the target.
        SceneTransitionData transitionData = new SceneTransitionData()
        {
            TargetScene = SceneNames.LOADING,
            SourceScene = currentSceneName
        };
        yield return DoTransitions(transitionData, TransitionType.In);

        // Asset dependencies of the outgoing scene are released before that scene is unloaded.
        UnloadDependencies();

        AsyncOperation oldSceneUnloadAsync = SceneManager.UnloadSceneAsync(currentSceneName);
        AsyncOperation newSceneLoadAsync = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        
        // rename and untag current main camera, because the new game camera will be main 
        Camera.main.name = "Previous Main Camera";
        Camera.main.gameObject.tag = "Untagged";

        // Progress displays are collected once here, so any created later in the loop are not
        // updated.
        var progressBars = FindObjectsOfType<MonoBehaviour>().OfType<ILoadProgressDisplay>();

        // Waits for both operations and the minimum time. For example, minLoadTime 3 with loading
        // started at time 10 keeps the loop going until at least time 13. The progress shown is
        // the mean of both operations, so 0.9 and 0.5 give 0.7.
        while (oldSceneUnloadAsync.isDone == false || 
               newSceneLoadAsync.isDone == false || 
               Time.time < loadStartTime + minLoadTime)
        {
            foreach (var display in progressBars)
                display.UpdateProgress((oldSceneUnloadAsync.progress + newSceneLoadAsync.progress) / 2f);
            yield return null;
        }

        if (additionalLoadingWork != null)
        {
            float t = Time.time;
            yield return additionalLoadingWork;
            PVLog.Log($"Additional loading work completed in {Time.time - t}...", Color.yellow);
        }
        
        // Only the Game and Splash targets dispatch LoadingIsDone.
        if (sceneName == LoadManager.SceneNames.GAME || sceneName == LoadManager.SceneNames.SPLASH)
        {
           MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("LoadingIsDone");
        }

        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));

        yield return new WaitUntil(() => newSceneLoadAsync.isDone);

        // Dependencies are in place before OnSceneLoaded runs and before the Out transitions
        // start.
        yield return LoadDependencies(); //  Load SceneDependencies into the new scene.

        OnSceneLoaded?.Invoke();

        transitionData = new SceneTransitionData()
        {
            TargetScene = sceneName,
            SourceScene = SceneNames.LOADING,
        };
        yield return DoTransitions(transitionData,TransitionType.Out);
        
        AsyncOperation asyncLoading = SceneManager.UnloadSceneAsync(SceneNames.LOADING);
        while(!asyncLoading.isDone)
        {
            yield return null;
        }
        
        // This is cleared before SceneLoadedAndReady is dispatched, so handlers of that
        // notification or the callback may start another load.
        loadInProgress = false;

        Notifications.Instance.Dispatch("SceneLoadedAndReady", sceneName);
        if (OnSceneLoadedAndReady != null)
        {
            yield return new WaitForEndOfFrame();
            OnSceneLoadedAndReady.Invoke();
        }
    }

    IEnumerator LoadDependencies()
    {
        // Yields one frame before searching the loaded scenes for AssetDependencies and
        // SceneDependency objects.
        yield return null;
        var dependencies = FindObjectOfType<AssetDependencies>();
        if (dependencies != null)
        {
            yield return new WaitUntil(() => dependencies.IsReady());
        }

        var list = FindObjectsOfType<SceneDependency>();
        if (list != null)
        {
            // Dependencies load one after another, each finishing before the next starts.
            foreach (var dependency in list)
            {
                yield return dependency.LoadDependency();
            }
        }
    }

    private void UnloadDependencies()
    {
        var dependencies = FindObjectOfType<AssetDependencies>();
        if (dependencies != null)
        {
            dependencies.UnloadDependencies();
        }
    }

    /// <summary>
    /// Runs, in parallel, every SceneTransition found whose type is Both or matches the given type
    /// and whose rules allow it.
    /// </summary>
    IEnumerator DoTransitions(SceneTransitionData data, TransitionType type)
    {
        SceneTransition[] customTransitions = FindObjectsOfType<SceneTransition>();
        if (customTransitions.Any())
        {
            var newTransitions = customTransitions.Where(t => t.TransitionType == TransitionType.Both || t.TransitionType == type); 
            foreach (var transition in newTransitions)
            {
                bool allowed = true;
                // The first rule whose source and target equal data decides, and it blocks the
                // transition if it is Exclude; for example, an Exclude rule for Game to LoadScreen
                // blocks only that move. With no rules, the transition always runs.
                if (transition.TransitionRules.Count > 0)
                {
                    if (transition.TransitionRules.Any(t => t.SceneTransition.Equals(data)))
                    {
                        if (transition.TransitionRules.First(t => t.SceneTransition.Equals(data)).RuleType ==
                            TransitionRuleType.Exclude)
                        {
                            allowed = false;
                        }
                    }
                    else if (transition.TransitionRules.Any(t => t.RuleType == TransitionRuleType.Include))
                    {
                        // if no transition rules but rules of the include type, then it should only allow those rules - therefore allowed is set to false.
                        allowed = false;
                    }
                }  
                if(allowed)
                    StartCoroutine(transition.Perform(data));
            }

            // The wait checks IsDone on every transition found, including ones not started here.
            yield return new WaitUntil(() => customTransitions.All(t => t.IsDone));
        }

    }

    public string GetCurrentScene()
    {
        return SceneManager.GetActiveScene().name;
    }
}
