/*
 * Opens "PausePopup" on click and hides its own GameObject on "Request Game End"; hiding runs
 * OnDisable, which drops the click listener and the subscription.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;

public class PauseButton : MonoBehaviour
{
    public Button button;
    private void OnEnable()
    {
        button.onClick.AddListener(ButtonClicked);

        Notifications.Instance.Register("Request Game End", DisableButton);
    }

    private void OnDisable()
    {
        button.onClick.RemoveAllListeners();

        Notifications.Instance.Unregister("Request Game End", DisableButton);
    }

    private void ButtonClicked()
    {
        PopupUtility.OpenPopup("PausePopup");
    }

    private void DisableButton(object payload)
    {
        gameObject.SetActive(false);
    }
}
