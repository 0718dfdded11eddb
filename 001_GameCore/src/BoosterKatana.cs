/*
 * Plays the katana booster. A sword effect sweeps left across the tapped tile while the events are
 * morphed in reverse order with a 0.015 second step. About 1.5 seconds after starting, the sword
 * coroutine dispatches "Sword Fly Done" and then destroys the sword. eventsOut[0] gives the tapped
 * tile and is read before the list is reversed.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using static UnityEngine.Object;
using System;
using MidaVel.Plugin.Backend;
using static GameCore.BlastEngine;

public class BoosterKatana : Reaction {
    int toRemove;
    public BlastEventCollection events = new BlastEventCollection();

    public override IEnumerator DoExecute(IBoardView boardView) {
        CollectedTile tappedTile = boardView.Board.GetCollectedTileAtPosition1D((int)events.eventsOut[0].idx);

        GameObject swordClone = Instantiate(boardView.AnimationData.boosterKatanaPrefab);
        Vector3 swordStartPos = tappedTile.tile.transform.position;
        swordStartPos.x += 10f;
        swordStartPos.y -= 2f;
        swordClone.transform.position = swordStartPos;
        // Reversed after the tapped tile is read, so morphs run from the last event to the first;
        // this reverses the stored collection itself.
        events.eventsOut.Reverse();
        CoroutineRunner.Instance.StartCoroutine(MoveKatana(swordClone, boardView));

        yield return new WaitForSeconds(.1f);

        yield return TileMorphHelper.MorphAsSingles(events, boardView, .015f);
    }

    IEnumerator MoveKatana(GameObject sword, IBoardView boardView) {
        float t = 0f;
        Vector3 start = sword.transform.position;
        Vector3 end = start;
        end.x -= 15f;

        while (t < 1f) {
            sword.transform.position = Vector3.Lerp(start, end, boardView.AnimationData.Smooth.Evaluate(t));
            // t gains 2 per second, so the 15-unit sweep takes about half a second, and a further
            // one second pause comes before the notification.
            t += Time.deltaTime * 2f;
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        Notifications.Instance.Dispatch("Sword Fly Done", null);
        Destroy(sword);
    }
}
