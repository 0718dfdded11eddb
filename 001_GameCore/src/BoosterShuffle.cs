/*
 * Animates a shuffle booster by swapping tile pairs. Events from all collections are flattened and
 * merged so that chained swaps become one move. A particle sweep then crosses the board, and each
 * merged pair lerps its two tiles into each other's places in its own coroutine, staggered by
 * small random delays. The particle object sits in a field shared by the sweep and the cleanup
 * coroutine, and is destroyed three seconds after the one second wait that ends DoExecute.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using static UnityEngine.Object;
using static GameCore.BlastEngine;
using System.Linq;

public class BoosterShuffle : Reaction {
    public List<BlastEventCollection> shuffleEvents = new List<BlastEventCollection>();
    GameObject particles;


    public override IEnumerator DoExecute(IBoardView boardView) {
        List<EventOut> shufflesDirty = shuffleEvents.SelectMany(x => x.eventsOut).ToList();
        List<EventOut> shufflesCleaned = new List<EventOut>();

        for (int i = 0; i < shufflesDirty.Count; i++) {
            // If a kept event already swaps into this event's source, that kept event takes over
            // this event's target instead of a new entry being added. Example: 3→7 followed by
            // 7→12 becomes a single 3→12.
            if (shufflesCleaned.Exists((x) => x.idx_swap_with == shufflesDirty[i].idx)) {
                int indexToRemove = shufflesCleaned.FindIndex((x) => x.idx_swap_with == shufflesDirty[i].idx);
                EventOut temp = shufflesCleaned[indexToRemove];
                temp.idx_swap_with = shufflesDirty[i].idx_swap_with;
                shufflesCleaned[indexToRemove] = temp;
            } else {
                shufflesCleaned.Add(shufflesDirty[i]);
            }
        }

        particles = Instantiate(boardView.AnimationData.boosterShufflePrefab);
        CoroutineRunner.Instance.StartCoroutine(MoveParticles(boardView));

        var results = shufflesCleaned.OrderBy(x => EngineUtility.Coordinate1DTo2D(boardView.Board.level.width, (int)x.idx)[1]);
        SoundManager.Instance.PlaySound("shuffle_01", null);
        yield return new WaitForSeconds(.35f);
        for (int i = 0; i < shufflesCleaned.Count; i++) {
            CoroutineRunner.Instance.StartCoroutine(LerpSingleTileShuffle(shufflesCleaned[i], boardView));
            // Each pair starts 0.01 to 0.05 seconds after the previous one, so the tiles don't all
            // begin moving in the same frame.
            yield return new WaitForSeconds(Random.Range(0.01f, 0.05f));
        }

        yield return WaitToStopParticles();
        CoroutineRunner.Instance.StartCoroutine(WaitToKillParticles());
    }

    /// <summary>
    /// Moves both tiles of one pair at once along the Smooth curve for about one second, as t gains
    /// one per second. Each tile is then snapped exactly onto the other's start position, removing
    /// whatever the last frame's step left over.
    /// </summary>
    IEnumerator LerpSingleTileShuffle(EventOut ev, IBoardView boardView) {
        CollectedTile tile = boardView.Board.GetCollectedTileAtPosition1D((int)ev.idx);
        CollectedTile othertile = boardView.Board.GetCollectedTileAtPosition1D((int)ev.idx_swap_with);

        Vector3 otherTileStart = othertile.Position;
        Vector3 otherTileEnd = tile.Position;

        Vector3 tileStart = tile.Position;
        Vector3 tileEnd = otherTileStart;

        float t = 0f;
        while (t < 1f) {
            othertile.Position = Vector3.Lerp(otherTileStart, otherTileEnd, boardView.AnimationData.Smooth.Evaluate(t));
            tile.Position = Vector3.Lerp(tileStart, tileEnd, boardView.AnimationData.Smooth.Evaluate(t));
            t += Time.deltaTime;
            yield return null;
        }

        othertile.Position = tileStart;
        tile.Position = otherTileStart;
        yield return null;
    }

    /// <summary>
    /// Sweeps the particles from x = 15 to x = -15, keeping their spawn y and z; t gains 0.5 per
    /// second, so the sweep takes about two seconds.
    /// </summary>
    IEnumerator MoveParticles(IBoardView boardView) {
        Vector3 startPos = particles.transform.position;
        startPos.x = 15;

        Vector3 endPos = startPos;
        endPos.x = -15;

        float t = 0f;
        while (t < 1f) {
            particles.transform.position = Vector3.Lerp(startPos, endPos, boardView.AnimationData.Smooth.Evaluate(t));
            t += Time.deltaTime * .5f;
            yield return null;
        }
    }

    IEnumerator WaitToStopParticles() {
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Waits three seconds so running particles can play out before the object is destroyed.
    /// </summary>
    IEnumerator WaitToKillParticles() {
        yield return new WaitForSeconds(3f);
        Destroy(particles.gameObject);
        yield return null;
    }
}
