/*
 * Asset pairing a level index with its ordered tutorial steps.
 */
using UnityEngine;

namespace GameCore.Tutorial
{
	[CreateAssetMenu(menuName = "Emoji Blast/Tutorial Data")]
	public class TutorialData : ScriptableObject
	{
		public int levelIndex;
		public TutorialDataStep[] steps;
	}
}
