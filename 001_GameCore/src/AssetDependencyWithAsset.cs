/*
 * A component that needs an asset from an asset bundle. Bundles are folders of the game's data:
 * the bundle name (with its variant, if any, after a dot) is the asset's resource path.
 * AssetDependencies loads each one and runs its OnAssetBundleLoaded.
 */
using System.Collections;
using UnityEngine;

public abstract class AssetDependency : MonoBehaviour
{
    [SerializeField] private string assetBundleName;

    public virtual string GetAssetbundleName()
    {
        return assetBundleName;
    }

    public virtual string GetAssetbundleVariant()
    {
        return null;
    }

    public abstract IEnumerator OnAssetBundleLoaded();
}

public class AssetDependencyWithAsset<T> : AssetDependency where T : Object
{
    protected T asset;

    public override IEnumerator OnAssetBundleLoaded()
    {
        string variant = GetAssetbundleVariant();
        string path = GetAssetbundleName().Replace('\\', '/') + (string.IsNullOrEmpty(variant) ? "" : "." + variant);
        asset = Resources.Load<T>(path);
        yield break;
    }
}
