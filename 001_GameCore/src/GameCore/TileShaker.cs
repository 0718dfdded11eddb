/*
 * Makes the tiles around a center cell jolt away from it and settle back. Shake starts one
 * ShakeTile for each tile in every ring that ConcentricCircles.GetAll returns for the center's
 * index, all at once. It returns after one frame without waiting for them.
 */
using static GameCore.BlastEngine;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace GameCore
{
    public static class TileShaker
    {
        public static IEnumerator Shake(CollectedTile center, IBoardView boardView, bool big = false)
        {
            var circles = ConcentricCircles.GetAll(EngineUtility.PositionToIndex(center.Position, boardView.Board.level.width), boardView);
            for (int i = 0; i < circles.Count; i++)
            {
                for (int j = 0; j < circles[i].Count; j++)
                {
                    CoroutineRunner.Run(ShakeTile(circles[i][j], center, boardView, big));
                }
            }
            yield return null;
        }
       

        public static IEnumerator ShakeTile(CollectedTile tileToMove, CollectedTile bomb, IBoardView boardView, bool big = false)
        {
            // A random start delay of up to 0.04 s per tile staggers neighboring tiles.
            yield return new WaitForSeconds(Random.Range(0, 0.04f));
            float shakeScale = 1;
            if(big)
            {
                shakeScale = shakeScale * 1.7f;
            }
            var dir = tileToMove.Position - bomb.Position;

            dir.Normalize();

            float t = 0;
            while (t < 1)
            {
                if(tileToMove.tile != null && tileToMove.tile.current != null)
                    tileToMove.tile.current.transform.localPosition = Vector3.zero + dir * shakeScale * boardView.AnimationData.BombShake.Evaluate(t);

                t += Time.deltaTime;
                yield return null;
            }
            if (tileToMove.tile != null && tileToMove.tile.current != null)
                tileToMove.tile.current.transform.localPosition = Vector3.zero;
        }
    }
}
