/*
 * Asset whose methods UnityEvents can target in the inspector to reach SoundManager; StopMusic
 * passes a fixed 1f.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "UnityEvent Utility")]
public class UnityEventUtility : ScriptableObject
{
    public void PlaySound(string soundName)
    {
        SoundManager.Instance.PlaySound(soundName);
    }

    public void StopMusic()
    {
        SoundManager.Instance.StopMusic(1f);
    }
}
