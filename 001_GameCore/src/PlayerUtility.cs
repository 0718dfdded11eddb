/*
 * Static player settings stored through PVStorage under fixed Player.Settings keys. Every get
 * reads storage and every set writes it, with nothing cached. Sound, Music and PushNotifications
 * default to true when unset, and FirstVideo defaults to false. PlayerID always returns a constant
 * string.
 */
using UnityEngine;

using MidaVel.Plugin.Backend;

public static class PlayerUtility 
{
    public static string PlayerID { get { return "No id"; } }
    private const string SETTINGS_SOUND = "Player.Settings.Sound";
    private const string SETTINGS_MUSIC = "Player.Settings.Music";
    private const string SETTINGS_PUSH_NOTIFICATIONS = "Player.Settings.PushNotifications";
    private const string SETTINGS_INTRO_VIDEO = "Player.Settings.IntroVideo";

    public class Settings
    {
        public static bool Sound 
        { 
            get  { return PVStorage.GetBool(SETTINGS_SOUND, true); } 
            set  { PVStorage.SetBool(SETTINGS_SOUND, value); } 
        }
        public static bool Music 
        { 
            get { return PVStorage.GetBool(SETTINGS_MUSIC, true); } 
            set { PVStorage.SetBool(SETTINGS_MUSIC, value); } 
        }
        public static bool FirstVideo
        {
            get { return PVStorage.GetBool(SETTINGS_INTRO_VIDEO, false); } 
            set { PVStorage.SetBool(SETTINGS_INTRO_VIDEO, value); } 
        }
        /// <summary>
        /// Checks whether the key exists, which separates an unset value from the true that
        /// PushNotifications returns by default.
        /// </summary>
        public static bool HasSetPushNotifications { get { return PVStorage.HasKey(SETTINGS_PUSH_NOTIFICATIONS); } }
        public static bool PushNotifications 
        { 
            get { return PVStorage.GetBool(SETTINGS_PUSH_NOTIFICATIONS, true); } 
            set { PVStorage.SetBool(SETTINGS_PUSH_NOTIFICATIONS, value); } 
        }
    }
}
