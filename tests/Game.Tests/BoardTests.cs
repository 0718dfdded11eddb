/*
 * Plays real levels through the booted scenes. SavePlayer writes a player cache edited from the
 * bundled player.json, and StartLevel boots and runs frames until a GameBoard has its board and
 * the LoadScreen scene is gone. Tap sends a screen tap through Scenes.Tap and runs frames until
 * "VisualEventsDone". After every tap the live GameBoard's tiles must equal the
 * VerificationBoard's, which is why Paint edits the engine and every BoardView together. Tests
 * check tiles, the on-screen turn and booster counters, and the backend's inventory.
 */
using System.IO;
using System.Linq;
using GameCore;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // Jobs 4-7, playing a level: taps on the screen reach the board through InputManager, as the start program's "tap" does.
    public class BoardTests : GameTest
    {
        /// <summary>
        /// Board columns; every cell index here, y * Width + x, assumes this width.
        /// </summary>
        const int Width = 9;

        public BoardTests()
        {
            // xUnit builds a new instance for each test, so the scenes are registered before every
            // one.
            Scenes.Register();
        }

        // Saves a player with that progress, two of that item and level 1's tutorial played.
        internal static void SavePlayer(int progress, string inventory = "")
        {
            // Plain text replacement on the bundled JSON, so it only takes effect while the file
            // spells the keys exactly as "progress": 0, "<item>": 0 and "tutorialIdxPlayed": [].
            var player = File.ReadAllText(Path.Combine(Host.DataFolder, "JSON/1/player.json")).Replace("\"progress\": 0", "\"progress\": " + progress);
            File.WriteAllText(Path.Combine(Host.PersistentDataPath, "PVPlugin.cache.player-1"),
                player.Replace("\"" + inventory + "\": 0", "\"" + inventory + "\": 2").Replace("\"tutorialIdxPlayed\": []", "\"tutorialIdxPlayed\": [0]"));
        }

        // Boots into a level: a new player is put in level 1 (with its tutorial unless that is played); with progress, the level is
        // started as the menu starts it.
        internal static void StartLevel(int progress = 0, string inventory = "", bool tutorial = false)
        {
            if (!tutorial)
            {
                SavePlayer(progress, inventory);
            }
            Scenes.Boot();
            if (progress > 0)
            {
                // The Game scene is loaded with a callback that dispatches SetLevel with three
                // false values.
                LoadManager.Instance.LoadScene("Game", () => Notifications.Instance.Dispatch("SetLevel", new bool[3]));
            }
            // At most 1200 frames; the loop ends without failing if no board appears, and only
            // later asserts would show it.
            for (int i = 0; i < 1200 && (Live?.Board == null || SceneManager.GetSceneByName("LoadScreen").isLoaded); i++)
            {
                Host.Frame();
            }
        }

        /// <summary>
        /// The GameBoard in the scene, or null before one exists.
        /// </summary>
        private static BoardView Live => Object.FindObjectOfType<GameBoard>();

        /// <summary>
        /// Empty cells, null tiles, count as 0.
        /// </summary>
        private static int[] Tiles(BoardView board) => board.Board.tiles.Select(t => t == null ? 0 : t.Type).ToArray();

        private static string Text(string name) => Object.FindObjectsOfType<TextMeshProUGUI>().First(t => t.name == name).text;

        // Taps the cell and plays until the board's animations are over (false when none began within ten seconds).
        internal static bool Tap(int x, int y)
        {
            bool done = false;
            // Registered before the tap, so a "VisualEventsDone" raised during it is still caught.
            Notifications.RegisterOneShot("VisualEventsDone", _ => done = true);
            Assert.Null(Scenes.Tap(x, y));
            for (int i = 0; i < 600 && !done; i++)
            {
                Host.Frame();
            }
            // The verification board must hold the same tiles as the live board after every tap,
            // whether or not anything moved.
            Assert.Equal(Tiles(Object.FindObjectOfType<VerificationBoard>()), Tiles(Live));
            return done;
        }

        // Changes a tile in the engine and on both boards, as the end of a level puts its rockets.
        internal static void Paint(int x, int y, int tile)
        {
            // Cell index y * 9 + x, so (2, 9) is 83.
            Object.FindObjectOfType<BlastEngine>().SetTile((uint)(y * Width + x), 0, (uint)tile);
            foreach (var board in Object.FindObjectsOfType<BoardView>())
            {
                board.Board.tiles[y * Width + x].Type = tile;
            }
        }

        internal static int FindCell(bool inGroup)
        {
            var tiles = Tiles(Live);
            // Returns the last cell from Width on whose having an equal orthogonal neighbour
            // matches inGroup. A neighbour counts only if it shares the row or column and lies at
            // Width or beyond. For example, for i = 18, j = 17 (the previous row's last cell)
            // shares neither, so it is ignored. Last throws if no cell qualifies.
            return Enumerable.Range(Width, tiles.Length - Width).Last(i => inGroup == new[] { i - 1, i + 1, i - Width, i + Width }
                .Any(j => j >= Width && j < tiles.Length && (j % Width == i % Width || j / Width == i / Width) && tiles[j] == tiles[i]));
        }

        [Fact]
        public void TapOnAGroupBlastsItAndUsesATurn()
        {
            StartLevel();
            var before = Tiles(Live);
            int cell = FindCell(true);
            Assert.True(Tap(cell % Width, cell / Width));
            Assert.NotEqual(before, Tiles(Live));
            // One blast uses one of the level's 20 turns.
            Assert.Equal("19", Text("Turns"));
        }

        [Fact]
        public void ALoneTileDoesNothing()
        {
            StartLevel();
            var before = Tiles(Live);
            int cell = FindCell(false);
            // No animation starts for a lone tile, so Tap gives false after its 600 frames.
            Assert.False(Tap(cell % Width, cell / Width));
            Assert.Equal(before, Tiles(Live));
            Assert.Equal("20", Text("Turns"));
        }

        [Fact]
        public void AGroupOfFiveMakesARocketThatFiresWhenTapped()
        {
            StartLevel();
            for (int x = 0; x < Width; x++)
            {
                // Row 9 gets 1 at x 0-4, then 3, 2, 3, 2, and row 8 alternates 2 and 3, so (2, 9)
                // lies in a group of five 1s.
                Paint(x, 9, x < 5 ? 1 : 2 + x % 2);
                Paint(x, 8, 2 + x % 2);
            }
            Assert.True(Tap(2, 9));
            // The five 1s leave a horizontal rocket at the tapped cell, 9 * 9 + 2 = 83.
            Assert.Equal((int)TileType.rocket_horizontal, Tiles(Live)[9 * Width + 2]);
            Assert.True(Tap(2, 9));
            Assert.DoesNotContain(Tiles(Live), t => PieceHelper.IsPowerPiece(t));
            // Two taps use two turns, 20 down to 18.
            Assert.Equal("18", Text("Turns"));
        }

        [Fact]
        public void ABoosterUsedOnTheBoardIsTakenFromTheInventory()
        {
            StartLevel(3, "PowerupWreckingBall");
            // Pressing WreckingBall arms the booster; the tap then uses one of the two saved,
            // leaving 1 in the backend and on screen.
            Assert.Null(Host.Press("WreckingBall"));
            Assert.True(Tap(4, 5));
            Assert.Equal(1, BackendAdapter.Instance.GetPlayer().inventory["PowerupWreckingBall"]);
            Assert.Equal("1", Text("WreckingBallCount"));
            Assert.Equal("25", Text("Turns"));
        }

        [Fact]
        public void UndoingABoosterMoveGivesBackNoTurn()
        {
            // Undo unlocked from level 4, as the wrecking ball is.
            File.WriteAllText(Path.Combine(Host.PersistentDataPath, "PVPlugin.cache.gameSettings-1"),
                File.ReadAllText(Path.Combine(Host.DataFolder, "JSON/1/gameSettings.json")).Replace("11, 13]", "11, 3]"));
            StartLevel(3, "PowerupWreckingBall");
            var undo = Inventory.GetEmptyInventory();
            undo.UpdateInventoryItem("PowerupTimeTurner", 1);
            // One PowerupTimeTurner is added through an InventoryChangeEvent before the booster is
            // used.
            Notifications.Instance.DispatchGameEvent(new InventoryChangeEvent { inventoryChange = undo });
            Assert.Null(Host.Press("WreckingBall"));
            Assert.True(Tap(4, 5));
            Assert.Null(Host.Press("Undo"));
            Assert.True(Tap(4, 5));
            // After the booster, the undo and the same tap again, the counter still reads 25, as
            // in the booster test above.
            Assert.Equal("25", Text("Turns"));
        }

        [Fact]
        public void WhenNoMoveIsLeftTheBoardShuffles()
        {
            StartLevel();
            // Every cell of rows 1-9 becomes ghost_color_0. Then a pair of 1s goes at (0, 8) and
            // (0, 9), and 1, 2, 1 at x 2-4 of row 5.
            for (int i = Width; i < Width * 10; i++)
            {
                Paint(i % Width, i / Width, (int)TileType.ghost_color_0);
            }
            Paint(0, 8, 1);
            Paint(0, 9, 1);
            Paint(2, 5, 1);
            Paint(3, 5, 2);
            Paint(4, 5, 1);
            // The test expects that blasting the pair leaves no move, so the board shuffles. Cells
            // 47-49 sit in columns 2-4, untouched by the blast in column 0, and must hold the same
            // 1, 1, 2 in another order.
            Assert.True(Tap(0, 9));
            var row = Tiles(Live).Skip(5 * Width + 2).Take(3).ToArray();
            Assert.NotEqual(new[] { 1, 2, 1 }, row);
            Assert.Equal(new[] { 1, 1, 2 }, row.OrderBy(t => t));
        }
    }
}
