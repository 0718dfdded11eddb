/*
 * At Start, gives each listed button a click action that opens a link. The link is the entry's
 * tracking link when useAdjustLink is set, otherwise the Android store page built from AndroidID.
 * Listeners are added, not replaced, so any earlier listeners on the button stay.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class OpenOtherGames : MonoBehaviour 
{
    [System.Serializable]
    public class OtherGamesList
    {
        public string gameName;
        public string AndroidID;
        public string iosID;

        public bool useAdjustLink; // adjustLinking use this bool
        public string adjustLink;

        public UnityEngine.UI.Button gameButton;
    }

    public List<OtherGamesList> otherGamesLists;

    void Start()
    {
        // An entry with no gameButton throws when its listener is added, which ends Start and
        // leaves the remaining entries unwired.
        for (int i = 0; i < otherGamesLists.Count; i++)
        {
            if (otherGamesLists[i].useAdjustLink)
                OpenWithAdjustLink(otherGamesLists[i]);
            else
                OpenAndroidGamePage(otherGamesLists[i]);
        }
    }

    void OpenAndroidGamePage(OtherGamesList game)
    {
        // The lambda keeps the entry object, so AndroidID is read at click time and later edits to
        // it take effect.
        game.gameButton.onClick.AddListener(() => 
            {
                Application.OpenURL("market://details?id=" + game.AndroidID);

            });
    }

    void OpeniOSGamePage(OtherGamesList game)
    {
        game.gameButton.onClick.AddListener(() => 
            {
                Application.OpenURL("itms-apps://itunes.apple.com/app/" + game.iosID);

            });
    }

    void OpenWithAdjustLink(OtherGamesList game)
    {
        game.gameButton.onClick.AddListener(() => 
            {
                Application.OpenURL(game.adjustLink);

            });
    }
}
