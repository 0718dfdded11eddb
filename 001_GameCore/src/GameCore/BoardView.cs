/*
 * A board the player sees. Create takes the pieces of a new level into the board's layers. Each
 * move's engine events are turned into reactions (EventToAnimationInterpreter) and played one after
 * another, then the board's lists are sorted by position (SortBoard); the undo ("UndoUsed") plays
 * BoosterUndo, which puts back the last board SaveLastBoard kept. Moves that come in while one plays
 * wait their turn; "VisualEventsDone" is sent at the end of each.
 */
using System.Collections;
using System.Collections.Generic;
using MidaVel.Plugin.Backend;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    public class BoardView : MonoBehaviour, IBoardView
    {
        [SerializeField] protected BoardAnimationData animationData;

        protected Queue<IEnumerator> moves = new Queue<IEnumerator>();
        protected bool playing;

        public BoardData Board { get; set; }
        public IPieceFactory PieceFactory { get; set; }
        public BoardAnimationData AnimationData => animationData;
        public Vector3 BoardTopLeftPosition => Vector3.zero;
        public Stack<uint[,]> savedBoardData { get; } = new Stack<uint[,]>();

        protected virtual void OnEnable()
        {
            Notifications.Instance.Register("UndoUsed", Undo);
        }

        protected virtual void OnDisable()
        {
            Notifications.Instance.Unregister("UndoUsed", Undo);
        }

        public virtual void Create(BoardData boardData)
        {
            Board = boardData;
            foreach (var layer in new[] { Board.cells, Board.tiles, Board.tileCovers, Board.cellOverlays })
            {
                foreach (Piece piece in layer)
                {
                    piece.transform.SetParent(Board.parents[(int)piece.Layer], false);
                }
            }
            TileMorphHelper.PopuplateMorphInfo(this);
        }

        public void SaveLastBoard()
        {
            savedBoardData.Push(EngineUtility.ListsToUintArray(Board.cells, Board.tiles, Board.tileCovers, Board.cellOverlays));
        }

        public virtual void OnNewEvents(EventData eventData)
        {
            Play(Animate(eventData));
        }

        public virtual void Undo(object payload)
        {
            Play(new BoosterUndo().Execute(this));
        }

        IEnumerator Animate(EventData eventData)
        {
            var reactions = EventToAnimationInterpreter.TranslateEvents(eventData, Board);
            reactions.Enqueue(new SortBoard());
            while (reactions.Count > 0)
            {
                yield return reactions.Dequeue().Execute(this);
            }
        }

        void Play(IEnumerator move)
        {
            moves.Enqueue(move);
            if (!playing)
            {
                StartCoroutine(PlayMoves());
            }
        }

        IEnumerator PlayMoves()
        {
            playing = true;
            while (moves.Count > 0)
            {
                yield return moves.Dequeue();
                Notifications.Instance.Dispatch("VisualEventsDone");
            }
            playing = false;
        }
    }
}
