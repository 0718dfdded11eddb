/*
 * Fades its Image in over fadeInTime, as a TutorialFader does.
 */
using UnityEngine;

public class ImageFader : TutorialFader
{
    [SerializeField] private float fadeInTime = 0.4f;

    public void FadeIn()
    {
        FadeIn(fadeInTime);
    }
}
