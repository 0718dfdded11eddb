// Job 8: obstacles take their hits in the rules engine (through GameCore.BlastEngine, as BlastEngineTests), and each
// objective kind counts on the verification board as GameController hands it each move.
using System.Linq;
using GameCore;
using GameCore.Objectives;
using MidaVel.Plugin.Backend;
using UnityEngine;
using Xunit;
using static GameCore.BlastEngine;

namespace Game.Tests
{
    public class ObstacleTests : EngineTest
    {
        // The morphs of cell idx in a move, as "prev>tile".
        private static string[] Hits(EventData data, int idx)
        {
            // Keeps only raw morph events at idx, as prev>tile; an empty array means the cell took
            // no hit in that move.
            return data.rawEvents.Where(e => e.type == (uint)EventOutType.morph && e.idx == idx).Select(e => $"{e.prev_tile_type}>{e.tile_type}").ToArray();
        }

        [Theory]
        [InlineData("1 1 21", "21>0")]
        [InlineData("2 2 21", "")]
        [InlineData("2 2 27", "27>0")]
        [InlineData("1 1 70", "70>71")]
        [InlineData("1 1 71", "")]
        [InlineData("1 1 73", "73>72")]
        [InlineData("1 1 55", "55>49")]
        [InlineData("1 1 57", "57>0")]
        [InlineData("1 1 16 / 2 3 2", "")]
        public void AnObstacleNextToABlastTakesOneHitOfItsColour(string level, string hit)
        {
            // The tap at (0, 1) blasts beside cell 5, and its morphs there must match. An empty
            // string means no morph, e.g. 70 turns into 71, but 71 takes no hit.
            Start(level, 3);
            Assert.Equal(hit, string.Join(",", Hits(Play(0, 1), 5)));
        }

        [Fact]
        public void ABoxTakesThreeHits()
        {
            Start("1 1 48", 1);
            // Three taps at (0, 1) each hit the box at cell 5 once: 48 to 47 to 46 to 0;
            // SelectMany joins the three results in order.
            Assert.Equal(new[] { "48>47", "47>46", "46>0" }, Enumerable.Range(0, 3).SelectMany(_ => Hits(Play(0, 1), 5)));
        }

        [Fact]
        public void ABubbleGoesWithTheTileOnIt()
        {
            Start("1o 1 2o", 3);
            var blast = Play(0, 1).rawEvents.First(e => e.idx == 3);
            // The tile blasted at idx 3 carries its overlay away, 1 to 0, and a second tap at (1,
            // 1) produces no event at cell 5.
            Assert.Equal((1u, 0u), (blast.prev_cell_overlay, blast.cell_overlay));
            Assert.DoesNotContain(Play(1, 1).rawEvents, e => e.idx == 5);
        }

        [Fact]
        public void PoopLeavesOnceItHasFallenToTheBottom()
        {
            Start("16 2 / 1 3 / 1 2", 4);
            var data = Play(0, 2);
            // Tile 16 falls to the bottom in this move; the move's last event is then a Spawn at
            // idx 6 that replaces 16 with 4.
            Assert.Contains("2 2>6 16>16", Moves(data, 99));
            var left = data.events.Last();
            Assert.Equal(TranslatedEventType.Spawn, left.typeOf);
            Assert.Equal((6u, 16u, 4u), (left.eventsOut[0].idx, left.eventsOut[0].prev_tile_type, left.eventsOut[0].tile_type));
        }

        [Fact]
        public void SlimeSpreadsAfterAMoveThatMissesIt()
        {
            Start("1 1 3 / 2 3 56", 4);
            var spread = Play(0, 1).events.Last();
            Assert.Equal(TranslatedEventType.Spawn, spread.typeOf);
            // A move that misses the slime ends with a Spawn turning one tile 3 into 56.
            Assert.Equal("3>56", string.Join(",", spread.eventsOut.Select(e => $"{e.prev_tile_type}>{e.tile_type}")));
        }

        // Plays the taps ("x y, x y") on a level with one goal; the goal's count left after each, and whether it was met.
        [Theory]
        [InlineData(ObjectiveType.RemoveElements, 2, 4, "2 2 3 / 1 3 2 / 1 3 2", "0 1, 2 2", new[] { 2, 0 })]
        [InlineData(ObjectiveType.RemoveAllFromBoard, (int)TileType.ghost_color_0, 0, "1 1 21 / 2 2 22", "0 1, 0 2", new[] { 1, 0 })]
        [InlineData(ObjectiveType.RemoveBubbles, 0, 0, "1o 1 2o / 3 3 2", "0 1, 2 1", new[] { 1, 0 })]
        [InlineData(ObjectiveType.PopPopcorn, (int)TileType.popcorn, 0, "1 1 70 / 2 2 70", "0 1, 0 2", new[] { 1, 0 })]
        [InlineData(ObjectiveType.MoveToBottom, (int)TileType.poop, 0, "16 16 / 1 3 / 1 3", "0 2, 1 2", new[] { 1, 0 })]
        public void EachObjectiveKindCountsToCompletion(ObjectiveType type, int element, int size, string rows, string taps, int[] left)
        {
            var level = Start(rows, 4);
            level.maxTurns = 20;
            // One objective replaces the level's goals, and Init runs after it, before either
            // board is built from the level.
            level.objectives = new[] { new Objective { type = type, Element = element, size = size } };
            level.Init(new ScoreData());
            var verification = new GameObject("VerificationBoard").AddComponent<VerificationBoard>();
            verification.PieceFactory = verification.gameObject.AddComponent<VerificationPieceFactory>();
            verification.Create(new BoardData(level, verification.transform, verification));
            var objectives = new GameObject("Objectives").AddComponent<ObjectivesController>();
            objectives.OnNewGame(level, new ScoreData());
            bool met = false;
            Notifications.RegisterOneShot("Objectives Completed", _ => met = true);
            // Select is lazy, so the taps are played only when ToArray runs in the assertion,
            // after the one-shot listener is in place. Each tap feeds the verification board
            // before OnMove, so the goal counts against the updated board.
            var counts = taps.Split(',').Select(tap =>
            {
                var data = Play(int.Parse(tap.Trim().Split(' ')[0]), int.Parse(tap.Trim().Split(' ')[1]));
                verification.OnNewEvents(data);
                objectives.OnMove(data, verification.Board, EventInType.tap);
                return objectives.GetObjectivesLeft()[0];
            });
            // E.g. RemoveElements of colour 2 with size 4: the first tap leaves 2 and the second
            // 0, which raises Objectives Completed.
            Assert.Equal(left, counts.ToArray());
            Assert.True(met);
        }
    }
}
