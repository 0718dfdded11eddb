/*
 * Plays the visual side of one tile morph event: it finds the tile at the event's index, looks up
 * morph settings by the tile's previous type, and runs the change either inline or detached on the
 * shared coroutine runner. The change triggers the tile's animation, bubble removal, sound and
 * particles, waits the configured time, and then either hides the tile or switches it to its new
 * type and sorting layer. A new type of STATIC marks the tile for removal from the board.
 */
using System.Collections;
using System.Collections.Generic;
using static GameCore.BlastEngine;
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace GameCore
{
    public class MorphSingle : Reaction
    {
        public EventOut ev;

        /// <summary>
        /// Null defers to the morph settings of the previous tile type; true or false overrides
        /// them.
        /// </summary>
        public bool? shouldWait;
        public GameObject otherParticles;

        /// <summary>
        /// Set by DoExecute and read by the removal step after the change has run or been started.
        /// </summary>
        private CollectedTile tile;

        private bool isRemove = false;
        private TileMorphHelper.TileMorphInfo info;

        public override IEnumerator DoExecute(IBoardView boardView)
        {
            tile = boardView.Board.GetCollectedTileAtPosition1D((int)ev.idx);
            
            if (tile == null)
            {
                yield break;
            }
            
            // Settings are keyed by the tile type before the morph, not the type it becomes.
            info = TileMorphHelper.tileMorphInfo[(TileType)(int)ev.prev_tile_type];
            if (ev.tile_type == (int)TileType.STATIC)
            {
                isRemove = true;
            }
            if (shouldWait == null)
            {
                if (info.shouldWait)
                {
                    yield return ChangeTile(tile, ev, boardView);
                }
                else
                {
                    // Detached on the shared runner, so DoExecute continues at once and any board
                    // removal below happens before this animation ends.
                    Singleton<CoroutineRunner>.Instance.StartCoroutine(ChangeTile(tile, ev, boardView));
                }
            }
            else if ((bool)shouldWait)
            {
                yield return ChangeTile(tile, ev, boardView);
            }
            else
            {
                Singleton<CoroutineRunner>.Instance.StartCoroutine(ChangeTile(tile, ev, boardView));
            }
            // In the waiting case this runs after PostWait has hidden the tile; in the detached
            // case it runs first.
            if (isRemove)
            {
                boardView.Board.RemoveTileFromBoard(tile);
            }
        }

        IEnumerator ChangeTile(CollectedTile collectedTile, EventOut ev, IBoardView boardView)
        {
            if (collectedTile.tile.Animator != null)
            {
                collectedTile.tile.Animator.SetTrigger(info.animationHash);
            }
            if (PieceHelper.IsBubbleMorph(ev))
            {
                CoroutineRunner.Run(new RemoveBubble { ev = ev }.DoExecute(boardView));
            }

            BoardSounds.Play(ev, boardView);

            if (ev.tile_type == (int) TileType.POPCORN)
            {
                AnimatePopCorn(collectedTile, boardView);
            }

            if (otherParticles != null)
            {
                GameObject pOther = MonoBehaviour.Instantiate(otherParticles);
                pOther.transform.position = collectedTile.tile.transform.position;
            }

            if (info.particles != null)
            {
                GameObject p = MonoBehaviour.Instantiate(info.particles);
                p.transform.position = collectedTile.tile.transform.position;

                // Only basic tiles tint the particles, using the colour of the type the tile had
                // before the morph.
                if (PieceHelper.IsBasic((int) ev.prev_tile_type))
                {
                    p.GetComponent<ParticleSystem>().startColor =
                        PieceHelper.TileTypeToColor[(TileType)(int)ev.prev_tile_type];
                }
            }

            // The visual state is changed only after the morph animation's configured duration.
            yield return new WaitForSeconds(info.waitTime);

            PostWait(collectedTile, ev, boardView);
        }

        void PostWait(CollectedTile collectedTile, EventOut ev, IBoardView boardView)
        {
            // Skips all updates when the tile no longer has a view object.
            if (collectedTile.tile != null)
            {
                if (isRemove)
                {
                    // A removed tile is hidden by shrinking its view and its cover to zero instead
                    // of destroying them.
                    collectedTile.tile.transform.localScale = Vector3.zero;
                    collectedTile.tileCover.transform.localScale = Vector3.zero;
                }
                else
                {
                    collectedTile.tile.Type = (int)ev.tile_type;
                    if (collectedTile.tile.spriteRenderer != null)
                    {
                        // Some new types need the "Special" sorting layer; all others go back to
                        // "Tile", with sorting order reset to 0.
                        if (PieceHelper.HasSpecialSpriteOrder((TileType)collectedTile.tile.Type))
                        {
                            collectedTile.tile.spriteRenderer.sortingLayerName = "Special";
                        }
                        else
                        {
                            collectedTile.tile.spriteRenderer.sortingLayerName = "Tile";
                        }
                        collectedTile.tile.spriteRenderer.sortingOrder =  0;
                    }
                }
            }
        }

        private void AnimatePopCorn(CollectedTile tiles, IBoardView boardView)
        {
            Notifications.Instance.Dispatch("PopCorn Block Hited", tiles.tile.Pos);
        }
    }
}
