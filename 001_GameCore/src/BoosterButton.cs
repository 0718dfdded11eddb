/*
 * Drives one booster button. Once the application has loaded, it compares the player's progress
 * with this button's entry in the game settings' booster unlocks. A locked button shows its locked
 * background and gets no click listener. An unlocked button shows the player's count for its
 * booster item and a buy overlay when that count is zero, and its clicks either open the buy popup
 * or switch the game's input to this booster. Engine notifications turn clicking off while the
 * board is changing. Tutorial steps can hide the count and allow the booster to be used without
 * owning one.
 */
using UnityEngine;
using GameCore;
using static GameCore.BlastEngine;
using GameCore.Tutorial;
using UnityEngine.UI;
using MidaVel.Plugin.Backend;
using static BackendAdapter;
using TMPro;
using PVBackendLogic;

[RequireComponent(typeof(Button))]
public class BoosterButton : MonoBehaviour {

	/// <summary>
	/// Position of this booster in gameSettings.boosterUnlocks; the unlock threshold is read from
	/// that array at this index.
	/// </summary>
	public int index;

	[SerializeField]
	EventInType BoosterType;
	[SerializeField]
	GameObject ButtonBGActive;
	[SerializeField]
	GameObject ButtonBGNormal;
	[SerializeField]
	GameObject ButtonBGLocked;
	[SerializeField]
	GameObject ButtonBuyOverlay;
	[SerializeField]
	Image boosterImage;
	[SerializeField]
	TextMeshProUGUI nrOfBoosters;

	/// <summary>
	/// Cleared by "Engine Started Running Event". Set again by "VisualEventsDone", or by
	/// "EngineEventsDone" when that run produced no events.
	/// </summary>
	bool canclick = true;

	Button button;

	/// <summary>
	/// Holds the current tutorial step, or null outside one. While it is set, a click can activate
	/// the booster even when the inventory count is zero.
	/// </summary>
	TutorialDataStep step;

	void OnEnable()
	{
		Notifications.Instance.Register("New Tutorial Step Set", OnNewTutorialStep);
		Notifications.Instance.Register("VisualEventsDone",BoardReady);
		Notifications.Instance.Register("Engine Started Running Event", BoardIsChanging);
		Notifications.Instance.Register("EngineEventsDone", CheckIfBoardHasAnimations);

		// Deferred until the application has loaded because it reads backend settings and player
		// data. Example: if progress is 3 and boosterUnlocks[index] is 5, the button stays locked
		// and no listeners are added.
		MainApplication.OnApplicationLoaded(() => {
			GameSettings gameSettings = BackendAdapter.Instance.GetGameSettings();
			int progress = BackendAdapter.Instance.GetPlayer().progress;
			int booster_unlock = gameSettings.boosterUnlocks[index];
			if(progress < booster_unlock)
			{
				ButtonBGLocked.gameObject.SetActive(true);
				nrOfBoosters.gameObject.SetActive(false);
			}
			else
			{
				Notifications.Instance.Register("BoosterUsed", Reset);
				Notifications.Instance.Register("BoosterCancelled", Reset);
				Notifications.Instance.Register("BoosterBought", Reset);
				button = GetComponent<Button>();
				ButtonBGActive.gameObject.SetActive(false);
				ButtonBuyOverlay.SetActive(false);
				// The inventory is keyed by the item ID string that BoosterTypeToItemIDs gives for
				// this booster type.
				if(BackendAdapter.Instance.GetPlayer().inventory[BoosterTypeToItemIDs(BoosterType)] == 0)
				{
					ButtonBuyOverlay.SetActive(true);
				}
				button.onClick.AddListener(()=>{
					OnClick();
				});
			}
		});
	}

	void OnDisable()
	{
		Notifications.Instance.Unregister("New Tutorial Step Set", OnNewTutorialStep);
		Notifications.Instance.Unregister("BoosterUsed", Reset);
		Notifications.Instance.Unregister("BoosterCancelled", Reset);
		Notifications.Instance.Unregister("BoosterBought", Reset);
		Notifications.Instance.Unregister("Engine Started Running Event", BoardIsChanging);
		Notifications.Instance.Unregister("VisualEventsDone",BoardReady);
		Notifications.Instance.Unregister("EngineEventsDone",CheckIfBoardHasAnimations);

		// The button is only fetched on the unlocked path, so it may still be null here.
		if(button == null)
		{
			button = GetComponent<Button>();
		}
		// Removing every listener means re-enabling the component does not leave two OnClick
		// handlers on the button.
		button.onClick.RemoveAllListeners();
	}

	void Awake()
	{
		
		// Sets the initial count once loading is done. Later counts come from Reset.
		MainApplication.OnApplicationLoaded(()=>{
			SetText();
		});
	}

	void OnNewTutorialStep(object payload)
	{

		MainApplication.OnApplicationLoaded(()=>{
			if(payload is TutorialDataStep)
			{
				step = payload as TutorialDataStep;

				// When the tutorial step points at this booster, its count is hidden and the
				// unlock check is skipped.
				if((int)BoosterType == TutorialRunner.boosterLookups[step.pointer.boosterIndex])
				{
					nrOfBoosters.gameObject.SetActive(false);
					return;
				}
				GameSettings gameSettings = BackendAdapter.Instance.GetGameSettings();
				int progress = BackendAdapter.Instance.GetPlayer().progress;
				int booster_unlock = gameSettings.boosterUnlocks[index];
				if(progress < booster_unlock)
				{
					nrOfBoosters.gameObject.SetActive(false);
				}
				else
				{
					nrOfBoosters.gameObject.SetActive(true);
				}
				
			}
			else
			{
				// Any payload that is not a step ends tutorial mode and restores the count
				// according to the unlock state.
				step = null;

				GameSettings gameSettings = BackendAdapter.Instance.GetGameSettings();
				int progress = BackendAdapter.Instance.GetPlayer().progress;
				int booster_unlock = gameSettings.boosterUnlocks[index];
				if(progress < booster_unlock)
				{
					nrOfBoosters.gameObject.SetActive(false);
				}
				else
				{
					nrOfBoosters.gameObject.SetActive(true);
				}
			}
		});
	}

	void SetText()
	{
		nrOfBoosters.text = "" + BackendAdapter.Instance.GetPlayer().inventory[BoosterTypeToItemIDs(BoosterType)];
	}

	void BoardReady(object payload)
	{
		
		canclick = true;
	}

	void BoardIsChanging(object payload)
	{
		canclick = false;
	}

	/// <summary>
	/// An engine run that produced no events leads to no visual events, so clicking is re-enabled
	/// here instead of waiting for "VisualEventsDone".
	/// </summary>
	void CheckIfBoardHasAnimations(object payload)
	{
		if(payload is EventData)
		{
			EventData d = (EventData) payload;
			if(d.events == null || d.events.Count == 0)
			{
				BoardReady(null);
			}
		}

	}

	/// <summary>
	/// Runs after any booster is used, cancelled or bought, from any button. It returns the button
	/// to its normal background and refreshes the count and the buy overlay.
	/// </summary>
	void Reset(object payload)
	{		
		ButtonBGActive.gameObject.SetActive(false);
		ButtonBGNormal.gameObject.SetActive(true);

		int booster = BackendAdapter.Instance.GetPlayer().inventory[BoosterTypeToItemIDs(BoosterType)];
		nrOfBoosters.text = booster.ToString();
		if(booster == 0)
		{
			ButtonBuyOverlay.SetActive(true);
		}
		else
		{
			ButtonBuyOverlay.SetActive(false);
		}
	}

	/// <summary>
	/// Example: with a count of 0 and no tutorial step, the buy popup opens. If this booster is
	/// already active, a click turns it off and sets the input back to tap.
	/// </summary>
	void OnClick()
	{
		if(!canclick)
			return;

		SoundManager.Instance.PlaySound("selectBooster");
		Player player = BackendAdapter.Instance.GetPlayer();
		if(player.inventory[BoosterTypeToItemIDs(BoosterType)] == 0 && step == null)
		{
			PopupUtility.OpenPopup("BuyBoosterPopup", new BuyBoosterVO(){boosterImg = boosterImage.sprite, powerupType = BoosterType});	
			return;
		}
		if(ButtonBGActive.gameObject.activeInHierarchy)
		{
			ButtonBGActive.gameObject.SetActive(false);
			ButtonBGNormal.gameObject.SetActive(true);
			Notifications.Instance.Dispatch("Game input type Changed", EventInType.tap);
		}
		else if(player.inventory[BoosterTypeToItemIDs(BoosterType)] > 0 || step != null)
		{
			// Dispatched before this button turns active, because this button's own Reset also
			// answers "BoosterCancelled" and would switch it back to normal.
			Notifications.Instance.Dispatch("BoosterCancelled");
			ButtonBGActive.gameObject.SetActive(true);
			ButtonBGNormal.gameObject.SetActive(false);
			Notifications.Instance.Dispatch("Game input type Changed", BoosterType);

		}
	}

	/// <summary>
	/// Returns null for any booster type other than the six listed.
	/// </summary>
	public static string BoosterTypeToItemIDs(EventInType boosterType)
	{
		switch (boosterType)
		{
			case EventInType.drill:
				return "PowerupDrill";
			case EventInType.katana:
				return "PowerupKatana";
			case EventInType.shuriken:
				return "PowerupShuriken";
			case EventInType.undo:
				return "PowerupTimeTurner";
			case EventInType.shuffle:
				return "PowerupTornado";
			case EventInType.wrecking_ball:
				return "PowerupWreckingBall";
			default:
				return null;
		}
	}
}
