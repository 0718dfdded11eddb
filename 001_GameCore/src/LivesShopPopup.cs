/*
 * Lives shop that shows current lives, a refill price and a countdown to the next life. Show
 * caches the player and game settings, falling back to fresh instances when no backend adapter
 * exists, and binds close and refill. TimerTick is registered only while the popup is enabled. It
 * rebuilds the countdown from the tick's timestamp payload and does nothing until Show has cached
 * a player. Refill dispatches a paid refill event only when coins cover the cost, then refreshes
 * the lives and coin widgets.
 */
using System;
using MidaVel.PopupMediator;
using MidaVel;
using MidaVel.Plugin.Backend;
using MementoSpaceADV;
using MementoSpaceADV.Common;
using Logic;
using Logic.Events;
using PVBackendLogic;
using TMPro;

public class LivesShopPopup : Popup {
	public PopupButton closeButton;
	public PopupButton refillButton;
	public TextMeshProUGUI totalLivesText;
	public TextMeshProUGUI timerText;
	public TextMeshProUGUI costText;
	private UnityEngine.Canvas canvas;

	private Player player;
	private GameSettings gameSettings;
	private TimeSpan remainingTimeSpan;
	private float elapsedTime;

	private void OnEnable()
	{
		Notifications.Instance.Register("TimerTick", TimerTick);
		timerText.text = "";
	}

	private void OnDisable()
	{
		Notifications.Instance.Unregister("TimerTick", TimerTick);
	}

	private void TimerTick(object payload)
	{
		if (this.player == null)
		{
			return;
		}
		// At max lives there is no countdown, so the timer text is cleared.
		if (this.player.lives == this.gameSettings.maxLives)
		{
			this.timerText.text = "";
			this.totalLivesText.text = this.player.life.ToString();
			return;
		}
		// The payload must be a boxed long; any other type throws on this cast.
		long timestamp = (long)payload;

		// Seconds left equal lifeInterval minus the time since lifeTimer, plus one. For example,
		// an interval of 1800 with 100 s elapsed gives 1701 s, shown as 28:21. Whole hours are
		// dropped, because only Minutes and Seconds are formatted.
		TimeSpan remainingTimeSpan = TimeSpan.FromSeconds(this.gameSettings.lifeInterval - (timestamp - this.player.lifeTimer) + 1);
		string remainingTimeString = string.Format("{0:00}:{1:00}", remainingTimeSpan.Minutes, remainingTimeSpan.Seconds);
		this.timerText.text = remainingTimeString;
		this.totalLivesText.text = this.player.life.ToString();
	}
	public override void Show (object viewObject)
	{
		base.Show (viewObject);
		this.canvas = GetComponent<UnityEngine.Canvas>();
		this.player = BackendAdapter.Instance != null ? BackendAdapter.Instance.GetPlayer() : new Player();
		this.gameSettings = BackendAdapter.Instance != null ? BackendAdapter.Instance.GetGameSettings() : new GameSettings();
		this.costText.text = this.gameSettings.refillLivesCost.ToString();
		this.totalLivesText.text = this.player.life.ToString();
		this.availableActions[this.closeButton.uiAction] = o => this.OnCloseClick();
		this.refillButton.interactable = true;
		this.availableActions[this.refillButton.uiAction] = o => {
			this.RefillLives();
			// The popup closes after a refill click whether or not the purchase went through.
			this.OnCloseClick();
		};
	}

	public void RefillLives() {
		if (this.player.inventory["coins"] >= this.gameSettings.refillLivesCost) {
			Notifications.Instance.DispatchGameEvent( new Logic.Events.LivesRefillEvent() {
					isFree = false
				});

			Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget { getCount = () => BackendAdapter.Instance.GetPlayer().life, animateCount = false });
			Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget { getCount = () => BackendAdapter.Instance.GetPlayer().inventory["coins"], animateCount = true });
		}
	}
}
