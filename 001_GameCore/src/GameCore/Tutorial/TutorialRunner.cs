/*
 * Drives a tutorial through the ordered steps of a TutorialData. Init creates a fresh turn counter
 * and announces the first step after 0.1 seconds. Input is checked against the current step, while
 * the continue-button notification always advances. Each advance announces the next step, or a
 * null payload plus CompleteTutorialEvent once the steps run out.
 */
using System.Collections;
using static GameCore.BlastEngine;
using Logic.Events;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Interfaces;
using TMPro;
using UnityEngine;

namespace GameCore.Tutorial
{
	public class TutorialRunner : MonoBehaviour
	{
		public class NotificationIds
		{
			public const string TutorialAdvancedViaButton = "Tutorial Advance Button Clicked";
			public const string NewTutorialStepSet = "New Tutorial Step Set";
			public const string InitializeTutorial = "Initialize Tutorial";
			public const string TryChangeInputType = "Try Change Input Type";
		}
		
		/// <summary>
		/// Maps a step's allowedBoosterIndex to the EventInType value that counts as correct; index
		/// 0 accepts only 4, and index 2 accepts only 3.
		/// </summary>
		public static int[] boosterLookups = new[] {4, 5, 3, 2, 7, 6};
		/// <summary>
		/// Cell of the last accepted board input as {x, y}, written only when TryUpdateBoardInput
		/// succeeds and read by the views.
		/// </summary>
		public static int[] latestProcessedInput;
		
		public TutorialData data;

		public InternalTurns turnCounter;
		public bool isRunning;

		public TutorialDataStep CurrentStep
		{
			// Valid only while the turn is below steps.Length, which is the state while isRunning
			// is true.
			get { return data.steps[turnCounter.GetCurrentTurn()]; }
		}

		public TextMeshProUGUI turnCounterTextMesh;
		
		private void OnEnable()
		{ 
			Notifications.Instance.Register(
				NotificationIds.TutorialAdvancedViaButton, OnTutorialAdvancedExternally);
		}

		private void OnDisable()
		{
			Notifications.Instance.Unregister(
				NotificationIds.TutorialAdvancedViaButton, OnTutorialAdvancedExternally);
		}

		public void Init(TutorialData data)
		{
			this.data = data;
			isRunning = true;

			turnCounter = new InternalTurns();

			StartCoroutine(StartTutorialDelayed(0.1f));
		}

		private IEnumerator StartTutorialDelayed(float delay)
		{
			yield return new WaitForSeconds(delay);
			Notifications.Instance.Dispatch(NotificationIds.NewTutorialStepSet, CurrentStep);
		}

		public bool TryChangeInputType(EventInType eventIn)
		{
			if (CurrentStep.advancementType != TutorialAdvancements.ActivateBooster)
			{
				return false;
			}

			int intType = (int)eventIn;
			bool isRight = boosterLookups[CurrentStep.allowedBoosterIndex] == intType;
			if(isRight)
			{
				Advance();
			}
			return isRight;
		}

		public bool TryUpdateBoardInput(int x, int y)
		{
			if (CurrentStep.advancementType != TutorialAdvancements.BoardInteraction)
			{
				return false;
			}

			bool isRight = false;
			// Either the same cell as the last accepted input, or any cell in the inclusive
			// rectangle; with xMin 2, xMax 3, yMin 1 and yMax 1, (3,1) passes and (3,2) fails.
			if (CurrentStep.boardActions.useLatestBoardInput)
			{
				isRight = x == latestProcessedInput[0] && y == latestProcessedInput[1];
			}
			else
			{
				isRight = x >= CurrentStep.boardActions.xMin && x <= CurrentStep.boardActions.xMax &&
				           y >= CurrentStep.boardActions.yMin && y <= CurrentStep.boardActions.yMax;				
			}

			if (isRight)
			{
				latestProcessedInput = new[] {x, y};
				Advance();
			}
			
			return isRight;
		}

		private void OnTutorialAdvancedExternally(object payload)
		{
			Advance();
		}

		private void Advance()
		{
			turnCounter.Advance();

			// Past the last step, the null payload tells the views to hide, then completion is
			// reported.
			if (turnCounter.GetCurrentTurn() >= data.steps.Length)
			{
				isRunning = false;
				Notifications.Instance.Dispatch(NotificationIds.NewTutorialStepSet, null);
				Notifications.Instance.DispatchGameEvent(new CompleteTutorialEvent());
			}
			else
			{	
				Notifications.Instance.Dispatch(NotificationIds.NewTutorialStepSet, CurrentStep);
			}
		}
	}
}
