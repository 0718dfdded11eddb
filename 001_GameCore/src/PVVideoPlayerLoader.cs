/*
 * Shows or hides the loading object while a video prepares.
 */
using UnityEngine;

public class PVVideoPlayerLoader : MonoBehaviour
{
    [SerializeField] private GameObject loadingObject;

    public void Loading()
    {
        loadingObject.gameObject.SetActive(true);
    }

    public void Hide()
    {
        loadingObject.gameObject.SetActive(false);
    }
}
