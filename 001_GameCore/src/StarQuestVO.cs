/*
 * What the star-quest popup shows: the chest to open (unlocked), or the stars still needed.
 */
public struct StarQuestVO
{
	public bool openBox;
}
