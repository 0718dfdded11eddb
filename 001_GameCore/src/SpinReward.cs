/*
 * A slice of the daily-spin wheel: its arc in degrees and the reward it gives.
 */
using System;
using MidaVel.GameTemplate.Rewards;

[Serializable]
public class SpinReward
{
	public float degrees;
	public Reward reward;
}
