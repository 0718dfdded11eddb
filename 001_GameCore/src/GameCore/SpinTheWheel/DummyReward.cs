/*
 * Reward asset whose ApplyReward only writes a log message and grants no item.
 */
using MidaVel.GameTemplate.Rewards;
using UnityEngine;

namespace GameCore.SpinTheWheel
{
	[CreateAssetMenu(menuName = "Spin The Wheel/DummyReward")]
	public class DummyReward : Reward
	{
		public override void ApplyReward()
		{
			Debug.Log("Won dummy reward!");
		}
	}
}
