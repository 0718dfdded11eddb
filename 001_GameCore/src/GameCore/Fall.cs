/*
 * Animates one round of falling tiles: the existing tiles each FallInfo lists drop to free cells
 * at or above its end index, and new tiles created above the board drop into their columns.
 * DoExecute first creates the spawned tiles, then works out every landing cell, with earlier
 * results claiming cells that later searches skip, and only then starts one SingleFall coroutine
 * per tile on CoroutineRunner. The shared counter coroutinesRunning is raised before each start
 * and lowered on every way out of SingleFall; DoExecute waits for it to reach zero, then one more
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameCore.BlastEngine;
using System;

namespace GameCore
{
    /// <summary>
    /// Planned path of one tile: the cell it lands in and the positions it moves between.
    /// </summary>
    public class TileFall
    {
        public int endIdx;
        public Vector3 startPos;
        public Vector3 endPos;
    }
    public class Fall : Reaction
    {
        public List<FallInfo> fallinfos = new List<FallInfo>();

        private int coroutinesRunning = 0;

        /// <summary>
        /// tileFalls is indexed like fallinfos[i].tilesThatWillFall[j], and spawnFalls like the
        /// spawned tiles by column; the free-cell searches read them to skip cells already claimed.
        /// </summary>
        private List<List<TileFall>> tileFalls = new List<List<TileFall>>();
        private List<List<TileFall>> spawnFalls = new List<List<TileFall>>();

        public override IEnumerator DoExecute(IBoardView boardView)
        {

            var spawns = SpawnTiles(boardView);
            for(int i =0; i<spawns.Count;i++)
            {
                spawnFalls.Add(new List<TileFall>());
            }

            for (int i = 0; i < fallinfos.Count; i++)//Existing Fallers
            {
                tileFalls.Add(new List<TileFall>());
                for(int j = 0; j<fallinfos[i].tilesThatWillFall.Count;j++)
                {
                    TileFall tileFall = new TileFall();
                    tileFall.endIdx = FreeIndexAboveThis(fallinfos[i].endIndex, j, boardView);
                    tileFall.startPos = fallinfos[i].tilesThatWillFall[j].Position;
                    tileFall.endPos = EngineUtility.IndexToPosition(tileFall.endIdx, boardView.Board.level.width);
                    tileFalls[i].Add(tileFall);
                }
            }
            // Spawned tiles are planned from the last column back and from the highest new tile
            // down. Each plan is inserted at the front, so spawnFalls[i][j] still pairs with
            // spawns[i][j]. With two new tiles at heights 1 and 2 and a tileCount of 3, the higher
            // one starts its search at row 1 and the lower at row 2.
            for (int i = spawns.Count -1 ; i >= 0;i--)//Spawn Fallers
            {
                for(int j = spawns[i].Count-1; j >= 0; j--)
                {
                    TileFall tileFall = new TileFall();
                    tileFall.endIdx = FreeIndexBelowThis((int)spawns[i][j].Position.x, (int)spawns[i][j].Position.y, spawns[i].Count+1, boardView);
                    tileFall.endPos = EngineUtility.IndexToPosition(tileFall.endIdx, boardView.Board.level.width);
                    // Start points are spread apart by half a unit per tile on top of their
                    // spawned height.
                    tileFall.startPos = new Vector2(spawns[i][j].Position.x, spawns[i][j].Position.y + j*0.5f);
                    spawnFalls[i].Insert(0,tileFall);
                }
            }
            


            for (int i = 0; i < fallinfos.Count; i++)
            {
                for(int j = 0; j < fallinfos[i].tilesThatWillFall.Count;j++)
                {
                    // Counted before the start, because a coroutine runs to its first yield inside
                    // StartCoroutine and may already lower the counter there.
                    coroutinesRunning++;
                    CoroutineRunner.Instance.StartCoroutine(SingleFall(fallinfos[i].tilesThatWillFall[j], tileFalls[i][j], boardView));
                }
            }
            for (int i = 0; i < spawns.Count; i++)
            {
                for (int j = 0; j < spawns[i].Count; j++)
                {
                    coroutinesRunning++;
                    CoroutineRunner.Instance.StartCoroutine(SingleFall(spawns[i][j], spawnFalls[i][j], boardView));
                }
            }

            // Waits until every SingleFall has lowered the counter, then one frame more.
            yield return new WaitUntil(()=>coroutinesRunning == 0);
            yield return null;
        }

        IEnumerator SingleFall(CollectedTile tile, TileFall fall, IBoardView boardView)
        {
            // This speed makes t cover 0 to 1 in distance / (5 * fallSpeed) seconds, a steady 5 *
            // fallSpeed units per second before the Fall curve, so a 5-unit fall at fallSpeed 1
            // lasts one second. A distance of zero gives an infinite speed, so that fall ends
            // after one frame.
            float distance = fall.startPos.y - fall.endPos.y;
            float speed = (1 / ((distance)/5)) * boardView.AnimationData.fallSpeed;
            float t = 0;
            while (t < 1)
            {
                // A tile destroyed during its fall stops here, still lowering the counter so that
                // DoExecute does not wait forever.
                if(tile.tile == null)
                {
                    coroutinesRunning--;
                    yield break;
                }
                tile.Position = Vector3.Lerp(fall.startPos, fall.endPos, boardView.AnimationData.Fall.Evaluate(t));
                t += Time.deltaTime*speed;
                yield return null;
            }
            // On landing, the tile's animator gets the "Fall" trigger and the tile is set exactly
            // on its end position.
            if (tile.tile != null)
            {
                if (tile.tile.Animator != null)
                {
                    tile.tile.Animator.SetTrigger("Fall");
                }
                tile.Position = fall.endPos;
            }
            coroutinesRunning--;


        }

        /// <summary>
        /// Starts tileCount rows above idx and moves up while the cell is CellType.Empty or is
        /// already the end cell of another existing faller's plan; only tileFalls is checked, not
        /// spawnFalls. An index above the top row throws in the grid lookup, which is caught and
        /// logged, and that index is returned.
        /// </summary>
        int FreeIndexAboveThis(int idx, int tileCount, IBoardView boardView)
        {
            int trueIndex = idx - (tileCount * boardView.Board.level.width);
            bool found = false;
            while (!found)
            {
                try
                {
                    if (boardView.Board.level.grid[EngineUtility.Coordinate1DTo2D(boardView.Board.level.width, trueIndex)[1]][EngineUtility.Coordinate1DTo2D(boardView.Board.level.width, trueIndex)[0]].cell == CellType.Empty || tileFalls.Exists(tilelist => tilelist.Exists(tile => tile.endIdx == trueIndex)))
                    {
                        trueIndex -= boardView.Board.level.width;
                    }
                    else
                    {
                        found = true;
                    }
                }
                catch
                {
                    Debug.LogWarning("THIS FUCKING BROKE: " + trueIndex + " " + idx + " " + tileCount);
                    found = true;
                }
                
                

            }
            return trueIndex;
        }
        /// <summary>
        /// Row search for a spawned tile: it tries row |y - tileCount| first, then one row lower
        /// each step while the cell is Empty or already claimed in spawnFalls. DoExecute passes the
        /// tile's height above the board as y and the column's spawn count plus one as tileCount,
        /// so _y is negative and its absolute value is the row. A lookup past the grid is caught
        /// and logged, and the last computed index is returned.
        /// </summary>
        int FreeIndexBelowThis(int x, int y, int tileCount, IBoardView boardView)
        {
            int _y = y - tileCount;
            bool found = false;
            int finalIdx = 0;
            int i = 0;
            while (!found)
            {
                try
                {
                    finalIdx = EngineUtility.Coordinate2DTo1D(boardView.Board.level.width, x, Mathf.Abs(_y));
                    if (boardView.Board.level.grid[Mathf.Abs(_y)][x].cell == CellType.Empty || spawnFalls.Exists(tilelist => tilelist.Exists(tile => tile.endIdx == finalIdx)))
                    {
                        _y--;
                    }
                    else
                    {
                        found = true;
                    }
                }
                catch
                {
                    Debug.LogError("THIS FUCKING BROKE: " + _y + " " + x + " " + finalIdx);
                    found = true;
                }
                i++;
                
                

            }
            return finalIdx;
        }

        /// <summary>
        /// Creates the new tiles for each FallInfo's spawns, grouped by the column of its
        /// startIndex, and adds each one to the board. They stack upward from just above the top
        /// row: the k-th tile in a column sits at y = k (1, 2, 3 and so on) at z -1, and the count
        /// carries on across FallInfos that share the column.
        /// </summary>
        List<List<CollectedTile>> SpawnTiles(IBoardView boardView)
        {
            List<List<CollectedTile>> spawnedTiles = new List<List<CollectedTile>>();
            for (int j = 0; j < boardView.Board.level.width; j++)
            {
                spawnedTiles.Add(new List<CollectedTile>());
            }


            int coordinate0;
            int coordinate1;

            int startIdx;

            for (int i = 0; i < fallinfos.Count; i++)
            {
                coordinate0 = EngineUtility.Coordinate1DTo2D(boardView.Board.level.width, fallinfos[i].startIndex)[0];
                // startIdx points at the tile just added, so AddTileToBoard and the position set
                // both act on the new tile.
                startIdx = spawnedTiles[coordinate0].Count;
                for (int j = 0; j < fallinfos[i].spawns.Count; j++)
                {
                    spawnedTiles[coordinate0].Add(boardView.PieceFactory.GetCollectedTile(fallinfos[i].spawns[j], 0));
                    boardView.Board.AddTileToBoard(spawnedTiles[coordinate0][startIdx]);

                    coordinate1 = EngineUtility.Coordinate1DTo2D(boardView.Board.level.width, fallinfos[i].startIndex)[0];

                    spawnedTiles[coordinate0][startIdx].Position = boardView.BoardTopLeftPosition + new Vector3(coordinate1, spawnedTiles[coordinate0].Count, -1);
                    startIdx++;
                }
            }
            return spawnedTiles;
        }


    }

}
