/*
 * Swaps the in-game background image to the chapter's GameBackground whenever a "chapter set"
 * notification arrives while this component is enabled.
 */
using I2.Loc;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;

public class IngameBackgroundHelper : MonoBehaviour
{
    #region PUBLIC_VARIABLES

    public Image image;
    #endregion PUBLIC_VARIABLES

        #region UNITY_CALLBACKS
    private void OnEnable()
    {
        Notifications.Instance.Register("chapter set", ChapterSet);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("chapter set", ChapterSet);
    }
    #endregion UNITY_CALLBACKS
    #region PRIVATE_METHODS

    #endregion PRIVATE_METHODS

    #region NOTIFICATIONS
    private void ChapterSet(object payload)
    {
        // Payloads that are not GameData are ignored, and the current sprite stays.
        if (payload is GameData)
        {
            var currentChapter = payload as GameData;

            image.sprite = currentChapter.GameBackground;
        }
    }
    #endregion NOTIFICATIONS
}
