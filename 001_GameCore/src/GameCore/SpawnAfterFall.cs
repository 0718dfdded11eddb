/*
 * Brings special tiles in after a fall. It first syncs the board by handling changed tiles and
 * sorting its lists. Each special spawn event then takes the tile at its index, or a new tile is
 * built by the piece factory, parented, positioned from the index and board width, and added to
 * the board. The tiles are then processed one at a time with a sound and a 0.01 s gap. Each is
 * retyped to its event's type and given a sorting layer, and only slime scales in.
 */
using System.Collections;
using System.Collections.Generic;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    public class SpawnAfterFall : Reaction
    {
        public List<EventOut> specialSpawns = new List<EventOut>();

        public override IEnumerator DoExecute(IBoardView boardView)
        {
            boardView.Board.HandleChangedTiles();
            boardView.Board.SortLists();
            var tiles = new List<CollectedTile>();
            for (int i = 0; i < specialSpawns.Count; i++)
            {
                var tile = boardView.Board.GetCollectedTileAtPosition1D((int)specialSpawns[i].idx);
                // No tile at the index, so one is created from the event's tile type and cover and
                // registered with the board.
                if (tile == null)
                {
                    tile = boardView.PieceFactory.GetCollectedTile((int)specialSpawns[i].tile_type,
                        (int)specialSpawns[i].tile_cover);
                    // The tile goes under board parent 1 and its cover under parent 2.
                    tile.tile.transform.SetParent(boardView.Board.parents[1]);
                    tile.tileCover.transform.SetParent(boardView.Board.parents[2]);
                    tile.Position = EngineUtility.IndexToPosition((int) specialSpawns[i].idx,
                        boardView.Board.level.width);
                    boardView.Board.AddTileToBoard(tile);
                }

                if (tile != null)
                {
                    tiles.Add(tile);
                }
            }

            sounds = BoardSounds.SoundsToPlay(specialSpawns);
            yield return AnimateToChangeType(tiles, boardView);
        }

        private string[] sounds;
        
        private IEnumerator AnimateToChangeType(List<CollectedTile> tiles, IBoardView boardView)
        {
            for (int i = 0; i < tiles.Count; i++)
            {
                SoundManager.Instance.PlaySound("sline_01");
                // `tiles[i]` pairs with `specialSpawns[i]` because each event above contributes
                // exactly one tile, in order.
                yield return ChangeSingleTile(tiles[i], specialSpawns[i], boardView);
                yield return new WaitForSeconds(0.01f);
            }
        }

        private IEnumerator ChangeSingleTile(CollectedTile tile, EventOut ev, IBoardView boardView)
        {
            tile.tile.Type = (int)ev.tile_type;
            if (tile.tile.spriteRenderer != null)
            {
                // The layer depends on the new type. The order is reset to 0 in both cases.
                if (PieceHelper.HasSpecialSpriteOrder((TileType)tile.tile.Type))
                {
                    tile.tile.spriteRenderer.sortingLayerName = "Special";
                }
                else
                {
                    tile.tile.spriteRenderer.sortingLayerName = "Tile";
                }
                tile.tile.spriteRenderer.sortingOrder = 0;
            }
            if (NewTileShouldAnimateIn(ev, boardView))
            {
                yield return AnimateNewTileIn(tile, boardView);
            }
        }
        
        private IEnumerator AnimateNewTileIn(CollectedTile collectedTile, IBoardView boardView)
        {
            // The y scale is the inverse of `boardScale`. Example: `boardScale` 0.8 gives an end
            // scale of (1, 1.25, 1).
            var endScale = new Vector3(1, 1 / boardView.AnimationData.boardScale, 1);
            var t = 0f;
            // Runs for about 1/3 s. `LerpUnclamped` lets the `Spawn` curve overshoot the end
            // scale, which is set exactly once the loop ends.
            while (t < 1f)
            {
                collectedTile.tile.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, endScale,
                    boardView.AnimationData.Spawn.Evaluate(t));
                t += Time.deltaTime * 3;
                yield return null;
            }
            collectedTile.tile.transform.localScale = endScale;
        }

        /// <summary>
        /// Only slime tiles play the scale-in animation; every other type appears at once.
        /// </summary>
        private bool NewTileShouldAnimateIn(EventOut ev, IBoardView boardView)
        {
            var tileType = (TileType) (int) ev.tile_type;
            
            if (tileType == TileType.slime) return true;
            return false;
        }
    }
}
