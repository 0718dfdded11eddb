/*
 * The emoji-quest chest was opened: the next one opens at the first unlock level after the level
 * now to play (never again after the last).
 */
using System.Linq;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class EmojiQuestPlayerEvent : BaseEvent
{
	public override void Execute(IPlayerEventData data)
	{
		var player = (Player)data.GetObjectData("player");
		var gameSettings = (GameSettings)data.GetObjectData("gameSettings");
		player.emojiQuestAvailableLvl = gameSettings.emojiQuestUnlocks.Where(level => level > player.progress + 1).DefaultIfEmpty(int.MaxValue).First();
	}
}
