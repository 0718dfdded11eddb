/*
 * Shows a settings popup with music and sound toggles, a language cycle button and a credits link.
 * On show it takes the player from the backend, or a new Player when no backend instance exists,
 * and draws each toggle from the stored flag. A toggle click passes the current flag, shows the
 * opposite state and dispatches the flipped value as ToggleMusic or ToggleSound. This popup never
 * writes the flag itself. Credits closes this popup and opens the credits popup half a second
 * later.
 */
using PVBackendLogic;
using MidaVel.PopupMediator;
using System.Collections;
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using MidaVel.Plugin.Backend;
using UnityEngine.UI;

namespace GameCore.Views
{
    public class SettingsPopup : Popup
    {
        #region Scene Objects
        public PopupButton closeButton;

        [Header("Settings Buttons")]
        public PopupButton musicButton;
        public PopupButton soundButton;
        public PopupButton langButton;
        public PopupButton creditsButton;

        public TextMeshProUGUI musicTextBtn;
        public TextMeshProUGUI soundTextBtn;
        public TextMeshProUGUI langTextBtn;

        public Image musicImage;
        public Image soundImage;

        public Sprite musicOnSprite;
        public Sprite musicOffSprite;
        public Sprite soundOnSprite;
        public Sprite soundOffSprite;

        #endregion
        private Player player;
        private GameSettings gameSettings;
        List<string> allLanguages;
        private string currentLanguage;


        public override void Show(object viewObject)
        {
            base.Show(viewObject);

            // Falls back to default objects so the popup can still open without a backend
            // instance.
            player = BackendAdapter.Instance != null ? BackendAdapter.Instance.GetPlayer() : new Player();
            gameSettings = BackendAdapter.Instance != null ? BackendAdapter.Instance.GetGameSettings() : new GameSettings();

            FirstMusicButtonUpdate(player.music);
            FirstSoundButtonUpdate(player.sound);

            allLanguages = LocalizationManager.GetAllLanguages(true);

            availableActions[closeButton.uiAction] = o => {
                OnCloseClick();
            };

            availableActions[musicButton.uiAction] = o =>
            {
                // player.music is read when the click happens, not when the action is bound.
                MusicButtonClick(player.music);
            };

            availableActions[soundButton.uiAction] = o =>
            {
                SoundButtonClick(player.sound);
            };

            availableActions[langButton.uiAction] = o =>
            {
                LangButtonClick();
            };

            availableActions[creditsButton.uiAction] = o =>
            {
                StartCoroutine(CreditsButtonClick());
            };
        }

        /// <summary>
        /// Receives the current state and shows the opposite: false draws the on sprite and term,
        /// true draws the off ones. FirstMusicButtonUpdate draws the state itself, so the two
        /// methods are mirror images.
        /// </summary>
        public void MusicButtonClick(bool status)
        {
            if (status == false)
            {
                musicImage.sprite = musicOnSprite;
                musicTextBtn.GetComponent<Localize>().Term = "MusicSettingBtn";
            }
            else {
                musicImage.sprite = musicOffSprite;
                musicTextBtn.GetComponent<Localize>().Term = "MusicSettingBtnOff";
            }

            Notifications.Instance.Dispatch("ToggleMusic", !status);
        }

        public void SoundButtonClick(bool status)
        {
            if (status == false)
            {
                soundImage.sprite = soundOnSprite;
                soundTextBtn.GetComponent<Localize>().Term = "SoundSettingBtn";
            }
            else {
                soundImage.sprite = soundOffSprite;
                soundTextBtn.GetComponent<Localize>().Term = "SoundSettingBtnOff";
            }

            Notifications.Instance.Dispatch("ToggleSound", !status);
        }

        /// <summary>
        /// Draws the stored state as it is, once on show before any click.
        /// </summary>
        public void FirstMusicButtonUpdate(bool status)
        {
            if (status == true) {
                musicImage.sprite = musicOnSprite;
                musicTextBtn.GetComponent<Localize>().Term = "MusicSettingBtn";
            }
            else
            {
                musicImage.sprite = musicOffSprite;
                musicTextBtn.GetComponent<Localize>().Term = "MusicSettingBtnOff";
            }
        }

        public void FirstSoundButtonUpdate(bool status)
        {
            if (status == true)
            {
                soundImage.sprite = soundOnSprite;
                soundTextBtn.GetComponent<Localize>().Term = "SoundSettingBtn";
            }
            else {
                soundImage.sprite = soundOffSprite;
                soundTextBtn.GetComponent<Localize>().Term = "SoundSettingBtnOff";
            }
        }

        /// <summary>
        /// Moves to the next entry in allLanguages and wraps at the end. With English, French and
        /// Spanish and Spanish current, i + 1 equals the count, so English is chosen. If the
        /// current language is not in the list, nothing changes.
        /// </summary>
        public void LangButtonClick()
        {
            for (int i = 0; i < allLanguages.Count; i++)
            {
                if (LocalizationManager.CurrentLanguage == allLanguages[i])
                {                    
                    LocalizationManager.CurrentLanguage = allLanguages[(i + 1 == allLanguages.Count ? 0 : (i + 1))];
                    break;
                }
            }
        }

        /// <summary>
        /// Runs as a coroutine on this popup. The half-second wait falls after the close call and
        /// before the credits popup is opened by name.
        /// </summary>
        public IEnumerator CreditsButtonClick()
        {
            OnCloseClick();
            yield return new WaitForSeconds(0.5f);
            PopupUtility.OpenPopup("EBCreditsPopup");
        }
    }
}
