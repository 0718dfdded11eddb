/*
 * Loads the scene's asset dependencies when the scene starts, one after another, and reports when
 * all are ready; UnloadDependencies lets their assets go before the scene is left.
 */
using System.Collections;
using UnityEngine;

public class AssetDependencies : MonoBehaviour
{
    private bool ready;

    private IEnumerator Start()
    {
        foreach (var dependency in FindObjectsOfType<AssetDependency>())
        {
            yield return dependency.OnAssetBundleLoaded();
        }
        ready = true;
    }

    public bool IsReady()
    {
        return ready;
    }

    public void UnloadDependencies()
    {
        ready = false;
        Resources.UnloadUnusedAssets();
    }
}
