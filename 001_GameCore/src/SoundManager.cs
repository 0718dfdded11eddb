/*
 * Plays the game's sounds and music by name. There is no audio output here: it keeps which music
 * plays and the last sound played. It follows the player's music and sound settings, which
 * "ToggleMusic" and "ToggleSound" (the new setting) change through the backend.
 */
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    private string music;

    /// <summary>
    /// None while the player has the music off.
    /// </summary>
    public string Music { get { return Player == null || Player.music ? music : null; } }
    public string LastSound { get; private set; }

    private static Player Player { get { return BackendAdapter.Instance != null ? BackendAdapter.Instance.GetPlayer() : null; } }

    private void Awake()
    {
        Notifications.Instance.Register("ToggleMusic", ToggleMusic);
        Notifications.Instance.Register("ToggleSound", ToggleSound);
    }

    private void OnDestroy()
    {
        Notifications.Instance.Unregister("ToggleMusic", ToggleMusic);
        Notifications.Instance.Unregister("ToggleSound", ToggleSound);
    }

    private void ToggleMusic(object on)
    {
        Notifications.Instance.DispatchGameEvent(new DebugSetPlayerDataEvent { key = "music", value = (bool)on });
    }

    private void ToggleSound(object on)
    {
        Notifications.Instance.DispatchGameEvent(new DebugSetPlayerDataEvent { key = "sound", value = (bool)on });
    }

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
