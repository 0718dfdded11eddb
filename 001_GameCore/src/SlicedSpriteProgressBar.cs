/*
 * Shows load progress by moving the bar's right anchor to the progress fraction, 0 to 1, of its
 * parent's width.
 */
using UnityEngine;
using UnityEngine.UI;
public class SlicedSpriteProgressBar : MonoBehaviour, ILoadProgressDisplay
{
    [SerializeField, Range(0, 1)]
    private float testProgress = 0.5f;

    public float Progress { get { return currentProgress; } }

    [SerializeField]
    private RectTransform progressBar;

    private float currentProgress;

    private void OnValidate()
    {
        UpdateProgress(testProgress);
    }

    private void Awake()
    {
        // Starts empty at runtime, while OnValidate previews testProgress in the editor.
        progressBar.anchorMax = progressBar.anchorMax.With(x: 0);
    }

    public void UpdateProgress(float progress)
    {
        currentProgress = progress;
        if (progressBar != null)
        {
            // fixed size sprite
            progressBar.anchorMax = progressBar.anchorMax.With(x: progress);
        }
    }
}
