/*
 * Plays the game's sounds and music by name. There is no audio output here: it keeps which music
 * plays and the last sound played.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    public string Music { get; private set; }
    public string LastSound { get; private set; }

    public void PlaySound(string soundName, float? pitch = null)
    {
        LastSound = soundName;
    }

    public void PlayMusic(string musicName)
    {
        Music = musicName;
    }

    public void PlayMusicWithFadeIn(string musicName, float fadeDuration)
    {
        PlayMusic(musicName);
    }

    public void StopMusic(string musicName, float fadeDuration)
    {
        if (Music == musicName)
        {
            StopMusic(fadeDuration);
        }
    }

    public void StopMusic(float fadeDuration)
    {
        Music = null;
    }
}
