using System.Collections.Generic;
using static GameCore.BlastEngine;
using System.Linq;
using UnityEngine;
using System;

namespace GameCore
{

    public static class EventToAnimationInterpreter
    {

        private static Dictionary<int, int> amtSpawnedActually = new Dictionary<int, int>
{
    {0,0}, {1,2}, {2,2}, {3,3}, {4,4}, {5,5}, {6,6}, {7,7}, {8,8}, {9,9}
};

        //translates and converts all of the event data into the reaction engine
        public static Queue<Reaction> TranslateEvents(BlastEngine.EventData eventData, BoardData boardData)
        {

            Queue<Reaction> reactions = new Queue<Reaction>();

            //looks for destroyterms amongst the events
            List<BlastEventCollection> destroys = eventData.events.FindAll(x => x.typeOf == TranslatedEventType.Destroy || x.typeOf == TranslatedEventType.Booster && IsDestroyedByBooster(x));
            List<BlastEventCollection> allDestroys = eventData.events.FindAll(x => x.typeOf == TranslatedEventType.Destroy);

            //looks for falls among the events
            List<BlastEventCollection> falls = eventData.events.FindAll(x => x.typeOf == TranslatedEventType.FallFromTop || x.typeOf == TranslatedEventType.FallInside || x.typeOf == TranslatedEventType.DestroyMidFall);

            //finds spawns among the events
            List<BlastEventCollection> spawns = eventData.events.FindAll(x => x.typeOf == TranslatedEventType.Spawn);

            //searches for booster events among the events
            List<BlastEventCollection> boosters = eventData.events.FindAll(x => x.typeOf == TranslatedEventType.Booster);
            List<BlastEventCollection> shuffles = eventData.events.FindAll(x => x.typeOf == TranslatedEventType.Shuffle);

            //keeps track of indeces of the starts on new "falls"
            List<int> indecesOfMidFall = new List<int>();

            //used for making giant tiles fall from top on their part
            List<FallInfo> fallInfos = new List<FallInfo>();
            FallInfo oldFall = new FallInfo();
            bool isGiantTile = false;

            //keeps track of how many poops are mid fall, because they block more poop from falling as well as condenses falls
            List<MidFall> midFalls = new List<MidFall>();
            bool foundDestroyForFall = false;

            //creates a grouped sorted list of falls
            for (int i = 0; i < falls.Count; i++)
            {

                FallInfo fallInfo = null;

                //a special collection might be fall specific destroy, meaning tiles die while falling
                if (falls[i].typeOf == TranslatedEventType.DestroyMidFall)
                {
                    int amtDropping = falls[i].eventsOut.Where(x => x.type == (int)EventOutType.fall).Count();
                    MidFall mid = new MidFall();

                    mid.indexOfFallEvents = Mathf.Max(1, fallInfos.Count);        //keeps track of where in the sorted fall list the mid fall take into account
                    if (amtDropping > 1)
                    {
                        mid.indexOfFallEvents /= amtDropping / 2;
                    }

                    indecesOfMidFall.Add(mid.indexOfFallEvents);    //used to make sure fallinfos that ended in a destroymidfall don't combine falls

                    if (amtDropping > 1)
                    {
                        indecesOfMidFall.Add(mid.indexOfFallEvents - 2);
                    }

                    for (int x = 0; x < amtDropping; x++)
                    {
                        for (int y = fallInfos.Count - 1; y >= 0; y--)
                        {
                            //actually removing index, not stored in surface
                            if (EngineUtility.IndexIsInSameYCoordinate((int)falls[i].eventsOut[x].idx, fallInfos[y].startIndex, boardData.level.width) && !mid.indeces.Contains(fallInfos[y].startIndex))
                            {
                                mid.indeces.Add(fallInfos[y].startIndex);
                                break;
                            }
                        }
                    }

                    //tile type that created mid fall
                    mid.typeThatWillBeDestroyed = (int)falls[i].eventsOut[0].prev_tile_type;

                    midFalls.Add(mid);

                    foundDestroyForFall = true;
                }
                else
                {

                    //checks to see if this event is already in the list
                    if (!foundDestroyForFall)
                    {
                        fallInfo = fallInfos.FirstOrDefault(x => x.endIndex == falls[i].eventsOut[0].idx);
                    }

                    foundDestroyForFall = false;

                    //if it is not in the list, create a new fallinfo
                    if (fallInfo == null)
                    {

                        oldFall = new FallInfo();
                        oldFall.tilesThatWillFall = FindAllFallingTilesForThisIndex(falls[i].eventsOut[0], boardData, destroys);
                        oldFall.startIndex = (int)falls[i].eventsOut[0].idx;
                        oldFall.endIndex = (int)falls[i].eventsOut[0].idx_swap_with;

                    }
                    else
                    { //if it is in the list, extend the current fallinfo

                        oldFall = fallInfo;
                        oldFall.endIndex = (int)falls[i].eventsOut[0].idx_swap_with;
                    }

                    //recording a giant tile's spawns while it's falling from the top because it only spawns one tile
                    if (falls[i].typeOf == TranslatedEventType.FallFromTop)
                    {
                        oldFall.spawns.Add((int)falls[i].eventsOut.Find(x => EngineUtility.IsInTop((int)x.idx, boardData.level) && x.type == (int)EventOutType.fall).tile_type);
                    }

                    if (!fallInfos.Contains(oldFall))
                    {
                        fallInfos.Add(oldFall);
                        RemoveIncorrectFalls(fallInfos, fallInfos.Count - 1, boardData.level);
                    }

                }
            }

            //creates a grouped list of falls, combining falls that come out the same end spot
            List<int[]> combineIntructions = new List<int[]>();

            //compares tiles at the end of falls with the beginning of other falls, and combines those falls if they match
            for (int i = fallInfos.Count - 1; i >= 0; i--)
            {
                for (int j = fallInfos.Count - 1; j >= 0; j--)
                {

                    //makes sure that they are compared against each other only once, that the current compare is on the same row, and that the compared fall does not fall through a destroy
                    if (i != j && EngineUtility.IndexIsInSameYCoordinate(fallInfos[i].startIndex, fallInfos[j].endIndex, boardData.level.width))
                    {
                        if (!combineIntructions.Exists(x => x[1] == j || x[0] == j || x[1] == i))
                        {
                            if (!EngineUtility.IsThereUnfallingTileBetweenTheseIndeces(boardData.level, boardData.tiles, destroys, fallInfos[i].startIndex, fallInfos[j].endIndex))
                            {
                                if (!indecesOfMidFall.Contains(i) && !indecesOfMidFall.Contains(j))     //prevents combining falls that prevent mid falls
                                {
                                    combineIntructions.Add(new int[] { i, j });
                                }
                            }
                        }
                    }
                }
            }

            //uses that list and combines all of the falls in that list by moving one to the other
            for (int i = 0; i < combineIntructions.Count; i++)
            {

                fallInfos = CombineTwoFallInfos(fallInfos, combineIntructions[i][0], combineIntructions[i][1], boardData.level, midFalls);

                //because the midfalls firect index where a combining fall block is marked, if we remove a fall, it needs to be shifted over
                for (int j = 0; j < midFalls.Count; j++)
                {
                    if (combineIntructions[i][0] < midFalls[j].indexOfFallEvents || combineIntructions[i][1] < midFalls[j].indexOfFallEvents) midFalls[j].indexOfFallEvents--;
                }
            }

            //compiles list of indeces to be removed, and removes and order descending
            combineIntructions = combineIntructions.OrderByDescending(x => x[1]).ToList();
            for (int i = 0; i < combineIntructions.Count; i++)
            {
                fallInfos.RemoveAt(combineIntructions[i][1]);
            }

            //moves spawns around from cut off falls
            if (midFalls.Count > 0)
            {
                fallInfos = TransferSpawnsWithTheSameEndIndeces(fallInfos);
            }

            if (isGiantTile)
            {
                //giant tile check due to fudged math on the order of events.

                Debug.Log("There be giants");
                fallInfos = fallInfos.OrderBy(y => y.tilesThatWillFall.Any() ? y.tilesThatWillFall[0].Position.y : -1).ToList();

                fallInfos = SortGiantTilesFromList(fallInfos, boardData.level);

                fallInfos = CheckForGiantTileFallDiscrepancy(fallInfos, boardData.level);

            }

            //adds event out of removing tiles
            ReactionCollection removeCollection = new ReactionCollection();

            if (eventData.inputType != EventInType.tap && eventData.inputType != EventInType.max && eventData.inputType != EventInType.undo)
            {
                reactions.Enqueue(new WaitForAnimation() { conditions = new List<bool> { false } });

                if (eventData.inputType == EventInType.wrecking_ball)
                {
                    bool willRemove = true;
                    if (destroys[0].eventsOut.Count > 1)
                    {
                        willRemove = false;
                    }
                    BoosterWreckingBall ball = new BoosterWreckingBall()
                    {
                        events = destroys[0],
                        willRemove = willRemove
                    };
                    reactions.Enqueue(ball);
                }
                else if (eventData.inputType == EventInType.drill)
                {
                    BoosterDrill drill = new BoosterDrill()
                    {
                        events = destroys[0]
                    };
                    reactions.Enqueue(drill);
                }
                else if (eventData.inputType == EventInType.katana)
                {
                    BoosterKatana katana = new BoosterKatana()
                    {
                        events = destroys[0]
                    };
                    reactions.Enqueue(katana);
                }
                else if (eventData.inputType == EventInType.shuriken)
                {
                    BoosterShuriken shuriken = new BoosterShuriken()
                    {
                        events = destroys
                    };
                    reactions.Enqueue(shuriken);
                }
                else if (eventData.inputType == EventInType.shuffle)
                {
                    BoosterShuffle shuffle = new BoosterShuffle()
                    {
                        shuffleEvents = boosters
                    };
                    reactions.Enqueue(shuffle);
                }
            }

            List<BlastEngine.EventOut> destroysNotUsedByFalls = new List<BlastEngine.EventOut>();
            List<BlastEngine.EventOut> destroysUnchanged = new List<BlastEngine.EventOut>();

            if (destroys.Count > 0)
            {
                for (int i = 0; i < destroys.Count; i++)
                {
                    for (int j = 0; j < destroys[i].eventsOut.Count; j++)
                    {
                        if (destroys[i].eventsOut[j].tile_type != (int)TileType.none && destroys[i].eventsOut[j].tile_type > (int)TileType.decoy && destroys[i].eventsOut[j].tile_type < (int)TileType.red)
                        {
                            destroysNotUsedByFalls.Add(destroys[i].eventsOut[j]);
                        }
                    }
                }

                RemoveTiles removeTiles = new RemoveTiles()
                {
                    removeLists = destroys,
                    tapIdx = eventData.idxTapped
                };
                removeCollection.Add(removeTiles);
            }

            List<Reaction> fallReactions = new List<Reaction>();

            if (falls.Count > 0)
            {
                List<List<FallInfo>> fallLists = new List<List<FallInfo>>();

                if (midFalls.Count > 0)
                {

                    int curIndex = 0;

                    for (int i = 0; i < midFalls.Count; i++)
                    {
                        if (i == 0)
                        {
                            fallLists.Add(fallInfos.GetRange(0, midFalls[i].indexOfFallEvents));
                        }
                        else
                        {
                            fallLists.Add(fallInfos.GetRange(curIndex, midFalls[i].indexOfFallEvents - curIndex));
                        }
                        fallReactions.Add(new Fall()
                        {
                            fallinfos = fallLists[i]
                        });

                        fallReactions.Add(new RemovePoop()
                        {
                            destroyInfo = midFalls[i]
                        });

                        curIndex = midFalls[i].indexOfFallEvents;

                    }

                    fallReactions.Add(new Fall()
                    {
                        fallinfos = fallInfos.GetRange(curIndex, fallInfos.Count - curIndex)
                    });

                }
                else
                {
                    Fall now = new Fall()
                    {
                        fallinfos = fallInfos
                    };
                    fallReactions.Add(now);
                }

            }

            if (destroys.Count > 0) reactions.Enqueue(removeCollection);

            //falls
            for (int i = 0; i < fallReactions.Count; i++)
            {
                reactions.Enqueue(fallReactions[i]);
            }

            if (spawns.Count > 0)
            {
                SpawnAfterFall spawn = new SpawnAfterFall()
                {
                    specialSpawns = spawns.SelectMany(x => x.eventsOut).ToList()
                };
                reactions.Enqueue(spawn);
            }

            if (shuffles.Count > 0)
            {
                ShuffleNoMoreMoves shuffleCheck = new ShuffleNoMoreMoves()
                {
                    shuffleEvents = shuffles
                };
                reactions.Enqueue(shuffleCheck);
            }

            return reactions;

        }


        //finding all tileypoo that is connected above the start index using gravity, and storing it as they go up
        private static List<CollectedTile> FindAllFallingTilesForThisIndex(BlastEngine.EventOut ev, BoardData boardData, List<BlastEventCollection> destroys)
        {

            //this bool causes the loop to keep going until all falling tiles are collected
            bool ceilingIsReached = false;

            int upIndex = (int)ev.idx;

            if (EngineUtility.IsInTop((int)ev.idx, boardData.level))
            {
                return new List<CollectedTile>();
            }

            List<CollectedTile> tiles = new List<CollectedTile>();

            while (!ceilingIsReached)
            {

                //adding ever found tile above the start index, including transparent, but it has to be in the way of normal falling
                if (boardData.tiles[upIndex] != null)
                {

                    CollectedTile newTile = new CollectedTile();
                    newTile.tile = (Piece)boardData.tiles[upIndex];
                    newTile.tileCover = (Piece)boardData.tileCovers[upIndex];

                    tiles.Add(newTile);
                    upIndex -= boardData.level.width;
                }

                //this a while loop in case there are multiple slots with no tiles due to a multi-type destruction
                try
                {
                    bool checkNextTileTransparency = (boardData.cells[upIndex].Type == CellType.Empty || boardData.cells[upIndex].Type == CellType.None);

                    bool checkNextTileDestruction = (EngineUtility.DestroyActuallyIsDestroyed(destroys, upIndex));

                    while (checkNextTileTransparency || checkNextTileDestruction && boardData.tiles[upIndex].Pos.y != 0)
                    {
                        upIndex -= boardData.level.width;
                        if (upIndex < 0) break;  //emergency break for falling past the first index.

                        checkNextTileTransparency = (boardData.cells[upIndex].Type == CellType.Empty || boardData.cells[upIndex].Type == CellType.None);
                        checkNextTileDestruction = (EngineUtility.DestroyActuallyIsDestroyed(destroys, upIndex));
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Trying To Find Tiles To Fall Broke! At " + EngineUtility.StringedCombinedCoordinate(boardData.level.width, upIndex) + "\n" + e);
                }

                //breaks when the ceiling is reached, or the tile above is not fallable
                if (upIndex < 0 || boardData.tiles[upIndex] == null) break;
                if (boardData.tiles[upIndex].Pos.y == 0 || !PieceHelper.IsFallingTile((TileType)boardData.tiles[upIndex].Type)) ceilingIsReached = true;
            }

            return tiles;
        }

        private static List<FallInfo> SortGiantTilesFromList(List<FallInfo> fallinfos, Level level)
        {

            List<CollectedTile> giantTiles = new List<CollectedTile>();
            List<Vector3> xOffsets = new List<Vector3>();

            for (int i = 0; i < fallinfos.Count; i++)
            {
                if (fallinfos[i].tilesThatWillFall.Exists(x => PieceHelper.IsGiant(x.tile.Type)))
                {
                    giantTiles.AddRange(fallinfos[i].tilesThatWillFall.FindAll(x => PieceHelper.IsGiant(x.tile.Type)));

                    xOffsets.Add(fallinfos[i].tilesThatWillFall.First(x => PieceHelper.IsGiant(x.tile.Type)).tile.Pos);
                }
            }

            List<CollectedTile> dirtyGiantTiles = new List<CollectedTile>();
            for (int i = 0; i < giantTiles.Count; i++)
            {
                if (!dirtyGiantTiles.Exists(x => x.Position == giantTiles[i].Position)) dirtyGiantTiles.Add(giantTiles[i]);
            }

            giantTiles = dirtyGiantTiles.OrderBy(x => x.tile.Pos.x).ToList();
            List<CollectedTile> fullGiantTiles = GiantLookup(giantTiles);
            giantTiles.RemoveAll(x => fullGiantTiles.Contains(x));

            for (int i = giantTiles.Count - 1; i >= 0; i--)
            {

                int index = fallinfos.FindIndex(x => x.tilesThatWillFall.Contains(giantTiles[i]));
                CollectedTile giantSingle = fallinfos[index].tilesThatWillFall.First(x => x == giantTiles[i]);

                fallinfos[index].tilesThatWillFall.RemoveAll(x => x.tile.Pos.y >= giantSingle.tile.Pos.y);
            }

            return fallinfos;
        }

        private static List<CollectedTile> GiantLookup(List<CollectedTile> giantTiles)
        {

            List<CollectedTile> giantComboTiles = new List<CollectedTile>();

            for (int i = 0; i < (giantTiles.Count - 1); i += 2)
            {
                if (i + 4 <= giantTiles.Count && CompareFourTilesAsGiant(giantTiles.GetRange(i, 4)))
                {
                    giantComboTiles.AddRange(giantTiles.GetRange(i, 4)); i += 2;
                }
            }

            return giantComboTiles;
        }

        private static bool CompareFourTilesAsGiant(List<CollectedTile> tiles)
        {

            if (tiles[0].tile.Type != tiles[1].tile.Type && tiles[1].tile.Type != tiles[2].tile.Type && tiles[2].tile.Type != tiles[3].tile.Type && tiles[3].tile.Type != tiles[0].tile.Type && tiles[0].tile.Type != tiles[2].tile.Type && tiles[1].tile.Type != tiles[3].tile.Type)
            {
                try
                {
                    CollectedTile topLeft = tiles.Find(x => x.tile.Type == (int)TileType.topLeftPoo);
                    CollectedTile bottomLeft = tiles.Find(x => x.tile.Type == (int)TileType.bottomLeftPoo);
                    CollectedTile topRight = tiles.Find(x => x.tile.Type == (int)TileType.topRightPoo);
                    CollectedTile bottomRight = tiles.Find(x => x.tile.Type == (int)TileType.bottomRightPoo);

                    if (bottomLeft.Position.x < topLeft.Position.x && bottomLeft.Position.y < bottomRight.Position.y) return true;
                }
                catch
                {
                    Debug.LogWarning("broke?");
                    return false;
                }
            }
            return false;
        }

        private static List<FallInfo> CheckForGiantTileFallDiscrepancy(List<FallInfo> fallinfos, Level level)
        {

            List<FallInfo> WIP = new List<FallInfo>();

            for (int i = 0; i < fallinfos.Count - 1; i++)
            { //Run forward, because we check forward.

                if (fallinfos[i].tilesThatWillFall.Exists(x => PieceHelper.IsLeftSideGiantPoop(x.tile.Type)))
                { //This must first be a giant piece.

                    if (fallinfos[(i + 1)].tilesThatWillFall.Exists(x => PieceHelper.IsRightSideGiantPoop(x.tile.Type)))
                    { //This must be followed by another pair of giants who should be the blow of the tile form.

                        int sub1 = fallinfos[i].endIndex - fallinfos[i].startIndex;
                        int sub2 = fallinfos[(i + 1)].endIndex - fallinfos[(i + 1)].startIndex;

                        if (sub1 != sub2)
                        {//If the two distances the tiles are going is different, it's a tipper-topple.

                            FallInfo longestGiantFallInfo = new FallInfo();
                            FallInfo shortestGiantFallInfo = new FallInfo();
                            int reverseAdjustment;

                            if (sub1 > sub2)
                            {
                                longestGiantFallInfo = fallinfos[i];
                                shortestGiantFallInfo = fallinfos[(i + 1)];
                                reverseAdjustment = -1;
                            }
                            else
                            {

                                longestGiantFallInfo = fallinfos[(i + 1)];
                                shortestGiantFallInfo = fallinfos[i];
                                reverseAdjustment = 1;

                            }

                            CollectedTile thisSideGiant = longestGiantFallInfo.tilesThatWillFall.First(x => PieceHelper.IsGiant(x.tile.Type));
                            CollectedTile thisOtherSideGiant = shortestGiantFallInfo.tilesThatWillFall.First(x => PieceHelper.IsGiant(x.tile.Type));

                            List<CollectedTile> tilesAboveThisGiantSingle = longestGiantFallInfo.tilesThatWillFall.FindAll(x => x.tile.Pos.y < thisSideGiant.tile.Pos.y);

                            //A two parter here, where one is collecting any tiles that are above this side of giants, and the other reanalyzing the endpoint compared to the giant's position.

                            //This if statement is set to see if the lone single giant has any tiles connect above it.  If it does, we need to shuffle them into their own new fallInfo so that they aren't possed about during the fall.
                            if (tilesAboveThisGiantSingle.Count > 0)
                            {

                                FallInfo fixer = new FallInfo();
                                fixer.tilesThatWillFall = tilesAboveThisGiantSingle;    //The tiles that are found above the single.

                                fixer.endIndex = longestGiantFallInfo.endIndex;     //The tiles will be traveling the same distance as the Fall they are attached to.
                                fixer.startIndex = EngineUtility.PositionToIndex(tilesAboveThisGiantSingle[0].tile.Pos, level.width); //Grabbing the position based on the tile that is one space higher.

                                fallinfos.Add(fixer);   //Dropping a new fall so onto the pile.

                                for (int ix = 0; ix < tilesAboveThisGiantSingle.Count; ix++)    //Prevents doubling up on the two separate fall animations.
                                {
                                    longestGiantFallInfo.tilesThatWillFall.Remove(tilesAboveThisGiantSingle[ix]);
                                }

                                //Finds the index of the other matching giant in its pile.
                                int indexOfOtherGiant = EngineUtility.UpwardsTileThatIsNotTransparentAndXSpacesAway(shortestGiantFallInfo.tilesThatWillFall.IndexOf(thisOtherSideGiant), level, shortestGiantFallInfo.endIndex);

                                //Moving the farthest fallInfo endpoint up a row based on the sign of the adjustment
                                longestGiantFallInfo.endIndex = indexOfOtherGiant + reverseAdjustment;

                            }
                            else
                            {


                                int indexOfOtherGiant = EngineUtility.UpwardsTileThatIsNotTransparentAndXSpacesAway(shortestGiantFallInfo.tilesThatWillFall.IndexOf(thisOtherSideGiant), level, shortestGiantFallInfo.endIndex);

                                longestGiantFallInfo.endIndex = indexOfOtherGiant + reverseAdjustment;
                            }



                        }
                    }
                }
            }

            return fallinfos;
        }

        //removes the fall from a list if it's already logged because it starts in the top row and the find destroys comes up with an empty list.
        private static void RemoveIncorrectFalls(List<FallInfo> fallinfos, int arrayIndexOfThisFallInfo, Level level)
        {

            FallInfo fallInfoInQuestion = fallinfos[arrayIndexOfThisFallInfo];
            bool isInTopRow = fallInfoInQuestion.startIndex / level.width < EngineUtility.IndexOfTopRow(level, fallInfoInQuestion.startIndex) + 1; //find top row for start index

            if (!isInTopRow) return;

            for (int i = 0; i < fallinfos.Count; i++)
            {
                if (i != arrayIndexOfThisFallInfo)
                { //exclude this fallinfo
                    if (EngineUtility.IndexIsInSameYCoordinate(fallinfos[i].startIndex, fallInfoInQuestion.startIndex, level.width))
                    { //exclude fall not in the same column or same y coord

                        if (fallinfos[i].endIndex == fallinfos[i].startIndex && fallinfos[i].tilesThatWillFall.Count == 0 && fallInfoInQuestion.tilesThatWillFall.Count == 1 && isInTopRow)
                        {
                            fallInfoInQuestion.tilesThatWillFall.Clear();
                        }
                    }
                }
            }
        }

        //pushes all tiles in one falls list into another when it is the same stopping point
        private static List<FallInfo> CombineTwoFallInfos(List<FallInfo> fallInfos, int first, int second, Level level, List<MidFall> midFalls)
        {

            FallInfo oldFall = fallInfos[first];
            FallInfo remover = fallInfos[second];

            oldFall.startIndex = Mathf.Max(oldFall.startIndex, remover.startIndex);
            oldFall.endIndex = Math.Max(oldFall.endIndex, remover.endIndex);

            for (int i = remover.tilesThatWillFall.Count - 1; i >= 0; i--)
            {

                //add all tiles form other fall while making sure that no tiles on this fall are added accidentally, nor are ones that are being cut off due to a mid fall destroy
                if (!oldFall.tilesThatWillFall.Exists(x => x.Position == remover.tilesThatWillFall[i].Position) && !midFalls.Exists(x => x.indeces.Exists(y => y == EngineUtility.PositionToIndex(remover.tilesThatWillFall[i].Position, level.width))))
                {
                    oldFall.tilesThatWillFall.Insert(0, remover.tilesThatWillFall[i]);
                }
            }

            //moves spawns too to accomodate for new fall and a new start location
            if (oldFall.endIndex < remover.endIndex)
            {
                for (int i = 0; i < remover.spawns.Count; i++)
                {
                    oldFall.spawns.Add(remover.spawns[i]);
                }
            }
            else
            {
                oldFall.spawns.InsertRange(0, remover.spawns);
            }

            return fallInfos;
        }

        private static List<FallInfo> TransferSpawnsWithTheSameEndIndeces(List<FallInfo> fallInfos)
        {
            //moves spawns to the correct fall and gets rid of the empty fall
            for (int i = 0; i < fallInfos.Count; i++)
            {

                for (int j = 0; j < fallInfos.Count; j++)
                {
                    if (i > j && fallInfos[i].endIndex == fallInfos[j].endIndex)
                    {
                        if (fallInfos[j].spawns.Count > 0)
                        {

                            int amountActuallySpawned = amtSpawnedActually[fallInfos[j].spawns.Count];

                            fallInfos[i].spawns.InsertRange(0, fallInfos[j].spawns);
                            fallInfos[j].spawns.Clear();

                            fallInfos[i].tilesThatWillFall.RemoveRange(0, Mathf.Min(fallInfos[i].tilesThatWillFall.Count, Mathf.Max(0, fallInfos[i].spawns.Count - amountActuallySpawned))); //presently the max amount you can fall down when an occupied cell is underneath you becomes 4, because the server collapses two spawns into one.

                        }
                    }
                }
            }


            return fallInfos;

        }

        private static bool IsDestroyedByBooster(BlastEventCollection singleCollection)
        {

            TriggerType type = singleCollection.triggerType;

            if (type == TriggerType.booster_drill ||
                type == TriggerType.booster_katana ||
                type == TriggerType.booster_shuriken ||
                type == TriggerType.booster_wrecking_ball)
            {
                return true;
            }
            return false;
        }

        private static TriggerType TestForBoosterType(List<BlastEventCollection> collection)
        {

            if (collection.All(x => x.triggerType == TriggerType.booster_drill || x.triggerType == TriggerType.internal_logic))
            {
                return TriggerType.booster_drill;
            }
            else if (collection.All(x => x.triggerType == TriggerType.booster_katana || x.triggerType == TriggerType.internal_logic))
            {
                return TriggerType.booster_katana;
            }
            else if (collection.All(x => x.triggerType == TriggerType.booster_katana || x.triggerType == TriggerType.internal_logic))
            {
                return TriggerType.booster_katana;
            }
            else if (collection.All(x => x.triggerType == TriggerType.booster_shuffle || x.triggerType == TriggerType.internal_logic))
            {
                return TriggerType.booster_shuffle;
            }
            else if (collection.All(x => x.triggerType == TriggerType.booster_shuriken || x.triggerType == TriggerType.internal_logic))
            {
                return TriggerType.booster_shuriken;
            }
            else if (collection.All(x => x.triggerType == TriggerType.booster_wrecking_ball || x.triggerType == TriggerType.internal_logic))
            {
                return TriggerType.booster_wrecking_ball;
            }
            else
            {
                Debug.Log("Triggertype didn't match a single booster. Something done got messed, and I want no part o' that.");
                return TriggerType.max;
            }

        }

        private static bool ShouldSpawnAfterFall(BlastEngine.EventOut ev)
        {
            TileType type = (TileType)ev.tile_type;
            if (type == TileType.slime)
            {
                return true;
            }

            return false;
        }


    }

}
