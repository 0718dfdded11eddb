/*
 * Opens "SettingsPopup" when the button is clicked; the listener is added on each enable, and all
 * code-added listeners are removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsButton : MonoBehaviour
{
    #region PUBLIC_VARIABLES
    public Button imageButton;
    #endregion PUBLIC_VARIABLES

    #region UNITY_CALLBACKS

    private void OnEnable()
    {
        imageButton.onClick.AddListener(ButtonClicked);
    }

    private void OnDisable()
    {
        imageButton.onClick.RemoveAllListeners();
    }

    #endregion UNITY_CALLBACKS

    #region PRIVATE_METHODS
    private void ButtonClicked()
    {
        PopupUtility.OpenPopup("SettingsPopup");
    }

    #endregion PRIVATE_METHODS
}
