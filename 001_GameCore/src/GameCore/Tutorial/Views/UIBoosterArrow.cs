/*
 * Places an arrow over either a booster button or the objectives panel when a step's pointer
 * targets them, and hides it for every other step and at tutorial end.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;

namespace GameCore.Tutorial.Views
{
	public class UIBoosterArrow : MonoBehaviour, ITutorialDrawable
	{
		public RectTransform positionable;
		public RectTransform[] boosterButtons;
		private TutorialDataStep step;
		
		public RectTransform objectivesRect;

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

				if (step.displayPointer)
				{
					// Board-targeted pointers are left to UIArrow; this view handles only booster
					// and objectives targets.
					if (step.pointer.pointerDisplay == PointerDisplayTypes.booster || step.pointer.pointerDisplay == PointerDisplayTypes.objectives)
					{
						positionable.gameObject.SetActive(true);
						Draw(step);
						return;
					}
				}

				step = null;
				positionable.gameObject.SetActive(false);
			}
			else
			{
				step = null;
				positionable.gameObject.SetActive(false);
			}
		}

		public void Draw(TutorialDataStep step)
		{
			if (step.pointer.pointerDisplay == PointerDisplayTypes.booster)
			{
				// boosterIndex selects one of the boosterButtons set in the inspector, so it has
				// to stay below the array length.
				positionable.position = boosterButtons[step.pointer.boosterIndex].position;
				// The negative y scale mirrors the arrow vertically compared with the objectives
				// case below; both are drawn at 2.5 times size.
				positionable.localScale = new Vector3(2.5f, -2.5f, 1f);
			}
			else if (step.pointer.pointerDisplay == PointerDisplayTypes.objectives)
			{
				positionable.gameObject.SetActive(true);
				positionable.position = objectivesRect.position;
				positionable.localScale = new Vector3(2.5f, 2.5f, 1f);
			}
		}
	}
}
