/*
 * Waits for the base class's asset-bundle coroutine, then copies the chapter asset's menu
 * background sprite onto the BG image.
 */
using System.Collections;
using UnityEngine;

public class MainMenuBackground : AssetDependencyWithAsset<ChapterAsset>
{
    [Header("Main Menu")]
    public UnityEngine.UI.Image BG;

    public override IEnumerator OnAssetBundleLoaded()
    {
        yield return base.OnAssetBundleLoaded();

        BG.sprite = asset.MenuBackground;
    }
}
