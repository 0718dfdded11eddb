/*
 * Plays the shuriken booster. For each event tile found on the board it spawns a shuriken 20 units
 * to the right, parents it to that tile and flies it to a jittered point on the tile, with short
 * random pauses between batches. After a final 0.45 second wait, every event collection is morphed
 * as singles with no delay between tiles. The collections, and the events inside each, are
 * shuffled in place after the targets are gathered, so morph order is random while spawn order
 * follows the events.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using static UnityEngine.Object;
using System;
using static GameCore.BlastEngine;

public class BoosterShuriken : Reaction {
    public List<BlastEventCollection> events = new List<BlastEventCollection>();

    public int idxTapped;

    public override IEnumerator DoExecute(IBoardView boardView) {
        List<Transform> positions = new List<Transform>();

        for (int i = 0; i < events.Count; i++) {
            for (int j = 0; j < events[i].eventsOut.Count; j++) {
                var ct = boardView.Board.GetCollectedTileAtPosition1D((int)events[i].eventsOut[j].idx);
                // Events with no collected tile at their index get no shuriken but still take part
                // in the morph.
                if (ct != null) {
                    positions.Add(ct.tile.transform);
                }
            }
        }

        List<GameObject> shurikens = new List<GameObject>();
        events.Shuffle();
        for (int i = 0; i < events.Count; i++) {
            events[i].eventsOut.Shuffle();
        }

        // The first pause comes after a quarter of the targets. After each pause the counter
        // resets to a quarter of the shurikens spawned so far, so pauses grow further apart; with
        // 12 targets they follow the 3rd, 4th, 5th, 7th, 9th and 12th spawn.
        float killTimer = (float)positions.Count / 4;
        for (int i = 0; i < positions.Count; i++) {
            GameObject shurikenClone = Instantiate(boardView.AnimationData.boosterShurikenPrefab);
            Vector3 startPos = positions[i].position;
            startPos.x += UnityEngine.Random.Range(-0f, 0.4f);
            startPos.y += UnityEngine.Random.Range(-0.15f, 0.05f);

            shurikenClone.transform.position = startPos + new Vector3(20f, 0f, 0f);
            shurikens.Add(shurikenClone);

            // Parented to the tile's transform so the shuriken moves with the tile.
            shurikenClone.transform.SetParent(positions[i]);

            CoroutineRunner.Instance.StartCoroutine(MoveShuriken(shurikenClone, startPos, boardView));

            killTimer--;
            if (killTimer <= 0f) {
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.005f, 0.02f));
                killTimer = (float)shurikens.Count / 4;
            }
        }

        yield return new WaitForSeconds(.45f);

        yield return TileMorphHelper.MorphAsSingles(events, boardView, 0f);
    }

    IEnumerator MoveShuriken(GameObject shuriken, Vector3 endPos, IBoardView boardView) {

        Vector3 start = shuriken.transform.position;
        float t = 0f;
        while (t < 1f) {
            shuriken.transform.position = Vector3.Lerp(start, endPos, boardView.AnimationData.Smooth.Evaluate(t));
            // t gains 7 per second, so each flight takes about 0.14 seconds; the final assignment
            // puts the shuriken exactly on its end point.
            t += Time.deltaTime * 7f;
            yield return null;
        }
        shuriken.transform.position = endPos;
        yield return null;
    }

    /// <summary>
    /// Shrinks a shuriken from 0.3 scale to zero over about 0.2 seconds, then destroys it.
    /// </summary>
    IEnumerator RemoveShuriken(GameObject shuriken, IBoardView boardView) {
        float t = 0f;
        while (t < 1f) {
            shuriken.transform.localScale = Vector3.Lerp(Vector3.one * 0.3f, Vector3.zero, boardView.AnimationData.Smooth.Evaluate(t));
            t += Time.deltaTime * 5f;
            yield return null;
        }

        Destroy(shuriken);
        yield return null;
    }
}
