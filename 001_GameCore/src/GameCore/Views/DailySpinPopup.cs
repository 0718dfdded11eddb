/*
 * Drives a daily wheel-spin popup through three button layouts: Active with the spin button
 * enabled, Spin with spin and close locked while the wheel turns, and Claim with the claim button,
 * light and overlay shown. Clicking spin dispatches "Daily Spin Button Clicked" and locks the
 * buttons. The popup then waits for a "Daily Spin Finished" notification, which switches it to
 * Claim. Claiming dispatches "Daily Reward Claimed", closes the popup and has the coin and lives
 * widgets animate to the player's backend totals. The handler is registered in Show and removed in
 * Hide, so those two calls must stay paired.
 */
using PVBackendLogic;
using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

namespace GameCore.Views
{
    public class DailySpinPopup : Popup
    {
        public DailySpinController spinWheel;
        public System.Collections.Generic.List<BoosterBonus> BoosterBonus;
        public PopupButton spinButton;
        public PopupButton claimButton;
        public PopupButton closeButton;
        public Image activeLight;
        public Image blackOverlay;
        public Sprite yellowBtnSprite;
        public Sprite grayBtnSprite;
        public UnityEngine.Color defaultColor;
        public UnityEngine.Color spinColor;

        private TextMeshProUGUI spinText;

        /// <summary>
        /// Layouts the popup moves through in order, from Active to Spin to Claim;
        /// ChangeButtonState applies each one.
        /// </summary>
        private enum ButtonState
        {
            Active,
            Spin,
            Claim
        }
        public override void Show(object viewObject)
        {
            base.Show(viewObject);

            // Cached before ChangeButtonState runs below, because the Active and Spin layouts
            // recolour this text.
            spinText = spinButton.GetComponentInChildren<TextMeshProUGUI>();

            spinText.color = defaultColor;
            activeLight.enabled = false;
            blackOverlay.enabled = false;


            // Paired with the Unregister in Hide, so SpinComplete is bound only while the popup is
            // shown.
            Notifications.Instance.Register("Daily Spin Finished", SpinComplete);

            availableActions[closeButton.uiAction] = o => {
                OnCloseClick();
            };
            ChangeButtonState(ButtonState.Active);

            availableActions[spinButton.uiAction] = o =>
            {
                DoSpin();
            };

            availableActions[claimButton.uiAction] = o =>
            {
                Claim();
            };



        }

        public override void Hide()
        {
            base.Hide();
            Notifications.Instance.Unregister("Daily Spin Finished", SpinComplete);
        }

        /// <summary>
        /// Reached only through the notification, not a button. The claim button appears only once
        /// the end of the spin is reported.
        /// </summary>
        void SpinComplete(object payload)
        {
            ChangeButtonState(ButtonState.Claim);
            SoundManager.Instance.PlaySound("soubWheels_02");
        }

        public void DoSpin()
        {
            Notifications.Instance.Dispatch("Daily Spin Button Clicked");
            SoundManager.Instance.PlaySound("spinWheels_01");
            // Locks both spin and close until SpinComplete arrives, so the wheel cannot be spun
            // twice or the popup dismissed mid-spin.
            ChangeButtonState(ButtonState.Spin);
        }

        public void Claim()
        {
            Notifications.Instance.Dispatch("Daily Reward Claimed");
            OnCloseClick();
            // Each widget reads the backend player when its getCount runs, not a value captured
            // here, and animates toward that count.
            Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget()
            {
                getCount = () => BackendAdapter.Instance.GetPlayer().inventory["coins"],
                animateCount = true

            });
            Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget()
            {
                getCount = () => BackendAdapter.Instance.GetPlayer().life,
                animateCount = true

            });
        }

        void ChangeButtonState(ButtonState Status)
        {
            switch (Status)
            {
                case ButtonState.Active:
                    spinButton.gameObject.SetActive(true);
                    claimButton.gameObject.SetActive(false);
                    spinButton.interactable = true;
                    spinButton.image.sprite = yellowBtnSprite;
                    spinText.color = defaultColor;
                    closeButton.interactable = true;
                    break;

                case ButtonState.Spin:
                    spinButton.gameObject.SetActive(true);
                    claimButton.gameObject.SetActive(false);
                    spinButton.interactable = false;
                    spinButton.image.sprite = grayBtnSprite;
                    spinText.color = spinColor;
                    closeButton.interactable = false;
                    break;

                // Close stays disabled here, so claiming is the only way out once the spin has
                // finished. The spin button's sprite, colour and interactability are left as Spin
                // set them, since it is hidden.
                case ButtonState.Claim:
                    spinButton.gameObject.SetActive(false);
                    claimButton.gameObject.SetActive(true);
                    activeLight.enabled = true;
                    blackOverlay.enabled = true;
                    closeButton.interactable = false;
                    break;



            }

        }
    }
}
