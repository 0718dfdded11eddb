/*
 * Confirmation before leaving a level: quit closes the popup and then dispatches Request game
 * quit, while close only closes the popup.
 */
using MidaVel.PopupMediator;
using MidaVel;
using UnityEngine;
using UnityEngine.UI;
using MidaVel.Plugin.Backend;
using MementoSpaceADV;
using MementoSpaceADV.Common;
using I2.Loc;

public class QuitLevelWarning : Popup {
    public PopupButton quitButton;
    public PopupButton closeButton;

    private void OnEnable()
    {
        // Handlers are assigned with =, replacing any left from a previous enable.
        this.availableActions[this.quitButton.uiAction] = ((o) => {
            this.OnCloseClick();
            Notifications.Instance.Dispatch("Request game quit");
        });
        this.availableActions[this.closeButton.uiAction] = o => this.OnCloseClick();
    }

	public override void Show (object viewObject)
	{
        base.Show (viewObject);
	}
}
