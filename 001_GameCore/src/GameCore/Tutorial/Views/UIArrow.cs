/*
 * Points an on-screen arrow at a board piece for steps whose pointer targets the board, and hides
 * it otherwise and when the tutorial ends. The target cell is either the last accepted board input
 * kept by TutorialRunner or the step's PointerX and PointerY.
 */
using static GameCore.BlastEngine;
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace GameCore.Tutorial.Views
{
	public class UIArrow : MonoBehaviour, ITutorialDrawable
	{
		public TutorialDataStep step;
		public PlaceUIElementAtWorldPosition positionable;
		
		public BoardView boardView;
		
		// Start is called before the first frame update
		void Start()
		{
			positionable.gameObject.SetActive(false);
		}

		void OnEnable()
		{
			Notifications.Instance.Register(TutorialRunner.NotificationIds.NewTutorialStepSet, NewTutorialStep);
		}

		void OnDisable()
		{
			Notifications.Instance.Unregister(TutorialRunner.NotificationIds.NewTutorialStepSet, NewTutorialStep);
		}
		
		void NewTutorialStep(object payload)
		{
			if (payload is TutorialDataStep)
			{
				step = (TutorialDataStep)payload;

				if (step.displayPointer && step.pointer.pointerDisplay == PointerDisplayTypes.board)
				{
					positionable.gameObject.SetActive(true);
					Draw (step);
				}
				else
				{
					positionable.gameObject.SetActive(false);
					step = null;
				}
			}
			else
			{
				positionable.gameObject.SetActive(false);
				step = null;
			}
		}

		public void Draw(TutorialDataStep step)
		{
			// Relies on TutorialRunner.latestProcessedInput having been set by an earlier accepted
			// board input.
			if (step.pointer.PointToPrevious)
			{
				// The row is passed as a negative y, the same convention UIOverlay uses for board
				// cells, and the piece's world position then places the arrow.
				int pos = EngineUtility.PositionToIndex(new Vector3(TutorialRunner.latestProcessedInput[0], -TutorialRunner.latestProcessedInput[1]), boardView.Board.level.width);
				Piece piece = boardView.Board.tiles[pos] as Piece;
				positionable.MoveToClickPoint(piece.transform.position);
				return;
			}

			int pos2 = EngineUtility.PositionToIndex(new Vector3(step.pointer.PointerX, -step.pointer.PointerY), boardView.Board.level.width);
			Piece piece2 = boardView.Board.tiles[pos2] as Piece;
			positionable.MoveToClickPoint(piece2.transform.position);
		}
	}
}
