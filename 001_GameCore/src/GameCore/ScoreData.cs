/*
 * Points of the level score, loaded by the backend from the "scoreData" resource.
 */
namespace GameCore
{
	public class ScoreData
	{
		public int CompleteGoalPartial;
		public int CompleteGoal;
		public int PointsPerMoveLeft;
		public int PowerPiecePoints;
		public int ColorSweepPoints;
		public int BombPoints;
		public int RocketPoints;
	}
}
