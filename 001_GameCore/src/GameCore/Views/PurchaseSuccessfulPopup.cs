/*
 * Confirms a purchase. On show it sets the coin widget straight to the backend coin total without
 * animation, binds both close and continue to closing, and points the canvas at the main camera.
 * Once the show completes, it plays the particles and a sound, but only when particles is
 * assigned.
 */
using PVBackendLogic;
using PVBackendLogic.Events;
using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;
using Logic.Events;
using UnityEngine;

namespace GameCore.Views
{
    public class PurchaseSuccessfulPopup : Popup
    {
        #region Scene Objects
        public PopupButton closeButton;
        public PopupButton continueButton;
        public ParticleSystem particles;
        public float delay = 0.25f;
        #endregion

        public override void Show(object viewObject)
        {
            base.Show(viewObject);

            Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget()
            {
                getCount = () => BackendAdapter.Instance.GetPlayer().inventory["coins"],
                animateCount = false
            });

            availableActions[closeButton.uiAction] = o => {
                OnCloseClick();
            };
            availableActions[continueButton.uiAction] = o => {
                OnCloseClick();
            };
            GetComponent<Canvas>().worldCamera = Camera.main;
        }

        protected override void OnShowComplete()
        {
            // An unassigned particle system also skips the sound.
            if (particles)
            {
                particles.Play();
                SoundManager.Instance.PlaySound("levelComplete_01");
            }
        }
    }
}
