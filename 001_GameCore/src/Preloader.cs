/*
 * Decides what happens at startup once the doesGameNeedUpdate notification arrives with a bool
 * payload. An outdated game sends the player to the store, or shows a dialog that quits.
 * Otherwise, on the first run the intro video scene is loaded and played, and then the game is
 * started by dispatching notifications with a GameStartData. PVStorage flags remember whether the
 * intro was seen and whether the game was played before.
 */
using UnityEngine;

public class Preloader : MonoBehaviour
{
    LoadManager loadManager;
    private const string INTROVIDEO = "HasSeenIntroVideo";
    [SerializeField] private GameObject LoadPrefab;

    // Use this for initialization
    void Start()
    {
        MidaVel.Plugin.Backend.Notifications.Instance.Register("doesGameNeedUpdate", DoesGameNeedUpdate);
    }

    void OnDeviceTokenFailed(System.Object payload)
    {
        if (LoadPrefab != null)
            LoadPrefab.gameObject.SetActive(false);
        loadManager = LoadManager.Instance;
        if (MidaVel.Plugin.Backend.PVStorage.GetBool(INTROVIDEO))
        {
            StartGame();
        }
        else
        {
            loadManager.LoadScene(LoadManager.SceneNames.INTROVIDEO, () =>
            {
                FindObjectOfType<PVVideoPlayer>()
                    .Play(OnIntroVideoEnded);
            });
        }
    }

    void NoIdentityAvailable()
    {
    }

    void DoesGameNeedUpdate(System.Object payload)
    {
        // The payload must be a boxed bool; null or another type throws here.
        bool isOutdatedAsBool = ((bool) payload);
        if (isOutdatedAsBool)
        {
            PromptPlayerToUpdateGame();
        }
        else
        {
            if (MidaVel.Plugin.Backend.PVStorage.GetBool(INTROVIDEO))
            {
                StartGame();
            }
            else
            {
                PlayIntroVideoThenStartGame();
            }
        }
    }

    void PlayIntroVideoThenStartGame()
    {
        // The callback runs after LoadManager reports the intro scene loaded and ready, and then
        // plays the first PVVideoPlayer found.
        LoadManager.Instance.LoadScene(LoadManager.SceneNames.INTROVIDEO, () =>
        {
            FindObjectOfType<PVVideoPlayer>()
                .Play(OnIntroVideoEnded);
        });
    }

    void OnIntroVideoEnded(bool success)
    {
        // The intro counts as seen whatever the success flag says.
        MidaVel.Plugin.Backend.PVStorage.SetBool(INTROVIDEO, true);
        StartGame();
    }

    static void PromptPlayerToUpdateGame()
    {
        RuntimePlatform platform = MainApplication.GetPlatform();
        string storeURL = "";

        // Only Android and iPhone get a store URL; other platforms, or an empty setting, fall
        // through to the dialog.
        if (platform == RuntimePlatform.Android)
        {
            storeURL = BackendAdapter.Instance.GetGameSettings().androidStoreURL;
        }
        else if (platform == RuntimePlatform.IPhonePlayer)
        {
            storeURL = BackendAdapter.Instance.GetGameSettings().iOSStoreURL;
        }

        if (!string.IsNullOrEmpty(storeURL))
        {
            Application.OpenURL(storeURL);
            return;
        }

        PlatformDialog.SetButtonLabel("OK", null);
        PlatformDialog.Show("Oh no!", "Your app is out of date. Please visit your app store to update it",
            PlatformDialog.Type.SubmitOnly, () => { Application.Quit(); });
    }

    void StartGame()
    {
        bool updatedTerms = false;
        bool firstStart = false;
        Application.targetFrameRate = 60;
        // firstStart is true while HasPlayedGame reads false; the flag is then set so later runs
        // see false.
        firstStart = !MidaVel.Plugin.Backend.PVStorage.GetBool("HasPlayedGame");
        if (firstStart)
        {
            MidaVel.Plugin.Backend.PVStorage.SetBool("HasPlayedGame", true);
        }

        // updatedTerms is always false here.
        GameStartData data = new GameStartData()
        {
            firstStart = firstStart,
            updatedTerms = updatedTerms
        };
        
        // Both notifications carry the same data object.
        MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("Game Loaded and Started", data);
        MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("Game Started", data);
    }
}
