/*
 * Plays the removal animation for a group of destroyed tiles. If no tile list was supplied, it
 * builds one from the destroyed events. It then triggers the first tile's "Explode" animation,
 * waits `acornRemoveDelay`, and starts a shrink of that tile with hit particles on the shared
 * coroutine runner. Finally it takes every listed tile off the board. The shrink is started rather
 * than awaited, so the board removal happens right away while the shrink is still running.
 */
using System.Collections;
using System.Collections.Generic;
using static GameCore.BlastEngine;
using UnityEngine;
using static UnityEngine.Object;

namespace GameCore
{
    public class RemoveAcornSpecial : Reaction
    {
        /// <summary>
        /// Read only when `tilesToRemove` is null at execution time.
        /// </summary>
        public BlastEventCollection destroyedEvents = new BlastEventCollection();
        public List<List<EventOut>> destroys = new List<List<EventOut>>();
        /// <summary>
        /// A list set before execution is used as is and skips the event lookup. Element 0 is
        /// always treated as the acorn.
        /// </summary>
        public List<CollectedTile> tilesToRemove;
        private CollectedTile acorn;

        public override IEnumerator DoExecute(IBoardView boardView)
        {
            // Events whose index has no collected tile are skipped, so the list can be shorter
            // than the event list.
            if (tilesToRemove == null)
            {
                tilesToRemove = new List<CollectedTile>();
                for (int i = 0; i < destroyedEvents.eventsOut.Count; i++)
                {
                    var collectedTile = boardView.Board.GetCollectedTileAtPosition1D((int)destroyedEvents.eventsOut[i].idx);
                    if (collectedTile != null)
                    {
                        tilesToRemove.Add(collectedTile);
                    }
                }
            }
            
            // Precondition: at least one tile, because indexing an empty list throws.
            acorn = tilesToRemove[0];
            acorn.tile.Animator.SetTrigger("Explode");
            yield return new WaitForSeconds(boardView.AnimationData.acornRemoveDelay);
            // Started on the runner instead of yielded, so the removal loop below runs immediately
            // while the shrink continues on later frames.
            Singleton<CoroutineRunner>.Instance.StartCoroutine(RemoveTile(acorn, boardView));
            for (int i = 0; i < tilesToRemove.Count; i++)
            {
                boardView.Board.RemoveTileFromBoard(tilesToRemove[i]);
            }
        }

        /// <summary>
        /// Starts each tile's shrink in turn, `arrowRemoveTilesDelay` apart, without waiting for
        /// any shrink to end.
        /// </summary>
        IEnumerator RemoveTiles(List<CollectedTile> tiles, IBoardView boardView)
        {
            for (int i = 0; i < tiles.Count; i++)
            {
                Singleton<CoroutineRunner>.Instance.StartCoroutine(RemoveTile(tiles[i], boardView));
                yield return  new WaitForSeconds(boardView.AnimationData.arrowRemoveTilesDelay);
            }
        }

        /// <summary>
        /// The tile's scale goes from 1 to 0 along the `Smooth` curve while t advances by
        /// deltaTime×7, about 1/7 s in all. The scale is then forced to zero because the last step
        /// may stop short. The particles are destroyed one second after that.
        /// </summary>
        private IEnumerator RemoveTile(CollectedTile tile, IBoardView boardView)
        {
            var particles = GameObject.Instantiate(boardView.AnimationData.arrowParticlesOnHit);
            particles.transform.position = tile.tile.transform.position;
            var t = 0f;
            while (t < 1f)
            {
                tile.tile.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, boardView.AnimationData.Smooth.Evaluate(t));
                t += Time.deltaTime * 7;
                yield return null;
            }
            tile.tile.transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(1f);
            Destroy(particles);
        }
    }
}
