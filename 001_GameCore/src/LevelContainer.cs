/*
 * Holds the current chapter's levels, parsed from its JSON text assets, and its tutorial list. It
 * maps global level indices onto them by chapter size.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore;
using GameCore.Tutorial;
using MidaVel.Plugin.LitJson;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class LevelContainer : MonoBehaviour
{
    public List<Level> activeLevelSet;
    public List<TutorialIndexHelper> tutorials;

    public void Set(ChapterAsset chapter)
    {
        activeLevelSet = new List<Level>();

        for (var i = 0; i < chapter.Levels.Length; ++i)
        {
            try
            {
                var newLevel = JsonMapper.ToObject<Level>(chapter.Levels[i].text);
                activeLevelSet.Add(newLevel);
            }
            catch
            {
                // Any parse failure aborts Set with this exception. activeLevelSet then holds only
                // the levels parsed before the failure.
                throw new System.InvalidCastException("Attempted to convert file that isn't a level.");
            }
        }
        if (chapter.Levels.Length == 0)
        {
            Debug.Log("Game Ended");
            Notifications.Instance.Dispatch("No More Level", null);
        }
        if (chapter.indexedTutorials != null)
        {
            tutorials = chapter.indexedTutorials.ToList();
        }
        else
        {
            tutorials = new List<TutorialIndexHelper>();
        }
    }

    public Level GetLevel(int index)
    {
        GameSettings settings = (BackendAdapter.Instance!=null) ? BackendAdapter.Instance.GetGameSettings() : null; 
        var chapterSize = (settings != null) ? settings.chapterSize : 5;
        // The index wraps by chapter size, which is 5 when no backend settings exist. Index 12
        // gives entry 2, so the list needs at least chapterSize levels.
        return activeLevelSet[index % chapterSize];
    }

    public bool TryGetTutorial(int levelIndex, int chapterSize, out TutorialData data)
    {
        data = null;
        Player player = BackendAdapter.Instance.GetPlayer();
        // Played tutorials are recorded by global level index. Otherwise the first tutorial whose
        // in-chapter index matches wins: level 7 with chapter size 5 looks for index 2.
        if(null!=player.tutorialIdxPlayed&& player.tutorialIdxPlayed.Contains(levelIndex))
        {
            return false;
        }
        var indexInChapter = levelIndex % chapterSize;
        for (var i = 0; i < this.tutorials.Count; ++i)
        {
            if (tutorials[i].levelIndex == indexInChapter)
            {
                data = tutorials[i].tutorial;
                return true;
            }
        }
        return false;
    }

}
