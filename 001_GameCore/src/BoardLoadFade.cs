/*
 * Covers the board with a white Image while enabled, then fades it out when a BoardsCreated or Has
 * Changed Chapter notification arrives. OnEnable shows the cover and subscribes, OnDisable
 * unsubscribes, and each notification starts Fade, which hides the Image at the end.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BoardLoadFade : MonoBehaviour
{
    [SerializeField]
    private Image background = null;


    private void OnEnable()
    {
        background.gameObject.SetActive(true);
        Notifications.Instance.Register("BoardsCreated", this.SceneReady);
        Notifications.Instance.Register("Has Changed Chapter", this.SceneReady);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("BoardsCreated", this.SceneReady);
        Notifications.Instance.Unregister("Has Changed Chapter", this.SceneReady);
    }

    private void SceneReady(object payload)
    {
        StartCoroutine(Fade());
    }

    private IEnumerator Fade()
    {
        Color transparent = new Color(1, 1, 1, 0);
        float t = 0;
        while (t < 1)
        {
            background.color = Color.Lerp(Color.white, transparent, t);
            // Both ends are white, so only alpha falls. Doubling deltaTime makes the fade last
            // about half a second: at 60 frames per second, t reaches 1 after 30 frames.
            t += Time.deltaTime * 2;
            yield return null;
        }

        background.gameObject.SetActive(false);
    }
}
