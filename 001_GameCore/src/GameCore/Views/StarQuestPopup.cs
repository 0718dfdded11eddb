/*
 * Drives the star chest popup in one of two modes, chosen by the view object's openBox flag. The
 * progress mode writes the unlock threshold into the star counter. The opening mode rolls two
 * rewards plus coins, sends them out at once, and blocks closing until the chest animation has
 * played. The button handlers share the canClose flag: OpenChest plays the chest, CanClose reveals
 * the claim button three seconds later, and claiming plays confetti and then closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PVBackendLogic;
using Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;
using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;
using Logic.Events;
using System.Linq;
using TMPro;
using System.Text.RegularExpressions;

namespace GameCore.Views
{
	public class StarQuestPopup : Popup<StarQuestVO>
	{
		[Header("Scene Objects")]
		public GameObject starQuestPanel;
		public GameObject animatedStarPanel;
		public Animator chestAnimator;
		public PopupButton closeButton;
		public PopupButton chestButton;
		public PopupButton closeAllButton;
		public PopupButton continueButton;
		public TextMeshProUGUI starCountText;
		public List<Image> gifts;
		public List<TextMeshProUGUI> giftsNumber;
		public PopupButton openChestButton;
		public PopupButton claimChestButton;
		public ParticleSystem confetti;
		public Sprite coinIcon;
		public Sprite fullLivesIcon;

		[Header("Input Values")]
		public List<StarQuestReward> starQuestRewards;
		public Vector2 coinRewardRange;
		/// <summary>
		/// Rewards rolled in the opening mode; lives rewards are never stored here, and the coin
		/// reward is always appended last.
		/// </summary>
		private List<StarQuestReward> finalRewards;

		[Serializable]
		public class StarQuestReward
		{
			public Player.playerItems giftsType;
			public int number;
			public Sprite giftIcon;
		}

		/// <summary>
		/// False while an opened chest is still animating, true otherwise; TryClose clears it after
		/// closing, so a second tap does nothing.
		/// </summary>
		private bool canClose = true;

		public override void Show(StarQuestVO viewObject)
		{
			base.Show(viewObject);

			gameObject.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			gameObject.GetComponent<Canvas>().worldCamera = Camera.main;

			confetti.gameObject.SetActive(false);
			chestAnimator.ResetTrigger("Open");
			chestAnimator.ResetTrigger("Close");
			chestAnimator.ResetTrigger("Idle");

			availableActions[closeButton.uiAction] = (_) => { OnCloseClick(); };
			availableActions[continueButton.uiAction] = (_) => { OnCloseClick(); };

			availableActions[chestButton.uiAction] = (_) => { OpenChest(); };
			availableActions[openChestButton.uiAction] = (_) => { OpenChest(); };

			availableActions[closeAllButton.uiAction] = (_) => { TryClose(); };

			availableActions[claimChestButton.uiAction] = (_) => { ClaimChest(); };


			if (viewObject.openBox)
			{
				// Closing stays blocked until the chest has been opened and its animation has had
				// time to play.
				canClose = false;
				chestAnimator.ResetTrigger("Open");
				chestAnimator.ResetTrigger("Close");
				chestAnimator.SetTrigger("Idle");

				animatedStarPanel.SetActive(true);
				starQuestPanel.SetActive(false);
				openChestButton.gameObject.SetActive(true);
				claimChestButton.gameObject.SetActive(false);

				List<int> _index = new List<int>();
				// The integer Random.Range excludes its max, so each pick is 0 to Count; the value
				// Count stands for the free lives reward rather than a list entry.
				_index.Add(UnityEngine.Random.Range(0, starQuestRewards.Count + 1));
				_index.Add(UnityEngine.Random.Range(0, starQuestRewards.Count + 1));

				SoundManager.Instance.PlaySound("rumbleBox");

				if (_index[0] == _index[1])
				{
					_index[1] = UnityEngine.Random.Range(_index[0] < starQuestRewards.Count ? starQuestRewards.Count : 0, _index[0]);
				}

				finalRewards = new List<StarQuestReward>();
				for (int i = 0; i < _index.Count; i++)
				{
					// An index equal to Count grants lives at once and adds nothing to
					// finalRewards, so the list can hold one or two entries here.
					if (_index[i] < starQuestRewards.Count)
					{
						finalRewards.Add(starQuestRewards[_index[i]]);
					}
					else
					{
						ApplyLivesReward();
					}
				}

				for (int i = 0; i < finalRewards.Count; i++)
				{
					gifts[i].sprite = finalRewards[i].giftIcon;
					giftsNumber[i].text = "x" + finalRewards[i].number;
				}

				// The float overload can return either end and the cast truncates: with a range of
				// 10 to 50, a roll of 37.8 grants 37 coins.
				int _coin = (int)UnityEngine.Random.Range(coinRewardRange.x, coinRewardRange.y);
				giftsNumber[2].text = "x" + _coin;
				finalRewards.Add(new StarQuestReward { giftsType = Player.playerItems.Coin, number = _coin });

				gifts[2].sprite = coinIcon;
				// Rewards are dispatched as soon as the popup shows, before the chest is opened or
				// claimed.
				ApplyGift();
			}
			else
			{
				canClose = true;
				animatedStarPanel.SetActive(false);
				starQuestPanel.SetActive(true);

				openChestButton.gameObject.SetActive(false);
				claimChestButton.gameObject.SetActive(false);

				GameSettings _gameSettings = BackendAdapter.Instance.GetGameSettings();
				// Every run of digits in the label becomes the unlock threshold, so "0/20" with
				// chestUnlockAt 30 becomes "30/30".
				string _starCount = Regex.Replace(starCountText.text, "[0-9]{1,}", _gameSettings.chestUnlockAt.ToString());
				starCountText.text = _starCount;
			}

		}

		public void ClaimChest()
		{
			SoundManager.Instance.PlaySound("rewardClaim");
			confetti.gameObject.SetActive(true);
			confetti.Play();
			StartCoroutine(ConfettiWait());
		}

		IEnumerator ConfettiWait()
		{
			yield return new WaitForSeconds(0.2f);
			TryClose();
		}

		public override void Hide()
		{
			base.Hide();
			Notifications.Instance.Dispatch ("Get Star Chest Reward", null);
		}

		protected override void OnHideComplete()
		{
			base.OnHideComplete();
			chestAnimator.SetTrigger("Close");
		}

		void ApplyGift()
		{
			// Types and counts go out as parallel arrays, so rewards[i] pairs with
			// rewardsCount[i].
			Player.playerItems[] _rewardTypes = new Player.playerItems[finalRewards.Count];
			int[] _rewardCounts = new int[finalRewards.Count];

			for (int i = 0; i < finalRewards.Count; i++)
			{
				_rewardTypes[i] = finalRewards[i].giftsType;
				_rewardCounts[i] = finalRewards[i].number;
			}

			Notifications.Instance.DispatchGameEvent (new GetChestRewards { rewards = _rewardTypes, rewardsCount = _rewardCounts });
		}

		private void ApplyLivesReward()
		{
			gifts[1].sprite = fullLivesIcon;
			giftsNumber[1].text = "5";
			// Lives are granted through a free refill event instead of the rewards list, and slot
			// 1 shows a fixed count of 5.
			Notifications.Instance.DispatchGameEvent (new LivesRefillEvent { isFree = true });

		}

		void OpenChest()
		{
			// When closing is already allowed, a tap on the chest closes the popup instead of
			// replaying the opening.
			if (canClose)
			{
				TryClose();
				return;
			}

			openChestButton.gameObject.SetActive(false);
			SoundManager.Instance.PlaySound("quest_03");
			chestAnimator.SetTrigger("Open");
			// Three seconds after the Open trigger, CanClose swaps the buttons and permits
			// closing.
			CoroutineRunner.ExecuteAfter(CanClose, 3f);
		}

		void CanClose()
		{
			openChestButton.gameObject.SetActive(false);
			claimChestButton.gameObject.SetActive(true);
			canClose = true;
		}

		void TryClose()
		{
			if (canClose)
			{
				// The coin and lives widgets re-read the player when they update and animate the
				// change, so they show the totals after the rewards.
				Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget { getCount = () => BackendAdapter.Instance.GetPlayer().inventory["coins"], animateCount = true});
				Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget { getCount = () => BackendAdapter.Instance.GetPlayer().life, animateCount = true});
				OnCloseClick();
				canClose = false;
			}
		}
	
		protected override void OnShowComplete()
		{
			base.OnShowComplete();
			SoundManager.Instance.PlaySound("quest_02");
		}
	}
}
