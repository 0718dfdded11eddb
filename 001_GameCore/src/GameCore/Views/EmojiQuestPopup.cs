/*
 * Shows an emoji quest popup in one of two modes, chosen by the view object's openChest flag. In
 * chest mode it picks two distinct reward slots plus a random coin amount and applies them all to
 * the inventory during Show. It then plays a fall, open and claim sequence, and closing stays
 * blocked until a timed callback re-enables it. In the other mode it shows the quest panel and
 * rewrites the level label to the next unlock level above the player's next level. Coin and lives
 * widgets are refreshed only when a close actually goes through.
 */
using PVBackendLogic;
using PVBackendLogic.Events;
using MidaVel.PopupMediator;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Logic.Events;
using MidaVel.Plugin.Backend;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GameCore.Views
{
public class EmojiQuestPopup : Popup<EmojiQuestVO>
{
	#region Scene Objects
	[Header("Scene Objects")]
	public GameObject emojiQuestPanel;
	public Animator animatedChestPanel;
	public PopupButton closeButton;
	public PopupButton continueButton;
	public PopupButton chestButton;
	public PopupButton closeAllButton;
	public TextMeshProUGUI levelNumberText;

	public List<Image> gifts;
	public List<TextMeshProUGUI> giftsNumber;

	public PopupButton openChestButton;
	public PopupButton claimChestButton;
	public ParticleSystem confetti;

	public Sprite coinIcon;
	public Sprite fullLivesIcon;
	#endregion

	#region Input Values
	[Header("Input Values")]
	public List<EmojiQuestReward> emojiQuestRewards;
	/// <summary>
	/// Bounds for the coin gift drawn in chest mode; the float draw is truncated to an int.
	/// </summary>
	public Vector2 coinRewardRange;
	#endregion
	/// <summary>
	/// Regular rewards picked for this chest. Their order decides which of gift slots 0 and 1 each
	/// one fills.
	/// </summary>
	private List<EmojiQuestReward> finalRewards;
	/// <summary>
	/// Set false from chest start until CanClose runs. OpenChest and TryClose both check it, so the
	/// chest, open and close-all buttons cannot close the popup during the animation.
	/// </summary>
	bool canClose = true;


	public override void Show(EmojiQuestVO viewObject)
	{
		base.Show(viewObject);

		gameObject.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
		gameObject.GetComponent<Canvas>().worldCamera = Camera.main;

		confetti.gameObject.SetActive(false);

		availableActions[closeButton.uiAction] = o => {
			OnCloseClick();
		};

		availableActions[continueButton.uiAction] = o => {
			OnCloseClick();
		};

		availableActions[chestButton.uiAction] = o => {
			OpenChest();
		};

		availableActions[openChestButton.uiAction] = o => {
			OpenChest();
		};

		availableActions[closeAllButton.uiAction] = o => {
			TryClose();
		};

		availableActions[claimChestButton.uiAction] = o => {
			ClaimChest();
		};

		if (viewObject.openChest)
		{
			canClose = false;

			animatedChestPanel.gameObject.SetActive(true);
			animatedChestPanel.SetTrigger("Fall");
			SoundManager.Instance.PlaySound("quest_01");
			SoundManager.Instance.PlaySound("rumbleChest");

			emojiQuestPanel.SetActive(false);
			openChestButton.gameObject.SetActive(true);
			claimChestButton.gameObject.SetActive(false);

			// Each draw is 0..Count inclusive, and an index equal to emojiQuestRewards.Count
			// stands for the full-lives reward instead of a list entry. With three rewards, draws
			// of 1 and 3 give reward 1 plus lives.
			List<int> rewardRandom = new List<int>();

			rewardRandom.Add(UnityEngine.Random.Range(0, emojiQuestRewards.Count+1));
			rewardRandom.Add(UnityEngine.Random.Range(0, emojiQuestRewards.Count+1));

			// When the first draw is the lives index, the redraw uses Range(0, Count). That yields
			// a list index from 0 to Count-1, which differs from the first draw.
			if (rewardRandom[0] == rewardRandom[1])
			{
				rewardRandom[1] = UnityEngine.Random.Range(rewardRandom[0] < emojiQuestRewards.Count ? emojiQuestRewards.Count : 0, rewardRandom[0]);
			}

			finalRewards = new List<EmojiQuestReward>();

			for (int j = 0; j < rewardRandom.Count; j++)
				if (rewardRandom[j] < emojiQuestRewards.Count)
					finalRewards.Add(emojiQuestRewards[rewardRandom[j]]);
				else ApplyLivesReward();

			// The slots line up because a lives pick adds no list entry. Two list rewards fill
			// slots 0 and 1, while a single list reward fills slot 0 and ApplyLivesReward fills
			// slot 1.
			for (int i = 0; i < finalRewards.Count; i++)
			{
				gifts[i].sprite = finalRewards[i].giftIcon;
				giftsNumber[i].text = "x" + finalRewards[i].number.ToString();
				ApplyGift(finalRewards[i].giftsType, finalRewards[i].number);
			}

				// Slot 2 holds the coin gift in every chest, on top of the two picks.
				gifts[2].sprite = coinIcon;
				int randomValue = (int)UnityEngine.Random.Range(coinRewardRange.x, coinRewardRange.y);
				giftsNumber[2].text = "x" + randomValue.ToString();
				// All chest rewards are granted here while the chest is still closed; the open and
				// claim steps below only play animation, sound and confetti.
				ApplyGift(Player.playerItems.coins, randomValue);
		}
		else
		{
			animatedChestPanel.gameObject.SetActive(false);
			emojiQuestPanel.SetActive(true);
			openChestButton.gameObject.SetActive(false);
			claimChestButton.gameObject.SetActive(false);

			Player player = BackendAdapter.Instance.GetPlayer();
			GameSettings gameSettings = BackendAdapter.Instance.GetGameSettings();

			// Walks the unlock levels in list order and takes the first one above progress + 1.
			// With unlocks 5, 10, 20 and progress 6, it picks 10. If none qualify, the label is
			// left as it is.
			int nextLevelUnlock = 0;
			foreach (int value in gameSettings.emojiQuestUnlocks)
			{
				if (value > player.progress + 1)
				{
					nextLevelUnlock = value;
					// Replaces every run of digits in the current label, not only the first.
					string fixedLevel = Regex.Replace(levelNumberText.text, "[0-9]{1,}", nextLevelUnlock.ToString());
					levelNumberText.text = fixedLevel;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Takes gift slot 1 with a fixed "5" label and requests a free lives refill through a game
	/// event, instead of an inventory change.
	/// </summary>
	private void ApplyLivesReward()
	{
		gifts[1].sprite = fullLivesIcon;
		giftsNumber[1].text = "5";

		Notifications.Instance.DispatchGameEvent(new LivesRefillEvent()
		{
			isFree = true,
		});
	}

	protected override void OnShowComplete()
	{
		base.OnShowComplete();
		SoundManager.Instance.PlaySound("quest_02");
	}

	public void ClaimChest()
	{
		SoundManager.Instance.PlaySound("rewardClaim");
		confetti.gameObject.SetActive(true);

		confetti.Play();
		StartCoroutine(ConfettiWait());
	}

	/// <summary>
	/// Delays the close by 0.2 seconds after the confetti starts.
	/// </summary>
	IEnumerator ConfettiWait()
	{
		yield return new WaitForSeconds(0.2f);
		TryClose();
	}

	protected override void OnHideComplete()
	{
		base.OnHideComplete();
		animatedChestPanel.SetTrigger("Close");
	}

	/// <summary>
	/// Serves both the chest button and the open button. Once closing is allowed it acts as a
	/// close; otherwise it starts the open animation and schedules CanClose.
	/// </summary>
	void OpenChest()
    {
		if (canClose)
		{
			TryClose();
			return;
		}

		openChestButton.gameObject.SetActive(false);
		SoundManager.Instance.PlaySound("quest_03");
		animatedChestPanel.SetTrigger("Open");
		CoroutineRunner.ExecuteAfter(CanClose, 4);
		
	}

	/// <summary>
	/// Swaps the open button for the claim button and lifts the close block, at the delay of 4
	/// scheduled in OpenChest.
	/// </summary>
	void CanClose()
	{
		openChestButton.gameObject.SetActive(false);
		claimChestButton.gameObject.SetActive(true);
		canClose = true;
	}


	/// <summary>
	/// Does nothing while canClose is false. When it closes, the coin and lives widgets animate to
	/// the backend totals read at that point.
	/// </summary>
	void TryClose()
	{
		if (canClose)
		{
			OnCloseClick();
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
	}

	[System.Serializable]
	public class EmojiQuestReward
	{
		public Player.playerItems giftsType;
		public int number;
		public Sprite giftIcon;
	}

	/// <summary>
	/// Maps the reward type to its inventory key and sends the amount as a one-item
	/// InventoryChangeEvent. A type not listed here still sends an empty change.
	/// </summary>
	void ApplyGift(Player.playerItems ItemType, int rewardNumber)
	{
		Inventory inventoryChange = new Inventory();
		switch (ItemType)
		{
			case Player.playerItems.arrowBooster:
				inventoryChange.UpdateInventoryItem("BoosterArrow", rewardNumber, false, true);
				break;
			case Player.playerItems.bombBooster:
				inventoryChange.UpdateInventoryItem("BoosterBomb", rewardNumber, false, true);
				break;
			case Player.playerItems.acornBooster:
				inventoryChange.UpdateInventoryItem("BoosterAcorn", rewardNumber, false, true);
				break;
			case Player.playerItems.drillPowerUp:
				inventoryChange.UpdateInventoryItem("PowerupDrill", rewardNumber, false, true);
				break;
			case Player.playerItems.tornadoPowerUp:
				inventoryChange.UpdateInventoryItem("PowerupTornado", rewardNumber, false, true);
				break;
			case Player.playerItems.shurikenPowerUp:
				inventoryChange.UpdateInventoryItem("PowerupShuriken", rewardNumber, false, true);
				break;
			case Player.playerItems.timeTurnerPowerUp:
				inventoryChange.UpdateInventoryItem("PowerupTimeTurner", rewardNumber, false, true);
				break;
			case Player.playerItems.wreckerPowerUp:
				inventoryChange.UpdateInventoryItem("PowerupWreckingBall", rewardNumber, false, true);
				break;
			case Player.playerItems.katanaPowerUp:
				inventoryChange.UpdateInventoryItem("PowerupKatana", rewardNumber, false, true);
				break;
			case Player.playerItems.coins:
				inventoryChange.UpdateInventoryItem("coins", rewardNumber, false, true);
				break;

		}

		Notifications.Instance.DispatchGameEvent(new InventoryChangeEvent()
		{
			inventoryChange = inventoryChange
		});
	}
}
}
