/*
 * Plays the sound picked from SoundNames through SoundManager.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    [SerializeField, ConstStringPicker(typeof(SoundNames), true, false)]
    private string soundName;

    public void PlaySoundNow()
    {
        SoundManager.Instance.PlaySound(soundName);
    }
}
