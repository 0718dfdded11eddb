/*
 * Runs board reactions as coroutines, each of which Execute brackets with an isDone flag.
 * ReactionCollection starts its reactions in parallel on the shared runner, optionally staggered,
 * and finishes when every one has reported done. RemoveAcorn plays an acorn that sends particle
 * trails to the other tiles in its event list and then morphs or removes them, while
 * RemoveAcornAll destroys tiles in rings around the acorn, one ring at a time. Both acorn
 * reactions drive MorphSingle directly for the per-tile changes and remove the acorn from the
 * board at the end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    public abstract class Reaction
    {
        public bool isDone;

        /// <summary>
        /// isDone is set only through this wrapper; a reaction whose DoExecute is run directly
        /// never reports done.
        /// </summary>
        public IEnumerator Execute(IBoardView boardView)
        {
            isDone = false;
            yield return DoExecute(boardView);
            isDone = true;
        }

        public abstract IEnumerator DoExecute(IBoardView boardView);
    }

    public class ReactionCollection : Reaction
    {
        List<Reaction> reactionsToRun = new List<Reaction>();
        public float delayBetween;

        public override IEnumerator DoExecute(IBoardView boardView)
        {
            for(int i = 0; i < reactionsToRun.Count;i++)
            {
                // Each child is started through Execute, not DoExecute, because the final wait
                // relies on its isDone flag.
                CoroutineRunner.Instance.StartCoroutine(reactionsToRun[i].Execute(boardView));

                if (delayBetween > 0)
                {
                    yield return new WaitForSeconds(delayBetween);
                }
            }
            // With an empty list this ends at once, because All is true on no elements.
            yield return new WaitUntil(() => reactionsToRun.All(x => x.isDone));
        }

        public void Add(Reaction reaction)
        {
            reactionsToRun.Add(reaction);
        }
    }

    public class RemoveAcorn : Reaction
    {
        /// <summary>
        /// The first event is the acorn itself; every later event is a tile that receives a trail.
        /// </summary>
        public BlastEventCollection destroyedEvents = new BlastEventCollection();
        private List<CollectedTile> tilesToTrailTo;

        private CollectedTile acorn;

        /// <summary>
        /// Counts trails still outstanding; only the non-remove mode waits for it to reach zero.
        /// </summary>
        private int toFinish;

        /// <summary>
        /// Read by the same index as the trails, so when set it needs at least as many entries as
        /// there are trail targets.
        /// </summary>
        public List<MorphSingle> morphsOnTrailFinished;

        public bool remove = true;
        
        public override IEnumerator DoExecute(IBoardView boardView)
        {
            tilesToTrailTo = new List<CollectedTile>();
            // Starts at 1 to skip the acorn's own event, and skips events with no tile at their
            // index.
            for (int i = 1; i < destroyedEvents.eventsOut.Count; i++)
            {
                CollectedTile tile = boardView.Board.GetCollectedTileAtPosition1D((int)destroyedEvents.eventsOut[i].idx);
                if (tile != null)
                {
                    tilesToTrailTo.Add(tile);
                    toFinish++;
                }
            }
            acorn = boardView.Board.GetCollectedTileAtPosition1D((int)destroyedEvents.eventsOut[0].idx);

            if (PieceHelper.IsBubbleMorph(destroyedEvents.eventsOut[0]))
            {
                CoroutineRunner.Run(new RemoveBubble {ev = destroyedEvents.eventsOut[0]}.DoExecute(boardView));
            }

            GameObject explode = MonoBehaviour.Instantiate(boardView.AnimationData.acornExplodeParticles);
            explode.transform.position = acorn.tile.transform.position;
            acorn.tile.Animator.SetTrigger("Explode");

            if (remove)
            {
                BoardSounds.Play("acorn_01");
            }

            List<ParticleSystem> particles = new List<ParticleSystem>(30);
            for (int i = 0; i < tilesToTrailTo.Count; i++)
            {
                GameObject trail = MonoBehaviour.Instantiate(boardView.AnimationData.acornTrailParticles);
                trail.transform.position = acorn.tile.transform.position;
                particles.Add(trail.GetComponent<ParticleSystem>());
            }

            // Trails run on the shared runner so that the removal delay below counts from when
            // they start.
            Singleton<CoroutineRunner>.Instance.StartCoroutine(SetTrails(particles, tilesToTrailTo, boardView));

            if (remove)
            {
                yield return new WaitForSeconds(boardView.AnimationData.acornRemoveDelay);
                // In remove mode, every event, the acorn's included, is morphed in order after a
                // fixed delay rather than when the trails land.
                yield return TileMorphHelper.MorphAsSingles(destroyedEvents.eventsOut, boardView, 0);
            }
            else
            {
                // In the other mode, this waits for every trail to land and run its morph.
                yield return new WaitUntil(()=>toFinish == 0);
            }


            // The acorn's shrink animation is detached, while the board removal below happens at
            // once.
            Singleton<CoroutineRunner>.Instance.StartCoroutine(RemoveTile(acorn, boardView));
            MonoBehaviour.Destroy(explode);

            if (remove)
            {
                for (int i = 0; i < tilesToTrailTo.Count; i++)
                {
                    boardView.Board.RemoveTileFromBoard(tilesToTrailTo[i]);
                }
            }

            boardView.Board.RemoveTileFromBoard(acorn);
        }

        IEnumerator SetTrails(List<ParticleSystem> particles, List<CollectedTile> tiles, IBoardView boardView)
        {
            int i = 0;
            while (i < particles.Count)
            {
                if (morphsOnTrailFinished != null)
                {
                    Singleton<CoroutineRunner>.Instance.StartCoroutine(SetTrail(particles[i], tiles[i], boardView,
                        morphsOnTrailFinished[i]));
                }
                else
                {
                    Singleton<CoroutineRunner>.Instance.StartCoroutine(SetTrail(particles[i], tiles[i], boardView));

                }
               

                // Trails launch 0.01 seconds apart so they do not all leave in the same frame.
                yield return new WaitForSeconds(0.01f);
                i++;
            }
        }

        IEnumerator SetTrail(ParticleSystem particle, CollectedTile end, IBoardView boardView, Reaction morph = null)
        {
            Vector3 start = particle.transform.position;
            particle.Play();
            float t = 0;
            while (t < 1)
            {
                particle.transform.position = Vector3.Lerp(start, end.tile.transform.position, boardView.AnimationData.Smooth.Evaluate(t));
                // Advancing t by three times the frame time makes the flight last about a third of
                // a second, eased by the Smooth curve.
                t += Time.deltaTime * 3;
                yield return null;
            }

            GameObject tinyExplode = MonoBehaviour.Instantiate(boardView.AnimationData.arrowParticlesOnHit);
            tinyExplode.transform.position = end.tile.transform.position;
            if (morph != null)
            {
                // The morph is run through DoExecute and awaited here, so toFinish falls only
                // after it finishes.
                yield return morph.DoExecute(boardView);
            }

            if (remove == false)
            {
                toFinish--;
            }

            // Particles are kept for a second after the hit before being destroyed.
            yield return new WaitForSeconds(1);
            MonoBehaviour.Destroy(particle.gameObject);
            MonoBehaviour.Destroy(tinyExplode);
        }

        IEnumerator RemoveTiles(List<CollectedTile> tiles, IBoardView boardView)
        {
            int i = 0;
            while (i < tiles.Count)
            {
                Singleton<CoroutineRunner>.Instance.StartCoroutine(RemoveTile(tiles[i], boardView));

                yield return new WaitForSeconds(0.01f);
                i++;
            }
        }

        IEnumerator RemoveTile(CollectedTile tile, IBoardView boardView)
        {
            GameObject particles = MonoBehaviour.Instantiate(boardView.AnimationData.arrowParticlesOnHit);
            particles.transform.position = tile.tile.transform.position;

            float t = 0;
            while (t < 1)
            {
                tile.tile.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, boardView.AnimationData.Smooth.Evaluate(t));
                // At seven times the frame time, the shrink takes about a seventh of a second; the
                // scale is then set to zero exactly, since the loop can stop short of it.
                t += Time.deltaTime * 7;
                yield return null;
            }

            tile.tile.transform.localScale = Vector3.zero;

            if (remove)
            {
                toFinish--;
            }

            yield return new WaitForSeconds(1);
            MonoBehaviour.Destroy(particles);
        }
    }

    public class RemoveAcornAll : Reaction
    {
        public List<BlastEventCollection> destroyedEvents = new List<BlastEventCollection>();

        public int acornIdx;

        private List<CollectedTile> tilesToTrailTo = new List<CollectedTile>();
        private List<EventOut> destroys = new List<EventOut>();

        private CollectedTile acorn;
        
        public override IEnumerator DoExecute(IBoardView boardView)
        {
            // Groups the destroyed events into rings around the acorn's index; each inner list is
            // played together.
            List<List<EventOut>> eventsSorted = ConcentricCircles.SortEvents(acornIdx, destroyedEvents, boardView);

            acorn = boardView.Board.GetCollectedTileAtPosition1D(acornIdx);

            GameObject acornGather = MonoBehaviour.Instantiate(boardView.AnimationData.acornAcornGathering);
            acornGather.transform.position = acorn.tile.transform.position;
            acorn.tile.Animator.SetTrigger("Explode");
            BoardSounds.Play("acornAcorn");

            // Ring removal starts only after the acorn's gathering effect has played for the
            // removal delay.
            yield return new WaitForSeconds(boardView.AnimationData.acornRemoveDelay);

            // Detached, so the acorn is removed from the board one second later whether or not the
            // outer rings have finished.
            Singleton<CoroutineRunner>.Instance.StartCoroutine(RemoveTiles(eventsSorted, boardView));

            GameObject explosion = MonoBehaviour.Instantiate(boardView.AnimationData.acornAcornExplosion);
            explosion.transform.position = acorn.tile.transform.position;

            yield return new WaitForSeconds(1);
            boardView.Board.RemoveTileFromBoard(acorn);
        }

        IEnumerator RemoveTiles(List<List<EventOut>> events, IBoardView boardView)
        {
            int i = 0;
            
            while (i < events.Count)
            {
                int j = 0;
                for (j = 0; j < events[i].Count; j++)
                {
                    Singleton<CoroutineRunner>.Instance.StartCoroutine(RemoveTile(events[i][j], boardView));
                }

                // Rings are spaced by acornRingDelay, with every tile in a ring started in the
                // same frame.
                yield return new WaitForSeconds(boardView.AnimationData.acornRingDelay);

                i++;
            }
        }

        IEnumerator RemoveTile(EventOut ev, IBoardView boardView)
        {
            GameObject particles = MonoBehaviour.Instantiate(boardView.AnimationData.arrowParticlesOnHit);
            // Positions come from the event's 1D index and the board width, since the tile may
            // have no view object.
            particles.transform.position = EngineUtility.IndexToPosition((int)ev.idx, boardView.Board.level.width);
            
            // Forced to wait so the particle timer below starts after the morph animation ends.
            yield return new MorphSingle() {ev = ev, shouldWait = true}.DoExecute(boardView);

            yield return new WaitForSeconds(1);
            MonoBehaviour.Destroy(particles);
        }
    }
}
