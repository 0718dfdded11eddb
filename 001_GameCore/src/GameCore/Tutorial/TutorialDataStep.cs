/*
 * Serialized settings for one tutorial step: how it advances, which booster or board cells it
 * accepts, and what the text, pointer, button and overlay views show.
 */
using System;
using static GameCore.BlastEngine;

namespace GameCore.Tutorial
{
	[Serializable]
	public class TutorialDataStep
	{
		public float fadeDelay;
		public float fadeDuration;
		
		public bool displayText;
		public bool displayPointer;
		
		public TutorialAdvancements advancementType;
		public EventInType allowedEvent;
		public int allowedBoosterIndex;
		
		public string textDescription;
		public bool showDescription;
		
		public ButtonData button;

		public PointerData pointer;

		public TextData text;
		
		public BoardActionData boardActions;

		public OverlayData overlayData;
	}
}
