/*
 * Shows a credits popup whose only behaviour is binding its close button to the base popup's close
 * handling.
 */
using PVBackendLogic;
using MidaVel.PopupMediator;
using UnityEngine;

namespace GameCore.Views
{
    public class EBCreditsPopup : Popup
    {
        #region Scene Objects
        public PopupButton closeButton;
        #endregion


        public override void Show(object viewObject)
        {
            base.Show(viewObject);

            availableActions[closeButton.uiAction] = o =>
            {
                OnCloseClick();
            };
        }
    }
}
