/*
 * Picks the chapter asset bundle that matches the player's progress, then publishes that chapter's
 * level data and backgrounds. GetAssetbundleName maps progress to a chapter folder and flags a
 * chapter change. OnAssetBundleLoaded copies the loaded chapter into the fields and dispatches
 * "chapter set" with this object.
 */
using Logic;
using Logic.Interfaces;
using System.Collections;
using System.Collections.Generic;
using MidaVel.Plugin.Backend;
using PVBackendLogic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameData : AssetDependencyWithAsset<ChapterAsset>
{
    public const string PROGRESS = "DEBUG PROGRESS";
    protected ChapterAsset activeChapter;
    public LevelContainer levelContainer;
    public Sprite MainBackground;
    public Sprite GameBackground;
    public Sprite PopupImage;
    public bool didChangeChapter;

    public override string GetAssetbundleName()
    {
        Player p = null;
        GameSettings settings = null;
        if (BackendAdapter.Instance != null)
        {
            p = BackendAdapter.Instance.GetPlayer();
            settings = BackendAdapter.Instance.GetGameSettings();
        }

        // Without a backend, chapters default to 5 levels, and progress comes from local storage
        // under the debug key, defaulting to 1.
        int chapterSize = settings != null ? settings.chapterSize : 5;
        int progress = p != null ? p.progress : PVStorage.GetInt(PROGRESS, 1);
        // With chapterSize 5, progress 7 gives floor(1.4)+1 = 2, so the path ends in chapters\2.
        string chapter = (Mathf.FloorToInt((float) progress / chapterSize) + 1).ToString();
        if (progress > 0)
        {
            // True only when progress and progress minus one fall in different chapters, for
            // example 5 (chapter 2) against 4 (chapter 1); at 0 or below the old value stays.
            didChangeChapter = Mathf.FloorToInt((float) progress / chapterSize) + 1 !=
                               Mathf.FloorToInt((progress - 1f) / chapterSize) + 1;
        }

        string path = @"chapterassets\game assets\chapters\" + chapter;
        return path;
    }

    public override string GetAssetbundleVariant()
    {
        return base.GetAssetbundleVariant();
    }

    public override IEnumerator OnAssetBundleLoaded()
    {
        yield return base.OnAssetBundleLoaded();

        // Fields are set before the dispatch so "chapter set" listeners see the new chapter's
        // data.
        levelContainer.Set(asset);
        MainBackground = asset.MenuBackground;
        GameBackground = asset.GameBackground;
        PopupImage = asset.PopupImage;
        activeChapter = asset;

        Notifications.Instance.Dispatch("chapter set", this);

        yield return null;
    }
}
