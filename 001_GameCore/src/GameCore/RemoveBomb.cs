/*
 * Animates a bomb blast. The center tile gets a small or big explode trigger and is lifted into
 * the overlay sorting layer. A sound plays, and the code waits for the delay matching the bomb's
 * size. It then shakes the board and spawns explosion particles. Next it morphs the destroyed
 * events other than the first. Only after those morphs complete is the center tile hidden and
 * removed.
 */
using System.Collections;
using System.Collections.Generic;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    public class RemoveBomb : Reaction
    {
        public BlastEventCollection destroyedEvents = new BlastEventCollection();
        /// <summary>
        /// Board index of the bomb tile. `RemoveTiles` normally passes the first event's idx.
        /// </summary>
        public int centerIdx;
        public bool big;

        private List<Reaction> otherMorphs = new List<Reaction>();

        public override IEnumerator DoExecute(IBoardView boardView)
        {
            // Assumes a tile exists at `centerIdx`, since its members are read without a null
            // check.
            var centerTile = boardView.Board.GetCollectedTileAtPosition1D(centerIdx);
            
            if (centerTile.tile.Animator != null)
            {
                var anim = big ? "Explode_Big" : "Explode";
                centerTile.tile.Animator.SetTrigger(anim);
            }
            
            if (centerTile.tile.spriteRenderer != null)
            {
                centerTile.tile.spriteRenderer.sortingLayerName = "CellOverlay";
                centerTile.tile.spriteRenderer.sortingOrder = 99;
            }
            // Only the first event is checked for a bubble morph.
            if (PieceHelper.IsBubbleMorph(destroyedEvents.eventsOut[0]))
            {
                CoroutineRunner.Run(new RemoveBubble {ev = destroyedEvents.eventsOut[0]}.DoExecute(boardView));
            }
            if (big)
            {
                BoardSounds.Play("bombBomb_01");
                yield return new WaitForSeconds(boardView.AnimationData.bigBombExplodeDelay);
            }
            else
            {
                BoardSounds.Play("bomb_01");
                yield return new WaitForSeconds(boardView.AnimationData.bombExplodeDelay);
            }

            
            CoroutineRunner.Run(TileShaker.Shake(centerTile, boardView, big));
            if (big)
            {
                var bombParticles = GameObject.Instantiate(boardView.AnimationData.giantBombExplosion);
                bombParticles.transform.position = centerTile.tile.transform.position;
            }
            else
            {
                var bombParticles = GameObject.Instantiate(boardView.AnimationData.bombexplosionParticles);
                bombParticles.transform.position = centerTile.tile.transform.position;
            }
            // The first event is treated as the center's own event and dropped, so the center is
            // not morphed with the others. This removal changes the collection that was passed in.
            destroyedEvents.eventsOut.RemoveAt(0);
            // Yielded, so the center is hidden and removed only after every other morph has
            // finished.
            yield return TileMorphHelper.MorphAsSingles(destroyedEvents.eventsOut, boardView);
            centerTile.tile.transform.localScale = Vector3.zero;
            boardView.Board.RemoveTileFromBoard(centerTile);
        }
    }
}
