// The backend started as the Preload scene starts it, game events sent through Notifications, the
// lives timer, and the player cache.
using System;
using System.IO;
using GameCore;
using Logic.Events;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.LitJson;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;
using UnityEngine;
using Xunit;

public class BackendTests
{
	/// <summary>
	/// Path of the player cache for the current Boot. Send and the timer test read it back to see
	/// what the backend has saved.
	/// </summary>
	private string cacheFile;

	/// <summary>
	/// Starts the backend on a new data folder, with cachedPlayer (JSON) as the cached player if given.
	/// </summary>
	private Player Boot(string cachedPlayer = null)
	{
		// Each boot starts from a reset host. Bundled data is read from the Resources folder next
		// to the test assembly, and the persistent folder is a fresh temporary one, so no cache
		// from an earlier test is found.
		StandIn.Host.Reset();
		StandIn.Host.DataFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		StandIn.Host.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
		cacheFile = Path.Combine(Application.persistentDataPath, "PVPlugin.cache.player-1");
		// The cache is written before the adapter exists, so it is already on disk when the
		// backend loads its player.
		if (cachedPlayer != null)
		{
			File.WriteAllText(cacheFile, cachedPlayer);
		}
		new GameObject("Backend").AddComponent<BackendAdapter>();
		// The adapter is given one frame before its player is read.
		StandIn.Host.Frame();
		return BackendAdapter.Instance.GetPlayer();
	}

	/// <summary>
	/// Sends the event and returns the player as saved to the cache.
	/// </summary>
	private Player Send(IGameEvent evt)
	{
		Notifications.Instance.DispatchGameEvent(evt);
		// Parsing the cache file instead of using the live Player checks what was written to disk
		// by the time the dispatch returns.
		return JsonMapper.ToObject<Player>(File.ReadAllText(cacheFile));
	}

	/// <summary>
	/// A delta inventory: count of item is added and coins are added too, a negative coins value
	/// acting as a price.
	/// </summary>
	private static Inventory Change(string item, int count, int coins)
	{
		var change = Inventory.GetEmptyInventory();
		change.UpdateInventoryItem(item, count);
		change.UpdateInventoryItem("coins", coins);
		return change;
	}

	[Fact]
	public void BundledDataLoadsAndACachedPlayerWins()
	{
		Player player = Boot();
		Assert.Equal(0, player.progress);
		Assert.Equal(5, player.life);
		Assert.Equal(4, BackendAdapter.Instance.GetGameSettings().amountOfPieceTypes);
		Assert.True(BackendAdapter.Instance.GetObjectData<ScoreData>("scoreData").CompleteGoal > 0);
		// A boot with no cache still leaves one on disk.
		Assert.True(File.Exists(cacheFile));

		// A cached player takes the place of the bundled one: progress 7, 2 lives and 9 coins come
		// from the JSON written by Boot.
		player = Boot("{\"progress\":7,\"life\":2,\"inventory\":{\"contents\":{\"coins\":9}}}");
		Assert.Equal(7, player.progress);
		Assert.Equal(2, player.life);
		Assert.Equal(9, player.inventory["coins"]);
	}

	[Fact]
	public void InventoryChangeIsAddedAndRefusedBeyondWhatIsOwned()
	{
		Player player = Boot();
		Player saved = Send(new InventoryChangeEvent { inventoryChange = Change("BoosterBomb", 3, -300) });
		Assert.Equal(3, saved.inventory["BoosterBomb"]);
		// 500 coins at the start less the 300 price leave 200. The live Player returned by Boot
		// shows the same change as the file.
		Assert.Equal(200, saved.inventory["coins"]);
		Assert.Equal(200, player.inventory["coins"]);

		// The same change again needs 300 coins with only 200 owned, so it is refused whole: the
		// bomb count stays at 3 too.
		saved = Send(new InventoryChangeEvent { inventoryChange = Change("BoosterBomb", 3, -300) });
		Assert.Equal(3, saved.inventory["BoosterBomb"]);
		Assert.Equal(200, saved.inventory["coins"]);
	}

	[Fact]
	public void ALevelTakesALifeAndAWinGivesItBackWithTheRewards()
	{
		Boot();
		Player saved = Send(new StartLevelEvent { levelID = 0 });
		Assert.Equal(4, saved.life);
		// lifeTimer is stamped with the current BaseEvent.GetTime when the life is taken, within 5
		// units.
		Assert.True(BaseEvent.GetTime - saved.lifeTimer < 5);

		saved = Send(new EndLevelEvent { level = 0, endGameData = new EndGameData { stars = 3, specialPiecesCreated = 5 } });
		Assert.Equal(1, saved.progress);
		// The win adds 70 to the 500 coins and gives the spent life back, returning it to 5.
		Assert.Equal(570, saved.inventory["coins"]);
		Assert.Equal(3, saved.starsCollected);
		Assert.Equal(5, saved.life);
	}

	[Fact]
	public void LivesRefillCostsCoinsUnlessFree()
	{
		Boot();
		// Life is forced to 1 so the paid refill has something to fill; it takes 300 of the 500
		// coins.
		Send(new DebugSetPlayerDataEvent { key = "life", value = 1 });
		Player saved = Send(new LivesRefillEvent { isFree = false });
		Assert.Equal(5, saved.life);
		Assert.Equal(200, saved.inventory["coins"]);

		Send(new DebugSetPlayerDataEvent { key = "life", value = 1 });
		// With 200 coins left the paid refill is refused and life stays at 1. The free one then
		// refills without touching coins.
		saved = Send(new LivesRefillEvent { isFree = false });
		Assert.Equal(1, saved.life);
		saved = Send(new LivesRefillEvent { isFree = true });
		Assert.Equal(5, saved.life);
		Assert.Equal(200, saved.inventory["coins"]);
	}

	[Fact]
	public void QuestChestsOpenGiveTheirRewardsAndLockAgain()
	{
		Boot();
		// 23 stars unlock the chest; after it is opened 3 remain, so 20 were used.
		Send(new UpdateStarsGameEvent { changeBy = 23 });
		Assert.True(Send(new UnlockChestGameEvent()).starQuestChestUnlocked);
		// Coin 50 and BOOSTER_2 2 arrive as 50 more coins and 2 BoosterBomb.
		Player saved = Send(new GetChestRewards { rewards = new[] { Player.playerItems.Coin, Player.playerItems.BOOSTER_2 }, rewardsCount = new[] { 50, 2 } });
		Assert.Equal(550, saved.inventory["coins"]);
		Assert.Equal(2, saved.inventory["BoosterBomb"]);
		Assert.False(saved.starQuestChestUnlocked);
		Assert.Equal(3, saved.starsCollected);

		Send(new DebugSetPlayerDataEvent { key = "progress", value = 5 });
		Assert.Equal(10, Send(new EmojiQuestPlayerEvent()).emojiQuestAvailableLvl);
	}

	[Fact]
	public void TheTimerGivesBackDueLivesUpToTheMaximum()
	{
		Player player = Boot();
		// The live Player is edited directly: one life, with a timer two 1800-unit intervals plus
		// 10 in the past, so two lives are due.
		player.life = 1;
		player.lifeTimer = BaseEvent.GetTime - 2 * 1800 - 10;
		// The host runs long enough for the lives timer to act and save. 1 + 2 gives 3 lives, and
		// the timer moves forward so less than one interval remains.
		StandIn.Host.Run(1.5f);
		Player saved = JsonMapper.ToObject<Player>(File.ReadAllText(cacheFile));
		Assert.Equal(3, saved.life);
		Assert.True(BaseEvent.GetTime - saved.lifeTimer < 1800);

		// Ten more intervals would give far more than the 3 missing lives; the count stops at 5.
		player.lifeTimer -= 10 * 1800;
		StandIn.Host.Run(1.5f);
		Assert.Equal(5, player.life);
	}
}
