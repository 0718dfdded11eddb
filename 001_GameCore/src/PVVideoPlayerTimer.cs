/*
 * Shows the seconds left of the playing video.
 */
using TMPro;
using UnityEngine;

public class PVVideoPlayerTimer : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI timeText;

    public void UpdateTime(float totalTime, float timeLeft)
    {
        // The "0" format rounds timeLeft to whole seconds, so 4.6 shows as "5" and 0.4 as "0",
        // with no minutes part.
        timeText.text = timeLeft.ToString("0");
    }

    public void ShowTimer()
    {
        gameObject.SetActive(true);
    }

    public void HideTimer()
    {
        gameObject.SetActive(false);
    }
}
