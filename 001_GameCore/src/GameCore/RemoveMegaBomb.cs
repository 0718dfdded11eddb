/*
 * Plays the large explosion from a center tile. Events after the first are split into basic tiles,
 * which this code animates, and the rest, which are handed to `MorphSingle` reactions. After the
 * explode delay, a sound plays and the other morphs start detached. For `explodeTime` seconds the
 * basic tiles and their covers shrink along `Smooth` while being pushed away from the center along
 * `Explode`. The center is then hidden, and after 0.1 s every basic tile and the center are
 * removed from the board.
 */
using System.Collections;
using System.Collections.Generic;
using static GameCore.BlastEngine;
using UnityEngine;
using MidaVel.Plugin.Backend;

namespace GameCore
{
    public class RemoveMegaBomb : Reaction
    {
        public BlastEventCollection destroyedEvents = new BlastEventCollection();
        public int centerIdx;

        /// <summary>
        /// Collects the `MorphSingle` reactions for non-basic destroyed pieces, started once the
        /// delay ends.
        /// </summary>
        private List<Reaction> otherMorphs = new List<Reaction>();

        public override IEnumerator DoExecute(IBoardView boardView)
        {
            
            var tilesToRemove = new List<CollectedTile>();
            // Starts at 1 to skip the first event, which belongs to the center tile.
            for(int i = 1; i < destroyedEvents.eventsOut.Count; i++)
            {
                if (PieceHelper.IsBasic((int)destroyedEvents.eventsOut[i].prev_tile_type))
                {
                    var collectedTile = boardView.Board.GetCollectedTileAtPosition1D((int) destroyedEvents.eventsOut[i].idx);
                // A basic event with no tile on the board is dropped, not animated.
                if (collectedTile != null)
                {
                    tilesToRemove.Add(collectedTile);
                }}
                else
                {
                    var newEvent = new MorphSingle {ev = destroyedEvents.eventsOut[i]};
                    otherMorphs.Add(newEvent);
                }
            }
            var centerTile = boardView.Board.GetCollectedTileAtPosition1D(centerIdx);
            
            if (centerTile.tile.Animator != null)
            {
                centerTile.tile.Animator.SetTrigger("Explode_Big");
            }
            if (centerTile.tile.spriteRenderer != null)
            {
                centerTile.tile.spriteRenderer.sortingLayerName = "CellOverlay";
            }

            BoardSounds.Play("bombBomb_01");
            yield return new WaitForSeconds(boardView.AnimationData.bombExplodeDelay);

            // Start positions are captured once, so every frame interpolates from a fixed origin.
            var positions = new List<Vector3>();
            for (int i = 0; i < tilesToRemove.Count; i++)
            {
                positions.Add(tilesToRemove[i].tile.transform.position);
            }

            BoardSounds.PlaySeveral(destroyedEvents, boardView);
            for (int i = 0; i < otherMorphs.Count; i++)
            {
                CoroutineRunner.Run(otherMorphs[i].DoExecute(boardView));
            }
            
            // t counts down from 1 to 0 over `explodeTime` seconds. The scale follows `Smooth(t)`
            // and the outward push follows `Explode(1 - t)`. `LerpUnclamped` lets the curve
            // overshoot the target offset.
            var t = 1f;
            while (t > 0)
            {
                
                for(int i = 0; i < tilesToRemove.Count; i++)
                {
                    tilesToRemove[i].tile.transform.localScale = Vector3.one * boardView.AnimationData.Smooth.Evaluate(t);
                    tilesToRemove[i].tileCover.transform.localScale = Vector3.one * boardView.AnimationData.Smooth.Evaluate(t);
                    // The offset is recomputed from the tile's current position each frame, so it
                    // grows as the tile moves away from the center.
                    var dir  = (tilesToRemove[i].tile.transform.position - centerTile.tile.transform.position);
                    tilesToRemove[i].tile.transform.position = Vector3.LerpUnclamped(positions[i], positions[i] + dir, boardView.AnimationData.Explode.Evaluate(1f - t));
                }
                t -= Time.deltaTime / boardView.AnimationData.explodeTime;
                yield return null;
            }
            
            centerTile.tile.transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(0.1f);
            
            for (int i = 0; i < tilesToRemove.Count; i++)
            {
                boardView.Board.RemoveTileFromBoard(tilesToRemove[i]);
            }
            boardView.Board.RemoveTileFromBoard(centerTile);
            yield return null;
        }

        /// <summary>
        /// Grows a tile's scale from 0 to 1 along `Smooth` over about 1/7 s.
        /// </summary>
        private IEnumerator ScaleUpThatBomb(CollectedTile tile, IBoardView boardView)
        {
            var t = 0f;
            while (t < 1)
            {
                tile.tile.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, boardView.AnimationData.Smooth.Evaluate(t));
                t += Time.deltaTime * 7;
                yield return null;
            }
        }
        
        
    }
}
