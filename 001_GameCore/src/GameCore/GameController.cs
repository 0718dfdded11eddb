/*
 * Drives one level from the scene side. It listens on the Notifications hub for tile taps,
 * input-type changes, engine results and end conditions, and forwards them to the BlastEngine, the
 * board views, the objectives and the tutorial runner. StartGame has to run first, because it
 * assigns the piece factories, builds the boards and starts the engine. After that, taps go
 * through OnInput to the engine, and the engine's results come back through OnEventsDone to every
 * board view. The three end notifications all reach EndGame, which sends an EndGameData on to the
 * state controller, and the boostersUsed list is filled by OnInput and reported there.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MidaVel.Plugin.Backend;
using UnityEngine;
using PVBackendLogic.Events;
using System;
using System.IO;
using GameCore.Objectives;
using GameCore.Tutorial;

namespace GameCore
{
    public class GameController : MonoBehaviour
    {
        public Sprite HeaderImage;
        [SerializeField] protected PieceFactory pieceFactory;
        [SerializeField] protected VerificationPieceFactory verificationpieceFactory;
        [SerializeField] protected BlastEngine blastEngine;
        [SerializeField] public ObjectivesController objectives;
        /// <summary>
        /// Board views that all receive the same engine events. Index 0 is the one read for tile
        /// state by the booster check and the end-game sequence. StartGame trims this array to the
        /// serialized entries at 0 and 2, so the array needs at least three entries.
        /// </summary>
        [SerializeField] protected BoardView[] boards;
        [SerializeField] protected GameInputType gameInput;
        [SerializeField] protected MetaGameState gameState;
        [SerializeField] protected TutorialRunner tutorial;

        /// <summary>
        /// Each Register here has a matching Unregister in OnDestroy with the same method group.
        /// EndGame answers three different notifications.
        /// </summary>
        private void Awake()
        {
            Notifications.Instance.Register("EngineEventsDone", OnEventsDone);
            Notifications.Instance.Register("OnInteractionWithTile", OnInput);
            Notifications.Instance.Register("Veriboard updated", VerificationBoardUpdated);
            Notifications.Instance.Register("Game input type Changed", InputTypeChanged);

            Notifications.Instance.Register("Out Of Turns", EndGame);
            Notifications.Instance.Register("Objectives Completed", EndGame);
            Notifications.Instance.Register("Request game quit", EndGame);
        }
        void OnDestroy()
        {
            Notifications.Instance.Unregister("EngineEventsDone", OnEventsDone);
            Notifications.Instance.Unregister("OnInteractionWithTile", OnInput);
            Notifications.Instance.Unregister("Veriboard updated", VerificationBoardUpdated);
            Notifications.Instance.Unregister("Game input type Changed", InputTypeChanged);

            Notifications.Instance.Unregister("Out Of Turns", EndGame);
            Notifications.Instance.Unregister("Objectives Completed", EndGame);
            Notifications.Instance.Unregister("Request game quit", EndGame);

        }

        /// <summary>
        /// The payload is cast straight to BlastEngine.EventInType, so any other payload type
        /// throws. While a tutorial runs, the runner decides whether the change is allowed. A
        /// refusal leaves the input type unchanged and dispatches BoosterCancelled instead.
        /// </summary>
        void InputTypeChanged(object payload)
        {
            if (tutorial.isRunning)
            {
                if (tutorial.TryChangeInputType((BlastEngine.EventInType)payload))
                {
                    gameInput.Set((BlastEngine.EventInType)payload);
                }
                else
                {
                    Notifications.Instance.Dispatch("BoosterCancelled");
                }
            }
            else
            {
                gameInput.Set((BlastEngine.EventInType)payload);
            }
        }

        /// <summary>
        /// Only an int[] payload holding two coordinates is handled; any other payload is ignored.
        /// The order is: tutorial filter, then for a booster a placement check, an inventory charge
        /// and a record in boostersUsed, then the engine call. Finally the input resets to tap, so
        /// a selected booster applies to one tile only.
        /// </summary>
        public void OnInput(object payload)
        {
            if (payload is int[] coords)
            {
                var isTutorial = false;
                if (tutorial.isRunning)
                {
                    // Records whether a tutorial step is active; below, this decides whether the
                    // booster is charged from the inventory.
                    isTutorial = tutorial.CurrentStep != null;
                    if (!tutorial.TryUpdateBoardInput(coords[0], coords[1]))
                    {
                        return; //The removed tile was not the desired one in the tutorial, so ignore
                    }
                }

                // Tap, spawn and inspector are plain inputs; every other input type counts as a
                // booster.
                var input = (uint)gameInput.Get();
                if (input != (uint)BlastEngine.EventInType.tap && input != (uint)BlastEngine.EventInType.spawn && input != (uint)BlastEngine.EventInType.inspector)
                {//Input is not TAP
                    if (!CanUseBoosterHere(coords, (BlastEngine.EventInType)input))
                    {
                        return;
                    }
                    if (!isTutorial)
                    {
                        // An empty inventory with -1 at the booster's item ID works as a delta, so
                        // the event removes one booster. Tutorial steps skip this and use the
                        // booster without cost.
                        var inventoryUpdate = Inventory.GetEmptyInventory();
                        inventoryUpdate.contents[BoosterButton.BoosterTypeToItemIDs((BlastEngine.EventInType)input)] = -1;
                        Notifications.Instance.DispatchGameEvent(new InventoryChangeEvent { inventoryChange = inventoryUpdate });
                    }
                    // Recorded in tutorials as well; EndGame copies this list into
                    // EndGameData.boostersUsed.
                    boostersUsed.Add(input);
                }
                blastEngine.OnInput(coords, input);
                gameInput.Set(BlastEngine.EventInType.tap);
            }
        }

        /// <summary>
        /// Looks at board 0's tile at the tapped coordinates. An empty slot (null or Type 0)
        /// refuses every booster, and the shuriken also needs a non-basic piece. Example: a
        /// shuriken on a basic piece returns false, while any other booster on that piece returns
        /// true.
        /// </summary>
        bool CanUseBoosterHere(int[] coords, BlastEngine.EventInType booster)
        {
            var idx = EngineUtility.Coordinate2DTo1D(boards[0].Board.level.width, coords[0], coords[1]);

            var isEmptyTile = boards[0].Board.tiles[idx] == null || boards[0].Board.tiles[idx].Type == 0;
            if (isEmptyTile)
            {
                return false;
            }

            var isRocket = !PieceHelper.IsBasic(boards[0].Board.tiles[idx].Type);
            var isShuriken = booster == BlastEngine.EventInType.shuriken;

            if (!isRocket && isShuriken)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The order matters. The piece factory and the level are initialized before the boards are
        /// created from the level, and the objectives get the level before the engine starts. The
        /// notifications go out last, once the boards exist. boostersUsed is cleared so each level
        /// reports only its own boosters.
        /// </summary>
        public void StartGame(Level level, ScoreData scoreData, TutorialData tutorialData = null)
        {
            pieceFactory.Initialize();
            level.Init(scoreData);

            boostersUsed.Clear();
            boards = new BoardView[] { boards[0], boards[2] };
            for (int i = 0; i < boards.Length; i++)
            {
                var view = boards[i];
                // Verification boards draw with the verification factory and all other views with
                // the normal one. The factory is assigned before Create builds the board.
                if (view is VerificationBoard)
                {
                    view.PieceFactory = verificationpieceFactory;
                }
                else
                {
                    view.PieceFactory = pieceFactory;
                }
                view.Create(new BoardData(level, view.transform, view));
                // Lays the views out 15 units apart on X, so the two boards sit at 0 and 15.
                boards[i].transform.position = new Vector3(i * 15, 0, 0);
            }

            objectives.OnNewGame(level, scoreData);

            blastEngine.StartEngineWithLevel(level);

            Notifications.Instance.Dispatch("Set input state", true);
            Notifications.Instance.Dispatch("BoardsCreated");
            // Without tutorial data the runner is marked as not running, so OnInput and
            // InputTypeChanged skip all tutorial checks.
            if (tutorial != null)
            {
                if (tutorialData)
                {
                    tutorial.Init(tutorialData);
                }
                else
                {
                    tutorial.isRunning = false;
                }

            }
            Notifications.Instance.Dispatch("New Objectives Added", level.objectives);
            Notifications.Instance.Dispatch("new starszz", level.starData);
            Notifications.Instance.Dispatch("turns updated", level.maxTurns);

        }

        public void ExecuteEndGame()
        {
            StartCoroutine(ExecuteEndGameCo());
        }

        /// <summary>
        /// Turns leftover moves into rockets and fires them. It picks up to movesLeft random
        /// board-0 tiles whose Type is 1 to 6 and whose index is above 9, and turns each into a
        /// rocket. It then taps the first power piece it finds, frame after frame, until none is
        /// left, and dispatches Show Rocket, which the state controller waits on. Example: 3 moves
        /// left with 10 qualifying tiles gives 3 rockets; 0 moves left gives none, and only the
        /// firing loop runs.
        /// </summary>
        IEnumerator ExecuteEndGameCo()
        {
            var movesLeft = objectives.GetTurnsLeft();

            var tiles = boards[0].Board.tiles;
            var rocketIndexes = tiles
                .Select((t, i) => new { piece = t, index = i })
                .Where(entry => entry.piece != null)
                .Select(entry => new IndexedTile<int, int>(entry.piece.Type, entry.index))
                .Where(indexedTile => indexedTile.tile >= 1 && indexedTile.tile <= 6)
                .Where(indexedTile => indexedTile.index > 9)
                .OrderBy(_ => UnityEngine.Random.value)
                .Take(movesLeft)
                .Select(indexedTile => indexedTile.index)
                .ToArray();

            for (var i = 0; i < rocketIndexes.Length; i++)
            {
                // Each rocket is horizontal or vertical with equal chance.
                var rocketTile = UnityEngine.Random.Range(0f, 1f) >= 0.5f ? TileType.horizontalrocket : TileType.verticalrocket;

                SoundManager.Instance.PlaySound("EndGameRocketPlacement");

                // The engine tile is changed first, and then each view's piece at the same index
                // is retyped directly, without an engine event.
                blastEngine.SetTile((uint)rocketIndexes[i], 0, (uint)rocketTile);

                for (var j = 0; j < boards.Length; j++)
                {
                    var board = boards[j];
                    var piece = board.Board.tiles[rocketIndexes[i]];
                    if (piece != null)
                    {
                        piece.Type = (int)rocketTile;
                    }
                }

                // A short pause per rocket spreads the placement sounds over several frames.
                yield return new WaitForSeconds(0.01f);
            }
            yield return new WaitForSeconds(0.1f);
            //fire rockets
            var hasRockets = true;
            // Starts at -2, a value FindIndex never returns, so the first power piece found is
            // always tapped. After that, an index is tapped only when it differs from the last one
            // tapped, so a piece that stays at the same index across frames is tapped once.
            var lastClick = -2;
            do
            {
                int rocket = -1;
                try
                {
                    // If this throws, rocket stays at -1, and the loop ends as if no power piece
                    // were left.
                    rocket = boards[0].Board.tiles.FindIndex(p => p != null && PieceHelper.IsPowerPiece(p.Type));
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }

                hasRockets = rocket != -1;

                if (lastClick != rocket)
                {
                    lastClick = rocket;
                    if (hasRockets)
                    {
                        blastEngine.OnInput(rocket);
                    }
                    else
                    {
                        hasRockets = false;
                    }
                }

                // Waits one frame per check, so the engine and the views can update between taps.
                yield return null;
            } while (hasRockets);

            yield return new WaitForSeconds(1f);
            Notifications.Instance.Dispatch("Show Rocket");
        }

        /// <summary>
        /// Handles Out Of Turns, Objectives Completed and Request game quit. An EndGameData payload
        /// is passed through; for any other payload one is built from the objectives, the player's
        /// progress as the level ID, and the recorded boosters. The result is sent as Request Game
        /// End when no objectives or no turns are left, and as Game quit otherwise. Example: 2
        /// objectives left with 5 turns left gives Game quit, and 0 objectives left gives Request
        /// Game End.
        /// </summary>
        public void EndGame(object payload)
        {
            Debug.Log("End Game");
            EndGameData data;
            if (payload is EndGameData _data)
            {
                data = _data;
            }
            else
            {
                // totalObjectivesLeft sums the per-objective counts and clamps the sum at 0; for
                // example, {3, 0} gives 3.
                data = new EndGameData
                {
                    stars = objectives.GetStars(),
                    timeSpent = objectives.TimeSpent(),
                    turnsLeft = objectives.GetTurnsLeft(),
                    turnsUsed = objectives.GetTurnsUsed(),
                    objectivesLeft = objectives.GetObjectivesLeft(),
                    specialPiecesCreated = objectives.GetSpecialPiecesCreated(),
                    levelID = BackendAdapter.Instance.GetPlayer().progress,
                    totalObjectivesLeft = Mathf.Max(0, objectives.GetObjectivesLeft().Sum()),
                    boostersUsed = boostersUsed.ToArray()
                };
            }

            var gameSettingsData = BackendAdapter.Instance.GetGameSettings();
            var en = new VPTimeOrMoves
            {
                movesUsed = data.turnsUsed,
                playTime = data.timeSpent,
                voucherRateMoves = gameSettingsData.vouchersPerMove,
                voucherRateMinutes = gameSettingsData.vouchersPerMinute
            };
            if (data.totalObjectivesLeft == 0 || data.turnsLeft == 0)
            {
                Notifications.Instance.Dispatch("Request Game End", data);
            }
            else
            {
                //Quit Game
                Notifications.Instance.Dispatch("Game quit", data);
            }
        }

        /// <summary>
        /// Places pre-game boosters into the level grid before StartGame builds the boards.
        /// boosterInfo[i] set to true means three tiles of kind i: 0 is a bomb, 1 is a rocket of
        /// random direction, and 2 is a match blaster in a random selected color. Candidates are
        /// basic tiles and cells marked 666, each taken at random and used once, so every chosen
        /// kind needs at least three candidates left. Example: {true, false, true} fills 6 distinct
        /// cells and removes one BoosterBomb and one BoosterAcorn in a single InventoryChangeEvent.
        /// </summary>
        public void ApplyBoosters(bool[] boosterInfo, Level level)
        {
            List<int[]> possiblePositions = new List<int[]>();

            for (var row = 0; row < level.grid.Count; row++)
            {
                for (var col = 0; col < level.grid[row].Count; col++)
                {
                    if (PieceHelper.IsBasic(level.grid[row][col].tile) || level.grid[row][col].cell == 666)
                    {
                        possiblePositions.Add(new int[] { row, col });
                    }
                }
            }

            //generate list of boosters with how many to put on the board
            List<KeyValuePair<int, int>> chosenBoosters = new List<KeyValuePair<int, int>>();

            for (var i = 0; i < boosterInfo.Length; i++)
            {
                var numToBeAdded = boosterInfo[i] ? 3 : 0;

                if (numToBeAdded > 0)
                {
                    chosenBoosters.Add(new KeyValuePair<int, int>(i, numToBeAdded));
                }
            }
            var inventory = new Inventory();

            for (var k = 0; k < chosenBoosters.Count; k++)
            {
                var added = 0;
                while (added < chosenBoosters[k].Value)
                {
                    var idx = UnityEngine.Random.Range(0, possiblePositions.Count);
                    var position = possiblePositions[idx];

                    if (chosenBoosters[k].Key == 0)
                    {
                        //bomb
                        level.grid[position[0]][position[1]].tile = (int)TileType.bomb;
                    }
                    else if (chosenBoosters[k].Key == 1)
                    {
                        //arrow
                        var tileType = UnityEngine.Random.Range((int)TileType.horizontalrocket, (int)TileType.verticalrocket + 1); //max value is exclusive
                        level.grid[position[0]][position[1]].tile = tileType;
                    }
                    else if (chosenBoosters[k].Key == 2)
                    {
                        //acorn
                        var colorIdxRand = UnityEngine.Random.Range(0, level.selectedColors.Count);
                        var colorRand = (int)level.selectedColors[colorIdxRand];
                        // The tile type is the matchblaster value offset by the color value; for
                        // example, color 2 gives matchblaster + 2.
                        level.grid[position[0]][position[1]].tile = colorRand + (int)TileType.matchblaster;
                    }

                    // A 666 cell that received a booster becomes a plain Tile cell.
                    if (level.grid[position[0]][position[1]].cell == 666)
                    {
                        level.grid[position[0]][position[1]].cell = CellType.Tile;
                    }

                    // Removing the used position keeps every booster on its own cell.
                    possiblePositions.RemoveAt(idx);
                    added++;
                }

                // One inventory unit is deducted per chosen kind, even though three tiles were
                // placed.
                switch (chosenBoosters[k].Key)
                {
                    case 0:
                        inventory.UpdateInventoryItem("BoosterBomb", -1);
                        break;
                    case 1:
                        inventory.UpdateInventoryItem("BoosterArrow", -1);
                        break;
                    case 2:
                        inventory.UpdateInventoryItem("BoosterAcorn", -1);
                        break;
                    default:
                        continue;
                }
            }
            //give player negative items to block power up
            Notifications.Instance.DispatchGameEvent(new InventoryChangeEvent { inventoryChange = inventory });
        }

        /// <summary>
        /// Adds turns to the objectives' turn count; GameStateController.Continue calls this with
        /// the turns it granted.
        /// </summary>
        public void ContinueGame(int turns)
        {
            objectives.IncrementTurns(turns);
        }

        /// <summary>
        /// Sends non-empty engine event lists to every board view, and each view saves its previous
        /// board first. A failure in one view is logged and does not stop the others. An empty list
        /// dispatches EmptyEngineEvent with the tapped index, and a null list or a payload that
        /// isn't EventData is ignored.
        /// </summary>
        void OnEventsDone(object payload)
        {
            if (payload is BlastEngine.EventData eventList)
            {
                if (eventList.events == null)
                {
                    return;
                }

                if (eventList.events.Count > 0)
                {
                    for (var i = 0; i < boards.Length; i++)
                    {
                        try
                        {
                            boards[i].SaveLastBoard();
                            boards[i].OnNewEvents(eventList);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("Board Events failed \n" + e.StackTrace);
                        }
                    }
                }
                else
                {
                    Notifications.Instance.Dispatch("EmptyEngineEvent", eventList.idxTapped);
                }
            }
        }

        /// <summary>
        /// Disposes only the engine; QuitGame calls this before leaving the scene.
        /// </summary>
        public void Dispose()
        {
            blastEngine.Dispose();
        }

        /// <summary>
        /// A completed verification-board update is what the objectives count as a move. The
        /// previous input type is passed, since OnInput resets the current type to tap right after
        /// each input.
        /// </summary>
        void VerificationBoardUpdated(object payload)
        {
            if (payload is VerificationBoard.CompleteEventData verificationData)
            {
                objectives.OnMove(verificationData.eventData, verificationData.board, gameInput.GetPrevious());
            }
        }

        /// <summary>
        /// Input type values of the boosters applied this level, in order of use and with
        /// duplicates kept. StartGame clears the list, and EndGame copies it into EndGameData.
        /// </summary>
        List<uint> boostersUsed = new List<uint>();

    }
}
