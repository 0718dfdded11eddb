/*
 * What the emoji-quest popup shows: the chest to open, or the level that unlocks the next one.
 */
public struct EmojiQuestVO
{
	public bool openChest;
}
