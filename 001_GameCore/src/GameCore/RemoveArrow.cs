/*
 * Animates a rocket clearing a line. It uses the arrow tile it was given, or looks one up from the
 * first destroyed event. If that event is a bubble morph, it also starts a bubble removal. When
 * the tile's first child is a "PowerTile_Arrow" prefab, the arrow explodes and its two halves fly
 * apart. The destroyed events are sorted by index, split around the trigger position, and morphed
 * as two outward waves. Otherwise all events are morphed at once. In both branches the arrow tile
 * is removed from the board at the end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameCore.BlastEngine;
using UnityEngine;
using static UnityEngine.Object;

namespace GameCore
{
    public class RemoveArrow : Reaction
    {
        public List<EventOut> destroyedEvents = new List<EventOut>();
        public CollectedTile arrow;
        private List<EventOut> firstHalfEvents;
        private List<EventOut> secondHalfEvents;
        /// <summary>
        /// Stays true when the caller supplied `arrow`. It becomes false when the arrow is looked
        /// up from `destroyedEvents[0]`, and then the center event is left out of both waves.
        /// </summary>
        private bool arrowWasAddedFromOutside = true;
        
        public override IEnumerator DoExecute(IBoardView boardView)
        {
            // With no events there is nothing to animate and no arrow to find.
            if (destroyedEvents.Count == 0)
            {
                yield break;
            }
            
            if (arrow == null)
            {
                arrow = boardView.Board.GetCollectedTileAtPosition1D((int)destroyedEvents[0].idx);
                arrowWasAddedFromOutside = false;
            }
            
            // The index lookup can find no tile, and then the reaction ends without doing
            // anything.
            if (arrow == null)
            {
                yield break;
            }
            
            if (PieceHelper.IsBubbleMorph(destroyedEvents[0]))
            {
                CoroutineRunner.Run(new RemoveBubble {ev = destroyedEvents[0]}.DoExecute(boardView));
            }
            
            // Expected hierarchy: child 0 → child 0 → children 0 and 1, which are the two halves
            // sent flying.
            if (arrow.tile.transform.GetChild(0).name.StartsWith("PowerTile_Arrow"))
            {
                var half = arrow.tile.transform.GetChild(0).GetChild(0).GetChild(0);
                var half2 = arrow.tile.transform.GetChild(0).GetChild(0).GetChild(1);
                var particles1 = GameObject.Instantiate(boardView.AnimationData.arrowParticles, half);
                var particles2 = GameObject.Instantiate(boardView.AnimationData.arrowParticles, half2);
                arrow.tile.Animator.SetTrigger("Explode");
                BoardSounds.Play("rocket_01");
                yield return new WaitForSeconds(0.15f);
                Singleton<CoroutineRunner>.Instance.StartCoroutine(MoveArrowHalf(half, boardView));
                Singleton<CoroutineRunner>.Instance.StartCoroutine(MoveArrowHalf(half2, boardView));

                // Sorting by board index puts the events in line order, so the split below can
                // find where the trigger sits.
                destroyedEvents = destroyedEvents.OrderBy(x => x.idx).ToList();
                
                var center = 0;
                var hasTheCenter = false;
                // `center` is the first event whose idx is at least its `changed_by_idx`. Example:
                // indices 3,4,5,6,7 that all have `changed_by_idx` 5 give center 2. The first half
                // is then [3,4], reversed to [4,3]. The second half is [5,6,7] when the arrow was
                // supplied, or [6,7] when it was looked up.
                for (var i = 0; i < destroyedEvents.Count; i++)
                {
                    if (destroyedEvents[i].idx >= destroyedEvents[i].changed_by_idx)
                    {
                        center = i;
                        hasTheCenter = true;
                        break;
                    }
                }

                // If no event reaches the trigger index, the last event becomes the center.
                if (!hasTheCenter)
                {
                    center = destroyedEvents.Count - 1;
                }
                
                if (center < destroyedEvents.Count)
                {
                    firstHalfEvents = destroyedEvents.GetRange(0, center);
                }
                if (arrowWasAddedFromOutside)
                {
                    secondHalfEvents = destroyedEvents.GetRange(center, destroyedEvents.Count - center);
                }
                else
                {
                    secondHalfEvents = destroyedEvents.GetRange(center + 1, destroyedEvents.Count - center - 1);
                }
                // Reversing makes the first wave run from the arrow outward, matching the second.
                firstHalfEvents.Reverse();
                Singleton<CoroutineRunner>.Instance.StartCoroutine(TileMorphHelper.MorphAsSingles(firstHalfEvents, boardView, boardView.AnimationData.arrowRemoveTilesDelay,  false, boardView.AnimationData.arrowParticlesOnHit));
                Singleton<CoroutineRunner>.Instance.StartCoroutine(TileMorphHelper.MorphAsSingles(secondHalfEvents, boardView, boardView.AnimationData.arrowRemoveTilesDelay, false, boardView.AnimationData.arrowParticlesOnHit));
                // The wait covers the longer wave at 0.08 s per tile. Example: halves of 4 and 2
                // wait 0.32 s, then a further `removeSpeed`.
                var max = Mathf.Max(firstHalfEvents.Count, secondHalfEvents.Count);
                yield return new WaitForSeconds(0.08f * max);
                yield return new WaitForSeconds(boardView.AnimationData.removeSpeed);
                // Run detached, so this reaction does not wait the two seconds before removing the
                // arrow.
                CoroutineRunner.Run(WaitToDestroyParticles(particles1, particles2));
            }
            else
            {
                Debug.Log("Didn't find arrow");
                Singleton<CoroutineRunner>.Instance.StartCoroutine(TileMorphHelper.MorphAsSingles(destroyedEvents, boardView));
            }
            boardView.Board.RemoveTileFromBoard(arrow);
        }

        private IEnumerator WaitToDestroyParticles(GameObject p1, GameObject p2)
        {
            yield return new WaitForSeconds(2f);
            Destroy(p1);
            Destroy(p2);
        }

        /// <summary>
        /// Moves a half 13 units along the direction named by its transform. It finishes after
        /// about 1/`arrowSpeed` seconds. The null checks stop the motion if the half is destroyed
        /// mid-flight.
        /// </summary>
        IEnumerator MoveArrowHalf(Transform arrowHalf, IBoardView boardView)
        {
            if (arrowHalf == null) yield break;
            var t = 0f;
            var dir = Direction(arrowHalf);
            dir *= 13;
            var endPos = arrowHalf.position + dir;
            var startPos = arrowHalf.position;
            while (t < 1)
            {
                if (arrowHalf == null) yield break;
                arrowHalf.transform.position = Vector3.Lerp(startPos, endPos, t);
                t += Time.deltaTime * boardView.AnimationData.arrowSpeed;
                yield return null;
            }
        }
       
        /// <summary>
        /// Starts each tile's shrink in turn, `arrowRemoveTilesDelay` apart, without waiting for
        /// each shrink to finish.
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
        /// Shrinks over about 1/7 s along `Smooth`, then forces the scale to zero and destroys the
        /// particles one second later.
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

        /// <summary>
        /// Maps the half's name to a unit direction. An unknown name gives zero, so that half stays
        /// in place. A null transform gives (1,1,1).
        /// </summary>
        private Vector3 Direction(Transform arrowHalf)
        {
            if (arrowHalf == null) return Vector3.one;
            switch (arrowHalf.name)
            {
                case "Right":
                    return Vector3.right;
                case "Left":
                    return Vector3.left;
                case "Top":
                    return Vector3.up;
                case "Bottom":
                    return -Vector3.up;
                default:
                    return Vector3.zero;
            }
        }

    }
}
