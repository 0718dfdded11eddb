/*
 * Shows or hides a loading bar object and sets its fill; progress goes straight to
 * Image.fillAmount, which Unity clamps to the 0 to 1 range.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
    #region Variables
    [Header("References")]
    [SerializeField] private Image fillImage;
    [SerializeField] private GameObject loadingBar;
    #endregion

    #region Public
    public void SetActive(bool isActive)
    {
        loadingBar.SetActive(isActive);
    }

    public void SetProgress(float progress)
    {
        fillImage.fillAmount = progress;
    }
    #endregion
}
