/*
 * Loads the BootstrapData asset from a Resources folder, which holds an array of scene dependency
 * names.
 */
using UnityEngine;

public class BootstrapData : ScriptableObject
{
    const string FILE_NAME = "BootstrapData";

    public static BootstrapData LoadAsset()
    {
        return Resources.Load<BootstrapData>(FILE_NAME);
    }

    public string[] SceneDependencies;
}
