/*
 * The game's settings, loaded by the backend from the "gameSettings" resource. Times are seconds.
 */
public class GameSettings
{
	public int amountOfPieceTypes;
	public int chapterSize;
	/// <summary>
	/// Per in-game booster button (BoosterButton.index): the progress from which it is unlocked.
	/// </summary>
	public int[] boosterUnlocks;
	public int chestUnlockAt;
	public int dailySpinLevelActive;
	public int timeBetweenSpins;
	/// <summary>
	/// Ascending levels at which an emoji-quest chest opens.
	/// </summary>
	public int[] emojiQuestUnlocks;
	public int maxLives;
	public int lifeInterval;
	public int refillLivesCost;
	public float vouchersPerMove;
	public float vouchersPerMinute;
	public string androidStoreURL;
	public string iOSStoreURL;
}
