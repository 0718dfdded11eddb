/*
 * Animates a reshuffle when no moves are left. Shuffle events from every collection are flattened
 * in order. After a 0.5 s pause, the shuffle sound and HandleChangedTiles, each event's two cells
 * swap positions one after another, with SortLists called before each swap.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    public class ShuffleNoMoreMoves : Reaction
    {
        private ParticleSystem particles;

        public List<BlastEventCollection> shuffleEvents = new List<BlastEventCollection>();

        public override IEnumerator DoExecute(IBoardView boardView)
        {
            List<EventOut> shuffles = shuffleEvents.SelectMany((BlastEventCollection x) => x.eventsOut).ToList();
            yield return new WaitForSeconds(0.5f);
            SoundManager.Instance.PlaySound("shuffle_01");
            boardView.Board.HandleChangedTiles();
            // Swaps are awaited one at a time, so the total duration grows with the number of
            // events, about a quarter second each.
            for (int i = 0; i < shuffles.Count; i++)
            {
                boardView.Board.SortLists();
                yield return LerpSingleTileShuffle(shuffles[i], boardView);
            }
        }

        /// <summary>
        /// Both tiles are fetched by index and start from their grid positions, not from their
        /// current transforms. A null tile is skipped, so a swap with a cell that has no collected
        /// tile just moves the other one.
        /// </summary>
        private IEnumerator LerpSingleTileShuffle(EventOut ev, IBoardView boardView)
        {
            CollectedTile tile = boardView.Board.GetCollectedTileAtPosition1D((int)ev.idx);
            CollectedTile otherTile = boardView.Board.GetCollectedTileAtPosition1D((int)ev.idx_swap_with);
            Vector3 otherTileStart = EngineUtility.IndexToPosition((int)ev.idx_swap_with, boardView.Board.level.width);
            Vector3 tileStart = EngineUtility.IndexToPosition((int)ev.idx, boardView.Board.level.width);
            // t advances by 4 × deltaTime, so the lerp takes about 0.25 s, eased by
            // AnimationData.Smooth.
            for (float t = 0f; t < 1f; t += Time.deltaTime * 4f)
            {
                if (otherTile != null)
                {
                    otherTile.Position = Vector3.Lerp(otherTileStart, tileStart, boardView.AnimationData.Smooth.Evaluate(t));
                }
                if (tile != null)
                {
                    tile.Position = Vector3.Lerp(tileStart, otherTileStart, boardView.AnimationData.Smooth.Evaluate(t));
                }
                yield return null;
            }
            // The loop exits before t reaches 1, so positions are snapped to the exact targets
            // here.
            if (otherTile != null)
            {
                otherTile.Position = tileStart;
            }
            if (tile != null)
            {
                tile.Position = otherTileStart;
            }
            yield return null;
        }

        /// <summary>
        /// Sweeps the particles horizontally from x = 15 to x = -10, keeping y and z, over roughly
        /// 1.33 s (1 / 0.75).
        /// </summary>
        private IEnumerator MoveParticles(IBoardView boardView)
        {
            Vector3 startPos = particles.transform.position;
            startPos.x = 15f;
            Vector3 endPos = startPos;
            endPos.x = -10f;
            for (float t = 0f; t < 1f; t += Time.deltaTime * 0.75f)
            {
                particles.transform.position = Vector3.Lerp(startPos, endPos, boardView.AnimationData.Smooth.Evaluate(t));
                yield return null;
            }
        }

        /// <summary>
        /// Stops emission after 1 s. WaitToKillParticles destroys the object after 3 s, counted
        /// from when each coroutine is started.
        /// </summary>
        private IEnumerator WaitToStopParticles()
        {
            yield return new WaitForSeconds(1f);
            particles.Stop();
        }

        private IEnumerator WaitToKillParticles()
        {
            yield return new WaitForSeconds(3f);
            Object.Destroy(particles.gameObject);
            yield return null;
        }
    }
}
