/*
 * A reward asset: what a prize (a daily-spin slice) gives when it is won.
 */
using UnityEngine;

namespace MidaVel.GameTemplate.Rewards
{
	public abstract class Reward : ScriptableObject
	{
		public abstract void ApplyReward();
	}
}
