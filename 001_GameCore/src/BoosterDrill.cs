/*
 * Plays the drill booster. A drill effect descends through the tapped tile while a sound plays,
 * and after a fixed 0.9 second wait the events are morphed one tile at a time with a 0.05 second
 * step. The first out event's idx marks the tapped tile, so events must hold at least one entry
 * before DoExecute runs.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using static UnityEngine.Object;
using static GameCore.BlastEngine;

public class BoosterDrill : Reaction {
    int toRemove;
    public BlastEventCollection events = new BlastEventCollection();

    public override IEnumerator DoExecute(IBoardView boardView) {
        CollectedTile tappedTile = boardView.Board.GetCollectedTileAtPosition1D((int)events.eventsOut[0].idx);

        GameObject drillClone = Instantiate(boardView.AnimationData.boosterDrillPrefab);
        Vector3 drillStartPos = tappedTile.tile.transform.position;
        drillStartPos.y += 10f;
        drillClone.transform.position = drillStartPos;
        // Started on the shared runner rather than yielded, so the drill keeps moving while
        // DoExecute waits and morphs tiles.
        CoroutineRunner.Instance.StartCoroutine(MoveDrill(drillClone, boardView));

        SoundManager.Instance.PlaySound("drill", null);
        yield return new WaitForSeconds(.9f);

        yield return TileMorphHelper.MorphAsSingles(events, boardView, .05f);
    }

    IEnumerator MoveDrill(GameObject drill, IBoardView boardView) {
        float t = 0f;
        Vector3 start = drill.transform.position;
        Vector3 end = start;
        end.y -= 25f;
        while (t < 1f) {
            drill.transform.position = Vector3.Lerp(start, end, boardView.AnimationData.Smooth.Evaluate(t));
            // t gains 0.4 per second, so the 25-unit descent takes about 2.5 seconds and outlasts
            // the 0.9 second wait.
            t += Time.deltaTime * 0.4f;
            yield return null;
        }
        Destroy(drill);
    }
}
