/*
 * Plays the game's sounds and music by name. There is no audio output here: it keeps which music
 * plays and the last sound played. "ToggleSound" and "ToggleMusic" set the player's sound and music
 * settings, which it follows: with sound off no sound plays, with music off no music plays until it
 * is on again.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    private string music;

    public string Music { get { return Player == null || Player.music ? music : null; } }
    public string LastSound { get; private set; }

    private static Player Player { get { return BackendAdapter.Instance != null ? BackendAdapter.Instance.GetPlayer() : null; } }

    private void OnEnable()
    {
        Notifications.Instance.Register("ToggleSound", ToggleSound);
        Notifications.Instance.Register("ToggleMusic", ToggleMusic);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("ToggleSound", ToggleSound);
        Notifications.Instance.Unregister("ToggleMusic", ToggleMusic);
    }

    private void ToggleSound(object payload) => Player.sound = (bool)payload;
    private void ToggleMusic(object payload) => Player.music = (bool)payload;

    public void PlaySound(string soundName, float? pitch = null)
    {
        if (Player == null || Player.sound)
        {
            LastSound = soundName;
        }
    }

    public void PlayMusic(string musicName)
    {
        music = musicName;
    }

    public void PlayMusicWithFadeIn(string musicName, float fadeDuration)
    {
        PlayMusic(musicName);
    }

    public void StopMusic(string musicName, float fadeDuration)
    {
        if (music == musicName)
        {
            StopMusic(fadeDuration);
        }
    }

    public void StopMusic(float fadeDuration)
    {
        music = null;
    }
}
