/*
 * Pops the bubble overlay at ev.idx without holding up the caller: DoExecute hands the animation
 * to the CoroutineRunner singleton and finishes after one frame. The piece is looked up before the
 * 0.1 s delay, then hidden by zero scale and morphed via MorphOverlay. A particle object is placed
 * at the piece's position and destroyed one second later.
 */
using System.Collections;
using CoreUtilities;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    public class RemoveBubble : Reaction
    {
        public EventOut ev;

        public override IEnumerator DoExecute(IBoardView boardView)
        {
            Piece piece = (Piece)boardView.Board.cellOverlays[(int)ev.idx];
            Singleton<CoroutineRunner>.Instance.StartCoroutine(PlayRemoveAnimationForTile(piece, ev, boardView));
            yield return null;
        }

        private IEnumerator PlayRemoveAnimationForTile(Piece piece, EventOut ev, IBoardView boardView)
        {
            yield return new WaitForSeconds(0.1f);
            piece.transform.localScale = Vector3.zero;
            GameObject g = Object.Instantiate(boardView.AnimationData.bubbleParticles);
            BoardSounds.Play("bubble_01");
            boardView.Board.MorphOverlay(piece, ev);
            g.transform.position = piece.transform.position;
            yield return new WaitForSeconds(1f);
            Object.Destroy(g);
        }
    }
}
