/*
 * Shows the emoji-quest button in one of two states. When open, the chest animates and "open" text
 * shows; when locked, text names the level where the next quest unlocks. Awake hands the first
 * data fetch to MainApplication.OnApplicationLoaded. That fetch sets the state, then hooks the
 * Localize component so each localization pass redraws it. "PlayerDataUpdated" also refetches
 * while enabled. A click opens "EmojiQuestPopup" with the open flag. When open, it also dispatches
 * EmojiQuestPlayerEvent and reruns Awake to queue another fetch.
 */
using GameCore.Views;
using I2.Loc;
using MidaVel.Plugin.Backend;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EmojiQuestButton : MonoBehaviour
{
    #region PUBLIC_VARIABLES
    public Animator EmojiQuestBtnAnimator;

    public Animator treasurechestAnimator;

    public Button imageButton;

    public TextMeshProUGUI levelText;

    public TextMeshProUGUI openText;

    public Sprite greenBtnSprite;

    public Sprite darkGreenBtnSprite;
    #endregion PUBLIC_VARIABLES

    #region PRIVATE_VARIABLES

    private Localize localizeText;

    private int targetLvl;

    private bool showChestPanel;

    private Player player;

    private GameSettings gameSettings;

    #endregion PRIVATE_VARIABLES

    #region UNITY_CALLBACKS

    private void OnEnable()
    {
        Notifications.Instance.Register("PlayerDataUpdated", UpdateButton);
        // Removing before adding keeps repeated enables from attaching ButtonClicked twice.
        imageButton.onClick.RemoveListener(ButtonClicked);
        imageButton.onClick.AddListener(ButtonClicked);
    }


    private void OnDisable()
    {
        imageButton.onClick.RemoveAllListeners();
        Notifications.Instance.Unregister("PlayerDataUpdated", UpdateButton);
    }

    private void Awake()
    {
        MainApplication.OnApplicationLoaded(GetUpdatedBackendData);

        localizeText = levelText.GetComponent<Localize>();
    }

    private void GetUpdatedBackendData()
    {
        player = BackendAdapter.Instance.GetPlayer();
        gameSettings = BackendAdapter.Instance.GetGameSettings();

        UpdateButton(false);
        StartCoroutine(LocalizeText());
    }

    IEnumerator LocalizeText()
    {
        yield return null;
        // Waits one frame, then clears listeners so repeated fetches keep a single handler;
        // OnLocalize(true) forces a localization pass right away.
        localizeText.LocalizeEvent.RemoveAllListeners();
        localizeText.LocalizeEvent.AddListener(() =>
        {
            UpdateButton(true);
        });

        localizeText.OnLocalize(true);
    }

    private void UpdateButton(object payload)
    {
        player = BackendAdapter.Instance.GetPlayer();
        gameSettings = BackendAdapter.Instance.GetGameSettings();

        UpdateButton(false);
    }

    private void UpdateButton(bool fromLocalizeEvent)
    {
        int value = 0;
        // Requires at least one unlock level; the first one is the default target.
        targetLvl = gameSettings.emojiQuestUnlocks[0];
        int playerProgress = player.progress;
        for (int i = 0; i < gameSettings.emojiQuestUnlocks.Length; i++)
        {
            // Stops at the first level that is either reached, with emojiQuestAvailableLvl also
            // reached, or still ahead. Take unlocks 10, 20, 30 and progress 14 (level 15). With
            // availableLvl 12, the value becomes 10 and the button opens. With availableLvl 20, 10
            // is skipped and 20 becomes targetLvl.
            if ((gameSettings.emojiQuestUnlocks[i] <= (playerProgress + 1)) && player.emojiQuestAvailableLvl <= (playerProgress + 1))
            {
                value = gameSettings.emojiQuestUnlocks[i];
                break;
            }
            else if (gameSettings.emojiQuestUnlocks[i] > (playerProgress + 1))
            {
                targetLvl = gameSettings.emojiQuestUnlocks[i];
                break;
            }

        }

        // value stays 0 when nothing is reached, so the open state depends on unlock levels being
        // positive.
        if (value > 0)
        {
            // Resetting the opposite trigger keeps a still-pending one from firing after this
            // state is set.
            treasurechestAnimator.ResetTrigger("Stop");
            treasurechestAnimator.SetTrigger("Idle");
            EmojiQuestBtnAnimator.SetBool("IsActive", true);
            openText.gameObject.SetActive(true);
            levelText.gameObject.SetActive(false);
            imageButton.image.sprite = greenBtnSprite;
            showChestPanel = true;
        }
        else
        {
            treasurechestAnimator.ResetTrigger("Idle");
            treasurechestAnimator.SetTrigger("Stop");
            EmojiQuestBtnAnimator.SetBool("IsActive", false);
            openText.gameObject.SetActive(false);
            levelText.gameObject.SetActive(true);
            imageButton.image.sprite = darkGreenBtnSprite;
            showChestPanel = false;
        }

        ChangeText(fromLocalizeEvent);
    }

    private void ChangeText(bool fromLocalizeEvent)
    {
        if (localizeText == null)
        {
            localizeText = levelText.GetComponent<Localize>();
        }

        if (string.IsNullOrEmpty(Localize.MainTranslation))
        {
            return;
        }

        if (fromLocalizeEvent)
        {
            Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", player.emojiQuestAvailableLvl.ToString());
        }

        // The visible text is the term's translation with targetLvl filled in, such as 20 in the
        // example above.
        string finalTerm = string.Format(LocalizationManager.GetTranslation(localizeText.Term), targetLvl.ToString());

        levelText.text = finalTerm;
    }

    #endregion UNITY_CALLBACKS

    #region NOTIFICATIONS

    private void ButtonClicked()
    {
        PopupUtility.OpenPopup("EmojiQuestPopup", new EmojiQuestVO()
        {
            openChest = showChestPanel,
        });

        if (showChestPanel)
        {
            Notifications.Instance.DispatchGameEvent(new EmojiQuestPlayerEvent());
            Awake();
        }
    }

    #endregion NOTIFICATIONS
}
