/*
 * Converts between a level's grid of PieceData, flat cell indexes and board positions, and answers
 * questions about the fall and morph events the blast engine sends. A cell index is y * width + x,
 * counted row by row from the top-left, and board positions put x to the right and rows downward
 * as negative y. Per-cell data is kept as four layer values in the order cell, cell overlay, tile
 * cover, tile, and each converter here reads and writes that order. The neighbour tests keep one
 * row's end from counting as next to the following row's start.
 */
using System.Collections.Generic;
using System.Linq;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    public static class EngineUtility
    {
        /// <summary>
        /// Builds one row per cell (width * height rows) with amountOfPieceTypes columns; cell (x,
        /// y) goes to row width * y + x, so on a width-7 level cell (2, 3) is row 23. Each inner
        /// copy reads amountOfPieceTypes values from PieceDataToUintArray, whose array has that
        /// same length.
        /// </summary>
        public static uint[,] Level2DTo1D(Level level)
        {
            var data = new uint[level.width * level.height, BackendAdapter.Instance.GetGameSettings().amountOfPieceTypes];
            for (int y = 0; y < level.height; y++)
            {
                for (int x = 0; x < level.width; x++)
                {
                    var pieceValues = PieceDataToUintArray(level.grid[y][x]);
                    for (int i = 0; i < BackendAdapter.Instance.GetGameSettings().amountOfPieceTypes; i++)
                    {
                        data[level.width * y + x, i] = pieceValues[i];
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Inverse of Level2DTo1D for the first four columns: row idx of leveldata becomes
        /// grid[y][x], with columns 0 to 3 read back as cell, cell overlay, tile cover and tile.
        /// leveldata needs at least width * height rows and four columns.
        /// </summary>
        public static Level Level1DTo2D(int width, int height, uint[,] leveldata)
        {
            Level result = new Level();
            result.height = height;
            result.width = width;

            var grid = new List<List<PieceData>>();
            for (int y = 0; y < result.height; y++)
            {
                grid.Add(new List<PieceData>());
                for (int x = 0; x < result.width; x++)
                {
                    int idx = Coordinate2DTo1D(result.width, x, y);
                    var pdata = new PieceData()
                    {
                        cell = (int)leveldata[idx, 0],
                        cellOverlay = (int)leveldata[idx, 1],
                        tileCover = (int)leveldata[idx, 2],
                        tile = (int)leveldata[idx, 3]
                    };

                    grid[y].Add(pdata);
                }
            }
            result.grid = grid;
            return result;
        }

        /// <summary>
        /// Row-major index: on a width-5 board, (x 3, y 2) gives 13.
        /// </summary>
        public static int Coordinate2DTo1D(int width, int x, int y)
        {
            return y * width + x;
        }

        /// <summary>
        /// Returns { x, y } as { idx % width, idx / width }; index 13 on width 5 gives (3, 2), and
        /// index 0 gives (0, 0) through the early return.
        /// </summary>
        public static int[] Coordinate1DTo2D(int width, int idx)
        {
            if (idx == 0)
                return new int[2];
            return new int[2] { idx % width, idx / width };
        }

        public static string StringedCoordinate1DTo2D(int width, int idx)
        {
            var coord = Coordinate1DTo2D(width, idx);
            return "(" + coord[0] + "," + coord[1] + ")";
        }

        /// <summary>
        /// Same text with the raw index in front, as in "13 (3,2)".
        /// </summary>
        public static string StringedCombinedCoordinate(int width, int idx)
        {
            var coord = Coordinate1DTo2D(width, idx);
            return idx + " " + "(" + coord[0] + "," + coord[1] + ")";
        }

        /// <summary>
        /// Compares x (index % width), so it is true when both indexes lie in the same column; on
        /// width 5, indexes 2 and 17 match.
        /// </summary>
        public static bool IndexIsInSameYCoordinate(int index, int indexToTest, int width)
        {
            return index % width == indexToTest % width;
        }
        /// <summary>
        /// Compares y (index / width), so it is true when both lie in the same row; on width 5,
        /// indexes 5 and 9 match but 4 and 5 do not.
        /// </summary>
        public static bool IndexIsInSameXCoordinate(int index, int indexToTest, int width)
        {
            return (index / width) == (indexToTest / width);
        }

        /// <summary>
        /// Walks down one column from the upper index toward the lower one, without testing the
        /// lower one, and returns true at the first cell whose tile cannot fall per CanTileFall. On
        /// width 6, top 3 and bottom 21 test 3, 9 and 15. Indexes in different columns give false,
        /// and the swap lets the two come in either order. An index past the end of tiles throws
        /// inside the walk; that is caught, logged as a warning and reported as false.
        /// </summary>
        public static bool IsThereUnfallingTileBetweenTheseIndeces(Level level, List<IPiece> tiles, List<BlastEventCollection> destroys, int topIndex, int bottomIndex)
        {
            if (!IndexIsInSameYCoordinate(topIndex, bottomIndex, level.width))
                return false;

            if (topIndex >= bottomIndex)
            {
                var tempIndex = bottomIndex;
                bottomIndex = topIndex;
                topIndex = tempIndex;
            }

            int index = topIndex;

            try
            {
                while (index < bottomIndex)
                {
                    if (!CanTileFall(tiles, destroys, index))
                    {
                        return true;
                    }
                    index += level.width;
                }

            }
            catch
            {
                Debug.LogWarning("Falling Tile Test Failed. Index: " + index);
                return false;
            }

            return false;

        }

        /// <summary>
        /// A cell can fall when it has no tile, when its tile is a falling type
        /// (PieceHelper.IsFallingTile), or when its non-falling tile is emptied by the destroy
        /// events (DestroyActuallyIsDestroyed).
        /// </summary>
        private static bool CanTileFall(List<IPiece> tiles, List<BlastEventCollection> destroys, int index)
        {
            if(tiles[index] == null) return true;

            if (!PieceHelper.IsFallingTile((TileType)tiles[index].Type))
            {
                if (DestroyActuallyIsDestroyed(destroys, index))
                    return true;
                else
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Only the last event for this index across all collections counts, in list order: the
        /// tile is destroyed only if that last event leaves tile_type 0. An index with no events
        /// gives false, and so does one that an earlier event emptied but a later event refilled.
        /// </summary>
        public static bool DestroyActuallyIsDestroyed(List<BlastEventCollection> destroys, int index)
        {
            if (destroys.Exists(x => x.eventsOut.Exists(y => y.idx == index)))
            {
                if (destroys.SelectMany(x => x.eventsOut).ToList().FindLast(x => x.idx == index).tile_type == 0)
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Maps an index to the board's local position: x to the right, the row downward as
        /// negative y, and z fixed at -1. On width 8, index 19 is (3, 2), so the position is (3,
        /// -2, -1).
        /// </summary>
        public static Vector3 IndexToPosition(int idx, int width)
        {
            var coord = Coordinate1DTo2D(width, idx);
            return new Vector3(coord[0], -coord[1], -1f);
        }

        /// <summary>
        /// Inverse of IndexToPosition. The float casts drop fractions toward zero and z is ignored,
        /// so (3.9, -2.4) on width 8 still gives 19.
        /// </summary>
        public static int PositionToIndex(Vector3 pos, int width)
        {
            var coord = new int[2];
            coord[0] = (int)pos.x;
            coord[1] = (int)-pos.y;

            return Coordinate2DTo1D(width, coord[0], coord[1]);
        }

        /// <summary>
        /// The array has amountOfPieceTypes slots, but only slots 0 to 3 are filled, so that
        /// setting must be at least 4; any further slots stay 0.
        /// </summary>
        public static uint[] PieceDataToUintArray(PieceData data)
        {
            var values = new uint[BackendAdapter.Instance.GetGameSettings().amountOfPieceTypes];
            values[0] = (uint)data.cell;
            values[1] = (uint)data.cellOverlay;
            values[2] = (uint)data.tileCover;
            values[3] = (uint)data.tile;
            return values;
        }

        /// <summary>
        /// Snapshot of a board from its four per-cell lists, all indexed by the same cell index.
        /// The row count comes from cells, so the other lists need at least that many entries.
        /// Cells and overlays are read at every index, while a null tile or tile cover leaves its
        /// slot at 0. BoardView.SaveLastBoard pushes this snapshot for the undo.
        /// </summary>
        public static uint[,] ListsToUintArray(List<IPiece> cells, List<IPiece> tiles, List<IPiece> tilecovers, List<IPiece> celloverlays)
        {
            var values = new uint[cells.Count, 4];

            for (int i = 0; i < cells.Count; i++)
            {
                values[i, 0] = (uint)cells[i].Type;
                values[i, 1] = (uint)celloverlays[i].Type;
                if (tilecovers[i] != null)
                    values[i, 2] = (uint)tilecovers[i].Type;
                if (tiles[i] != null)
                    values[i, 3] = (uint)tiles[i].Type;
            }

            return values;
        }





        /// <summary>
        /// True for type 2 now after type 1 before (fall after morph, by EventOutType), for an
        /// index in the top row; on width 7, idx 6 qualifies and idx 7 does not.
        /// </summary>
        public static bool TestForSwapTop(uint typeOfCurrentEvent, uint typeOfLastEvent, uint idx, int width)
        {
            return (typeOfCurrentEvent == 2 &&
                typeOfLastEvent == 1 &&
                idx < width);
        }

        /// <summary>
        /// The same fall-after-morph pair as TestForSwapTop, at any row.
        /// </summary>
        public static bool TestForMorphSwap(uint typeOfCurrentEvent, uint typeOfLastEvent)
        {
            return (typeOfCurrentEvent == 2 &&
                typeOfLastEvent == 1);
        }

        /// <summary>
        /// True for type 2 now after type 0 before.
        /// </summary>
        public static bool TestForSwapAlone(uint typeOfCurrentEvent, uint typeOfLastEvent)
        {

            return typeOfCurrentEvent == 2 &&
                typeOfLastEvent == 0;
        }

        /// <summary>
        /// True when a tile whose previous type is one of 16 to 20 ends with tile_type 0.
        /// </summary>
        public static bool IsPoopMorph(EventOut ev)
        {
            return (ev.prev_tile_type == 16 || ev.prev_tile_type == 19 || ev.prev_tile_type == 17 || ev.prev_tile_type == 20 || ev.prev_tile_type == 18) && ev.tile_type == 0;
        }

        /// <summary>
        /// An idx already in the top row is returned as is. Otherwise the search starts one row
        /// above idx and keeps moving up while the cell is CellType.Empty, stopping at the first
        /// other cell or at the top row, whichever comes first; a top-row result can itself be
        /// Empty. On width 5, from 17, if 12 is Empty and 7 is not, the result is 7.
        /// </summary>
        public static int NearestUpwardsTileThatIsNotTransparent(Level level, int idx)
        {
            if (IsInTop(idx, level))
                return idx;
            var idxOfTileAbove = idx - level.width;


            var found = false;

            while (!found)
            {
                var tilecoords = EngineUtility.Coordinate1DTo2D(level.width, idxOfTileAbove);

                if (level.grid[tilecoords[1]][tilecoords[0]].cell == CellType.Empty && !IsInTop(idxOfTileAbove, level))
                {
                    idxOfTileAbove -= level.width;
                }
                else
                {
                    found = true;
                }
            }

            return idxOfTileAbove;
        }

        /// <summary>
        /// Mirror of the upward search: it starts one row below, passes Empty cells, and stops at
        /// the first other cell or at the bottom row; an idx already in the bottom row comes back
        /// unchanged.
        /// </summary>
        public static int NearestDownwardsTileThatIsNotTransparent(Level level, int idx)
        {
            if (IsInBottom(idx, level))
                return idx;
            var idxOfTileBelow = idx + level.width;


            var found = false;

            while (!found)
            {
                var tilecoords = EngineUtility.Coordinate1DTo2D(level.width, idxOfTileBelow);

                if (level.grid[tilecoords[1]][tilecoords[0]].cell == CellType.Empty && !IsInBottom(idxOfTileBelow, level))
                {
                    idxOfTileBelow += level.width;
                }
                else
                {
                    found = true;
                }
            }

            return idxOfTileBelow;
        }




        /// <summary>
        /// The search starts nrOfTilesAway - 1 rows above idx, and the upward search then moves at
        /// least one more row unless that start is in the top row. With no Empty cells the result
        /// is exactly nrOfTilesAway rows up: on width 6 with n 2, idx 20 starts at 14 and gives 8.
        /// </summary>
        public static int UpwardsTileThatIsNotTransparentAndXSpacesAway(int nrOfTilesAway, Level level, int idx)
        {
            var idxOfTileAbove = idx - (level.width * nrOfTilesAway) + level.width;

            return NearestUpwardsTileThatIsNotTransparent(level, idxOfTileAbove);
        }




        /// <summary>
        /// Checks the collection just before index. It must exist and hold exactly two events, its
        /// first event must share a column with this collection's first event, and its events must
        /// read type 1 then type 2. The arguments to TestForMorphSwap pass the later event first.
        /// </summary>
        public static bool PreviousEventWasTopSwapAboveMe(List<BlastEventCollection> falls, int index, int width)
        {
            if (index - 1 < 0 || falls[index - 1].eventsOut.Count != 2)
                return false;

            if (!EngineUtility.IndexIsInSameYCoordinate((int)falls[index].eventsOut[0].idx, (int)falls[index - 1].eventsOut[0].idx, width))
                return false;


            return EngineUtility.TestForMorphSwap(falls[index - 1].eventsOut[1].type, falls[index - 1].eventsOut[0].type);
        }

        /// <summary>
        /// Climbs to the top row of idx's column, then returns the row of the cell the downward
        /// search finds from there. That search begins one row below the top, so the answer is row
        /// 1 or deeper (the bottom row if all are Empty), unless the level is one row high. On
        /// width 4, idx 10 climbs to 2, then gives 1 if cell 6 is not Empty.
        /// </summary>
        public static int IndexOfTopRow(Level level, int idx)
        {
            var trueIdx = idx;

            while (!IsInTop(trueIdx, level))
            {
                trueIdx -= level.width;
            }

            var idxOfTileBelowTop = EngineUtility.NearestDownwardsTileThatIsNotTransparent(level, trueIdx);

            return EngineUtility.Coordinate1DTo2D(level.width, idxOfTileBelowTop)[1];
        }



        /// <summary>
        /// Type 1 is a morph (EventOutType); these three tests split morphs by the tile_type they
        /// end with: 0, anything but 0, or 1 to 6.
        /// </summary>
        public static bool IsMorphToEmpty(EventOut ev)
        {
            return ev.type == 1 && ev.tile_type == 0;
        }

        public static bool IsMorphNotEmpty(EventOut ev)
        {
            return ev.type == 1 && ev.tile_type != 0;
        }

        public static bool IsMorphNormal(EventOut ev)
        {
            return ev.type == 1 && ev.tile_type <= 6 && ev.tile_type > 0;
        }

        /// <summary>
        /// The top row is every index below width; the bottom row (IsInBottom) is the last width
        /// indexes, for example 20 to 24 on a 5 by 5 board.
        /// </summary>
        public static bool IsInTop(int index, Level level)
        {
            return index < level.width;
        }

        public static bool IsInBottom(int index, Level level)
        {
            return index >= (level.width * level.height) - level.width;
        }

        /// <summary>
        /// The same top-row test read from an event's idx; it is true outside the top row.
        /// </summary>
        public static bool IsNotInTop(EventOut ev, Level level)
        {
            return ev.idx >= level.width;
        }

        /// <summary>
        /// Left and right need the same row (index / width) as well as a difference of 1, so on
        /// width 5, indexes 4 and 5 are not neighbours. Up and down need the same column and a
        /// difference of width.
        /// </summary>
        public static bool FourWayNeighbourCheck(int idx, int idx2, int width)
        {
            if (IndexIsInSameXCoordinate(idx, idx2, width))
            {
                if (idx + 1 == idx2 || idx - 1 == idx2)
                {
                    return true;
                }
            }
            if (IndexIsInSameYCoordinate(idx, idx2, width))
            {
                if (idx + width == idx2 || idx - width == idx2)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tries each column offset i (-1 to 1) plus each row offset j (-width, 0 or width),
        /// skipping (0, 0) and any column offset that leaves idx's row. On width 5, idx 5 is in
        /// column 0, so i = -1 is skipped and 4 does not count even though 5 - 1 = 4.
        /// </summary>
        public static bool EightWayNeighbourCheck(int idx, int idx2, int width)
        {
            for (int i = -1; i <= 1; i++)
            {
                for (int j = -width; j <= width; j += width)
                {
                    if (i == 0 && j == 0)
                        continue;

                    if (idx % width + i < 0 || idx % width + i >= width)
                        continue;

                    if (idx + (i + j) == idx2)
                        return true;
                }
            }

            return false;
        }
    }

    //Used with earlystart when multiple defined tiles are falling onto the same tile
    public class FallInfo
    {
        /// <summary>
        /// Fall.SpawnTiles uses only this index's column (startIndex % width) to place the new
        /// tiles.
        /// </summary>
        public int startIndex;
        /// <summary>
        /// Landing index for the first faller; Fall searches for the j-th faller's cell from j rows
        /// above it, moving up past Empty or already claimed cells.
        /// </summary>
        public int endIndex;
        public List<CollectedTile> tilesThatWillFall = new List<CollectedTile>();
        /// <summary>
        /// Values handed to PieceFactory.GetCollectedTile, one per new tile spawned above this
        /// column, stacking upward in list order.
        /// </summary>
        public List<int> spawns = new List<int>();
    }

    public class MidFall
    {
        public int indexOfFallEvents;
        public int typeThatWillBeDestroyed;
        public List<int> indeces = new List<int>();
    }
}
