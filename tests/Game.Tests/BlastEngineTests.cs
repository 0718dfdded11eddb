// The rules engine (001_GameCore/native/blast_engine.c) as GameController drives it: GameCore.BlastEngine runs
// each input through the native exports and sends the raw and the translated events with "EngineEventsDone".
using System.Linq;
using GameCore;
using MidaVel.Plugin.Backend;
using UnityEngine;
using Xunit;
using static GameCore.BlastEngine;

namespace Game.Tests
{
    // Runs the engine on small levels, as GameController does.
    public abstract class EngineTest : GameTest
    {
        /// <summary>
        /// Engine of the current test, created by Start and fed by Play.
        /// </summary>
        private BlastEngine engine;

        // A level of the given rows under the spawner row (tile values, 0 = empty); new tiles come from colours.
        protected void Start(int width, uint[] colours, params int[] tiles)
        {
            // Example: width 3 with tiles 2, 3, 4, 5, 6, 2, 1, 1, 1 becomes "2 3 4/5 6 2/1 1 1".
            Start(string.Join("/", tiles.Chunk(width).Select(row => string.Join(" ", row))), colours);
        }

        // The same from rows split by '/' of tiles split by spaces, a tile on a bubble marked "o" ("1o").
        protected Level Start(string rows, params uint[] colours)
        {
            new GameObject("Backend").AddComponent<BackendAdapter>();
            StandIn.Host.Frame();
            // Rows are split on spaces, and the first row's cell count sets the width that every
            // row is read with.
            var cells = rows.Split('/').Select(row => row.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)).ToArray();
            // Height is one more than the rows given. Grid row 0 is the spawner row and is left as
            // Level creates it; the given rows fill from row 1.
            var level = new Level(cells[0].Length, cells.Length + 1) { selectedColors = colours.ToList() };
            for (int i = 0; i < cells.Length * level.width; i++)
            {
                // i runs over the given cells row by row: i / width is the row, i % width the
                // column, and the + 1 below skips the spawner row. "2o" gives tile 2 with overlay
                // 1, while "2" gives tile 2 with overlay 0.
                var cell = cells[i / level.width][i % level.width];
                level.grid[i / level.width + 1][i % level.width].tile = int.Parse(cell.TrimEnd('o'));
                level.grid[i / level.width + 1][i % level.width].cellOverlay = cell.EndsWith("o") ? 1 : 0;
            }
            engine = new GameObject("Engine").AddComponent<BlastEngine>();
            engine.StartEngineWithLevel(level);
            return level;
        }

        protected EventData Play(int x, int y, EventInType input = EventInType.tap)
        {
            EventData result = null;
            // The one-shot handler is registered before the input, so a result sent during OnInput
            // is still caught. Frames then run until it arrives, with no frame limit.
            Notifications.RegisterOneShot("EngineEventsDone", payload => result = (EventData)payload);
            engine.OnInput(new[] { x, y }, (uint)input);
            while (result == null)
            {
                StandIn.Host.Frame();
            }
            return result;
        }

        protected static string[] Moves(EventData data, int count)
        {
            // Formats each raw event as "type idx>idx_swap_with prev_tile_type>tile_type". Cells
            // count row by row from the spawner row, so at width 3, cell 10 is column 1 of row 3.
            return data.rawEvents.Take(count).Select(e => $"{e.type} {e.idx}>{e.idx_swap_with} {e.prev_tile_type}>{e.tile_type}").ToArray();
        }
    }

    public class BlastEngineTests : EngineTest
    {

        [Fact]
        public void TapOnAGroupOfThreeBlastsItThenTilesFallAndSpawn()
        {
            Start(3, new uint[] { 3 }, 2, 3, 4, 5, 6, 2, 1, 1, 1);
            // Rows 1-3 hold 2 3 4, 5 6 2 and 1 1 1 (cells 3-11), and the tap is cell 10. The 1s at
            // 10, 9 and 11 turn to 0. Then, column by column, the two tiles above drop one row,
            // and a 3, the only colour given, appears in the spawner cell and drops into row 1.
            var data = Play(1, 3);
            Assert.Equal(new[] { "1 10>10 1>0", "1 9>9 1>0", "1 11>11 1>0",
                "2 6>9 5>5", "2 3>6 2>2", "1 0>3 0>3", "2 0>3 3>3",
                "2 7>10 6>6", "2 4>7 3>3", "1 1>4 0>3", "2 1>4 3>3",
                "2 8>11 2>2", "2 5>8 4>4", "1 2>5 0>3", "2 2>5 3>3" }, Moves(data, 99));
            // One Destroy for the group and one FallFromTop for each of the three columns.
            Assert.Equal(new[] { TranslatedEventType.Destroy, TranslatedEventType.FallFromTop, TranslatedEventType.FallFromTop, TranslatedEventType.FallFromTop },
                data.events.Select(c => c.typeOf));
            Assert.Equal(TriggerType.match, data.events[0].triggerType);
        }

        [Fact]
        public void ALoneTileAnEmptyCellOrTheSpawnerRowGiveNoEvents()
        {
            // Cells 3-5 hold 0 2 3 and cells 6-8 hold 2 3 1. Cell 4 has no neighbouring 2, cell 3
            // is empty, and (1, 0) lies in the spawner row; each gives a result with null events.
            Start(3, new uint[] { 1 }, 0, 2, 3, 2, 3, 1);
            Assert.Null(Play(1, 1).events);
            Assert.Null(Play(0, 1).events);
            Assert.Null(Play(1, 0).events);
        }

        [Fact]
        public void AGroupOfFiveLeavesARocketThatClearsItsRowWhenTapped()
        {
            Start(5, new uint[] { 6 }, 2, 3, 4, 5, 2, 3, 4, 1, 2, 3, 1, 1, 1, 1, 4);
            // Width 5, rows 2 3 4 5 2, 3 4 1 2 3 and 1 1 1 1 4. Cell 12 joins the 1s at 15-18 into
            // a group of five, and the first raw event turns cell 12 from 1 into 7.
            var made = Play(2, 2);
            Assert.Equal("1 12>12 1>7", Moves(made, 1)[0]);
            Assert.Contains(made.rawEvents, e => e.type == (uint)EventOutType.piece_created && e.tile_type == (uint)TileType.rocket_horizontal);

            // The second tap is cell 17 (3 × 5 + 2), where the rocket is by then. It clears row 3
            // from its own cell out: 15 and 16, then 18 and 19, each event naming 17 as its cause.
            var fired = Play(2, 3).events[0];
            Assert.Equal(TriggerType.rocket_horizontal, fired.triggerType);
            Assert.Equal(new uint[] { 17, 15, 16, 18, 19 }, fired.eventsOut.Select(e => e.idx));
            Assert.All(fired.eventsOut, e => Assert.Equal(17u, e.changed_by_idx));
        }

        [Fact]
        public void TwoTouchingRocketsMakeACrossrocket()
        {
            Start(4, new uint[] { 1, 2, 3, 4, 5, 6 }, 1, 2, 3, 4, 2, 7, 8, 1, 3, 4, 1, 2);
            // Width 4: cells 9 and 10 hold 7 and 8 side by side. Tapping 9 gives
            // crossrocket-hinted events for both, then cells 8 and 11 of row 2 and 5 and 13 of
            // column 1. Spawner cell 1 is not in the list.
            var combo = Play(1, 2).events[0];
            Assert.Equal(TriggerType.crossrocket, combo.triggerType);
            Assert.Equal(new uint[] { 9, 10 }, combo.eventsOut.Where(e => e.animation_hint == (uint)TriggerType.crossrocket).Select(e => e.idx));
            Assert.Equal(new uint[] { 8, 11, 5, 13 }, combo.eventsOut.Skip(2).Select(e => e.idx));
        }

        [Fact]
        public void ABoardLeftWithoutMovesIsShuffled()
        {
            Start(2, new uint[] { 2 }, 1, 1, 2, 2, 3, 1);
            // The wrecking ball is used at cell 6, (0, 3). The last translated event must be the
            // shuffle, with every raw event in it marked with the Shuffle hint.
            var shuffle = Play(0, 3, EventInType.wrecking_ball).events.Last();
            Assert.Equal(TranslatedEventType.Shuffle, shuffle.typeOf);
            Assert.All(shuffle.eventsOut, e => Assert.Equal(TriggerType.Shuffle, (TriggerType)e.animation_hint));
        }

        [Theory]
        [InlineData(EventInType.katana, TriggerType.booster_katana, new uint[] { 7, 6, 8 })]
        [InlineData(EventInType.drill, TriggerType.booster_drill, new uint[] { 7, 4, 10 })]
        [InlineData(EventInType.wrecking_ball, TriggerType.booster_wrecking_ball, new uint[] { 7 })]
        [InlineData(EventInType.shuriken, TriggerType.booster_shuriken, new uint[] { 5, 7, 9 })]
        public void BoostersClearTheirCells(EventInType booster, TriggerType hint, uint[] cells)
        {
            // Rows 1 2 3, 2 3 1 and 3 1 2 fill cells 3-11, and each booster hits cell 7, (1, 2).
            // Katana gives row 2 (7, 6, 8) and drill column 1 without spawner cell 1 (7, 4, 10).
            // Wrecking ball gives only 7, and shuriken gives 5, 7, 9, which lie on one diagonal
            // and all hold the tapped value 3.
            Start(3, new uint[] { 4 }, 1, 2, 3, 2, 3, 1, 3, 1, 2);
            var hits = Play(1, 2, booster).events[0];
            Assert.Equal(hint, hits.triggerType);
            Assert.Equal(cells, hits.eventsOut.Select(e => e.idx));
            Assert.All(hits.eventsOut, e => Assert.Equal(0u, e.tile_type));
        }

        [Fact]
        public void TheShuffleBoosterSwapsDisjointPairs()
        {
            Start(3, new uint[] { 4 }, 1, 2, 3, 2, 3, 1, 3, 1, 2);
            var data = Play(1, 2, EventInType.shuffle);
            Assert.NotEmpty(data.rawEvents);
            Assert.All(data.events, c => Assert.Equal(TranslatedEventType.Booster, c.typeOf));
            Assert.All(data.rawEvents, e => Assert.Equal(TriggerType.TriggerSwap, (TriggerType)e.animation_hint));
            // Every cell named as idx or idx_swap_with is collected; having no duplicates means no
            // cell takes part in two swaps.
            var cells = data.rawEvents.SelectMany(e => new[] { e.idx, e.idx_swap_with }).ToList();
            Assert.Equal(cells.Count, cells.Distinct().Count());
        }

        [Fact]
        public void UndoRestoresTheBoardWithoutEvents()
        {
            Start(3, new uint[] { 1, 2, 3, 4, 5, 6 }, 2, 3, 4, 5, 6, 2, 1, 1, 1);
            // Only the first three raw events are compared, the 1s at 10, 9 and 11 going to 0, so
            // tiles spawned later from six colours do not enter the comparison.
            var blast = Moves(Play(1, 3), 3);
            Assert.Equal(3, blast.Length);
            // Undo gives a result with null events. Replaying the same tap must then give the same
            // three events as before.
            Assert.Null(Play(1, 3, EventInType.undo).events);
            Assert.Equal(blast, Moves(Play(1, 3), 3));
        }
    }
}
