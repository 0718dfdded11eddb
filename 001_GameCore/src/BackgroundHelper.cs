/*
 * Shows a background sprite on the menu's background image.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundHelper : MonoBehaviour
{
    public Image image;

    public void Set(Sprite sprite)
    {
        image.sprite = sprite;
    }
}
