/*
 * Plays the wrecking ball booster. A squirrel effect appears at the tapped tile and starts its
 * animation trigger. After one second the tapped tile shakes, the squirrel's particles play, and
 * the event tiles are morphed as singles if willRemove is set. One second later "Wrecking Ball
 * Done" is dispatched and the squirrel destroyed, whether or not tiles were removed.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using static UnityEngine.Object;
using MidaVel.Plugin.Backend;

public class BoosterWreckingBall : Reaction {
    int toRemove;
    public BlastEventCollection events = new BlastEventCollection();
    /// <summary>
    /// When false, the effect and the notification still play but no event tiles are morphed.
    /// </summary>
    public bool willRemove = true;

    public override IEnumerator DoExecute(IBoardView boardView) {
        CollectedTile tappedTile = boardView.Board.GetCollectedTileAtPosition1D((int)events.eventsOut[0].idx);

        GameObject squirrel = GameObject.Instantiate(boardView.AnimationData.constructionWorkerSquirrel);
        squirrel.transform.position = tappedTile.tile.transform.position;
        squirrel.GetComponentInChildren<Animator>().SetTrigger("Powerup_WreckingBall");

        SoundManager.Instance.PlaySound("wreckingBall", null);
        yield return new WaitForSeconds(1f);

        // The shake runs in its own coroutine, so the morph below starts without waiting for it.
        CoroutineRunner.Run(TileShaker.Shake(tappedTile, boardView, true));

        squirrel.GetComponentInChildren<ParticleSystem>().Play();

        
        CoroutineRunner.Run(RemoveSquirrel(squirrel, boardView));

        if (willRemove) {
            yield return TileMorphHelper.MorphAsSingles(events, boardView, .015f);
        }
    }

    /// <summary>
    /// Shrinks a tile from full scale to zero over about a third of a second, then decrements
    /// toRemove.
    /// </summary>
    IEnumerator PlayRemoveAnimationForTile(CollectedTile collectedTile, IBoardView boardView) {
        float t = 0f;
        while (t < 1f) {
            collectedTile.tile.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, boardView.AnimationData.Smooth.Evaluate(t));
            t += Time.deltaTime * 3f;
            yield return null;
        }

        collectedTile.tile.transform.localScale = Vector3.zero;
        toRemove--;
        yield return null;
    }

    IEnumerator RemoveSquirrel(GameObject squirrel, IBoardView boardView) {
        Vector3 squirrlStart = squirrel.transform.position;
        Vector3 squirrlEnd = squirrlStart;
        squirrlEnd.y += 13f;
        yield return new WaitForSeconds(1f);
        Notifications.Instance.Dispatch("Wrecking Ball Done", null);
        Destroy(squirrel);
        yield return null;
    }
}
