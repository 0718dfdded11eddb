/*
 * The player's profile as the backend stores and saves it. Members are fields: LitJson maps the
 * saved JSON to them by name, and flow conditions read them with reflection. Times are Unix
 * seconds.
 */
using System.Collections.Generic;
using PVBackendLogic;
using PVBackendLogic.Events;

public class Player : CommonPlayer
{
	/// <summary>
	/// Reward items. The names each list uses for one item share its value; ItemIds (in
	/// GetChestRewards) gives each value's inventory id.
	/// </summary>
	public enum playerItems
	{
		coins,
		arrowBooster,
		bombBooster,
		acornBooster,
		drillPowerUp,
		tornadoPowerUp,
		shurikenPowerUp,
		timeTurnerPowerUp,
		wreckerPowerUp,
		katanaPowerUp,
		Coin = coins,
		COINS = coins,
		BOOSTER_1 = arrowBooster,
		BOOSTER_2 = bombBooster,
		BOOSTER_3 = acornBooster,
		POWERUP_1 = drillPowerUp,
		POWERUP_2 = tornadoPowerUp,
		POWERUP_3 = shurikenPowerUp,
		POWERUP_4 = timeTurnerPowerUp,
		POWERUP_5 = wreckerPowerUp,
		POWERUP_6 = katanaPowerUp
	}

	/// <summary>
	/// Levels completed; the next level to play is progress + 1.
	/// </summary>
	public int progress;
	public int life;
	/// <summary>
	/// Start of the interval after which the next life comes back.
	/// </summary>
	public long lifeTimer;
	public long livesUnlimTill;
	public int vp;
	/// <summary>
	/// Stars of the last won level not yet shown flying to the star quest.
	/// </summary>
	public int newStars;
	public int starsCollected;
	public bool starQuestChestUnlocked;
	public long dailySpinTimestamp;
	public bool extraSpinAdAvailable;
	/// <summary>
	/// The level (progress + 1) from which the emoji-quest chest may be opened.
	/// </summary>
	public int emojiQuestAvailableLvl;
	/// <summary>
	/// Levels (by progress) whose tutorial has been completed.
	/// </summary>
	public List<int> tutorialIdxPlayed = new List<int>();
	public bool sound = true;
	public bool music = true;

	public int lives
	{
		get { return life; }
	}

	public bool HasInfiniteLives
	{
		get { return livesUnlimTill > BaseEvent.GetTime; }
	}
}
