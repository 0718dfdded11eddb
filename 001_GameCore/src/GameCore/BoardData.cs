/*
 * Holds the scene pieces of one board in four layer lists: cells, tiles, tile covers and cell
 * overlays. The constructor builds every piece from the level grid through the board's piece
 * factory. Tiles are added and removed in batches: AddTileToBoard and RemoveTileFromBoard only
 * queue, and HandleChangedTiles applies the queues. SortLists then rebuilds tiles and covers
 * indexed as x + width * row, which GetCollectedTileAtPosition1D relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameCore
{
    [Serializable]
    public class BoardData
    {
        public List<Transform> parents;
        public List<IPiece> cells;
        public List<IPiece> tiles;
        public List<IPiece> tileCovers;
        public List<IPiece> cellOverlays;
        public Level level;
        public List<CollectedTile> tilesToRemove = new List<CollectedTile>();
        public List<CollectedTile> tilesToAdd = new List<CollectedTile>();

        /// <summary>
        /// Creates four child objects under parentTransform, named after PieceType values 0 to 3
        /// with an "s" added. It then places every piece the factory returns for each grid cell at
        /// (x, -y), so rows run downward in the scene.
        /// </summary>
        public BoardData(Level level, Transform parentTransform, IBoardView board)
        {
            this.level = level;
            parents = new List<Transform>();
            cells = new List<IPiece>();
            tiles = new List<IPiece>();
            tileCovers = new List<IPiece>();
            cellOverlays = new List<IPiece>();

            for (int i = 0; i < 4; i++)
            {
                var parent = new GameObject();
                parent.transform.SetParent(parentTransform);
                parents.Add(parent.transform);
                parent.name = ((PieceType)i) + "s";
            }

            for (int y = 0; y < level.height; y++)
            {
                for (int x = 0; x < level.width; x++)
                {
                    List<IPiece> pieces = board.PieceFactory.GetPiece(level.grid[y][x]);
                    for (var i = 0; i < pieces.Count; i++)
                    {
                        pieces[i].Pos = new Vector2(x, -y);

                        // Add to the piece lists
                        if (pieces[i].Layer == PieceType.Cell)
                        {
                            cells.Add(pieces[i]);
                        }
                        else if (pieces[i].Layer == PieceType.Tile)
                        {
                            tiles.Add(pieces[i]);
                        }
                        else if (pieces[i].Layer == PieceType.TileCover)
                        {
                            tileCovers.Add(pieces[i]);
                        }
                        else if (pieces[i].Layer == PieceType.CellOverlay)
                        {
                            cellOverlays.Add(pieces[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues the tile for HandleChangedTiles and moves its tile and cover under the second and
        /// third layer parents right away.
        /// </summary>
        public void AddTileToBoard(CollectedTile collectedTile)
        {
            tilesToAdd.Add(collectedTile);

            collectedTile.tile.transform.SetParent(parents[1]);
            collectedTile.tileCover.transform.SetParent(parents[2]);
        }

        public void RemoveTileFromBoard(CollectedTile collectedTile)
        {
            tilesToRemove.Add(collectedTile);
        }

        /// <summary>
        /// Queued additions fill the first null slot of tiles and of tileCovers, such as those
        /// SortLists leaves for empty cells, and are appended when tiles has no null. Removals then
        /// take the pieces out of the lists and destroy their game objects. Removing shifts later
        /// entries, so index no longer equals board position until SortLists runs.
        /// </summary>
        public void HandleChangedTiles()
        {
            foreach (var collectedTile in tilesToAdd)
            {
                if (tiles.Contains(null))
                {
                    tiles[tiles.FindIndex(x => x == null)] = collectedTile.tile;
                    tileCovers[tileCovers.FindIndex(x => x == null)] = collectedTile.tileCover;
                }
                else
                {
                    tiles.Add(collectedTile.tile);
                    tileCovers.Add(collectedTile.tileCover);
                }
            }

            for (int i = 0; i < tilesToRemove.Count; i++)
            {
                if (tilesToRemove[i].tile != null)
                {
                    if (tiles.Contains(tilesToRemove[i].tile))
                    {
                        tiles.Remove(tilesToRemove[i].tile);
                    }
                    UnityEngine.Object.Destroy(tilesToRemove[i].tile.gameObject);
                }

                if (tilesToRemove[i].tileCover != null)
                {
                    if (tileCovers.Contains(tilesToRemove[i].tileCover))
                    {
                        tileCovers.Remove(tilesToRemove[i].tileCover);
                    }
                    UnityEngine.Object.Destroy(tilesToRemove[i].tileCover.gameObject);
                }
            }

            tilesToRemove.Clear();
            tilesToAdd.Clear();
        }

        /// <summary>
        /// Copies the event's cell_overlay value into the piece's Type.
        /// </summary>
        public void MorphOverlay(Piece piece, BlastEngine.EventOut ev)
        {
            piece.Type = (int)ev.cell_overlay;
        }

        /// <summary>
        /// Rebuilds tiles and tileCovers as arrays of width * height slots indexed by x + width *
        /// |y|, with null for empty cells. Example: with width 8, a tile at Pos (2, -3) lands in
        /// slot 2 + 8 * 3 = 26.
        /// </summary>
        public void SortLists()
        {
            int width = level.width;

            IPiece[] tilesSorted = new IPiece[level.width * level.height];
            IPiece[] tilecoversSorted = new IPiece[level.width * level.height];

            // Walks backwards so that removing an entry does not skip the next one. Each tile of
            // Type 0 is destroyed together with the cover at the same index, which assumes the two
            // lists are aligned.
            for (int i = tiles.Count - 1; i >= 0; i--)
            {
                if (tiles[i] != null && tiles[i].Type == 0)
                {
                    UnityEngine.Object.Destroy(((Piece)tiles[i]).gameObject);
                    UnityEngine.Object.Destroy(((Piece)tileCovers[i]).gameObject);

                    tiles.Remove(tiles[i]);
                    tileCovers.Remove(tileCovers[i]);
                }
            }

            // When two tiles share a position, the one at the higher index is destroyed and
            // nulled, so the earlier entry keeps the cell.
            for (int i = 0; i < tiles.Count; i++)
            {
                for (int j = 0; j < tiles.Count; j++)
                {
                    if (tiles[i] != null && tiles[j] != null)
                    {
                        if (i != j && tiles[i].Pos == tiles[j].Pos)
                        {
                            Debug.LogWarning("Duplicate! at " + EngineUtility.StringedCombinedCoordinate(level.width, i));
                            UnityEngine.Object.Destroy(((Piece)tiles[j]).gameObject);
                            tiles[j] = null;
                        }
                    }
                }
            }

            // Loops over at least width * height entries and skips indices past the list end. A
            // placement that throws, such as a position outside the board, is logged and left out.
            int matchingList = Mathf.Max(level.width * level.height, tiles.Count);
            for (int i = 0; i < matchingList; i++)
            {
                try
                {
                    if (tiles.Count > i)
                    {
                        if (tiles[i] != null)
                        {
                            tilesSorted[(int)tiles[i].Pos.x + (width * Mathf.Abs((int)tiles[i].Pos.y))] = tiles[i];
                        }
                        if (tileCovers[i] != null)
                        {
                            tilecoversSorted[(int)tileCovers[i].Pos.x + (width * Mathf.Abs((int)tileCovers[i].Pos.y))] = tileCovers[i];
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("sorting broke! " + i + " index: " + ((int)tiles[i].Pos.x + (width * Mathf.Abs((int)tiles[i].Pos.y))) + "\n" + e);
                }
            }

            tiles = tilesSorted.ToList();
            tileCovers = tilecoversSorted.ToList();

            // Names each tile's object after its layer and position.
            for (int i = 0; i < tiles.Count; i++)
            {
                if (tiles[i] != null)
                {
                    ((Piece)tiles[i]).name = tiles[i].Layer.ToString() + " " + tiles[i].Pos;
                }
            }
        }

        /// <summary>
        /// Expects the position-indexed lists that SortLists builds. Returns null when the slot
        /// holds no tile, even if a cover is there.
        /// </summary>
        public CollectedTile GetCollectedTileAtPosition1D(int idx)
        {
            CollectedTile collectedTile = new CollectedTile() { tile = (Piece)tiles[idx], tileCover = (Piece)tileCovers[idx] };

            if (collectedTile.tile == null)
            {
                collectedTile = null;
            }

            return collectedTile;
        }
    }

    /// <summary>
    /// Pairs a tile with its cover so the two can be moved as one.
    /// </summary>
    public class CollectedTile
    {
        public Piece tile;
        public Piece tileCover;

        public Vector3 Position
        {
            get
            {
                return tile.transform.localPosition;
            }
            // The cover is placed at z minus one relative to the tile, so the two keep distinct
            // depths.
            set
            {
                tile.transform.localPosition = value;
                tileCover.transform.localPosition = value + new Vector3(0, 0, -1);
            }
        }
    }
}
