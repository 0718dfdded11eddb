/*
 * Holds the running point total for one level and applies the point rules from ScoreData. Each
 * scoring method adds its amount and returns the new total, which the caller dispatches as the
 * displayed score.
 */
using static GameCore.BlastEngine;
using System.Linq;
using UnityEngine;

namespace GameCore.Objectives
{
    public class ScoreCounter
    {
        protected ScoreData scoreData;
        protected int[] starScoreLookup;
        protected int points;

        public ScoreCounter(ScoreData scoreData, int[] starScoreLookup)
        {
            this.scoreData = scoreData;
            this.starScoreLookup = starScoreLookup;
        }

        public int GetPoints()
        {
            return points;
        }

        public void SetPoints(int p)
        {
            points = p;
        }

        /// <summary>
        /// Returns the index of the first threshold that the points fall below, or 3 if there is
        /// none. Example with thresholds 100, 200, 300: 50 points gives 0, 150 gives 1, and 300 or
        /// more gives 3. A null table always gives 3.
        /// </summary>
        public int GetStarScore()
        {
            if(starScoreLookup != null)
            {
                for (int i = 0; i < starScoreLookup.Length; i++)
                {
                    if (points < starScoreLookup[i])
                    {
                        return i; // first position in lookup table is 1 star.
                    }

                }
            }

            return 3; //all stars achived
        }
        
        public int CompletedAllObjectives(int movesLeft)
        {
            // Adds PointsPerMoveLeft for each remaining move; zero moves left adds nothing.
            int score = scoreData.PointsPerMoveLeft * movesLeft;
            points += score;
            return points;
        }

        public int CompleteObjective()
        {
            // Also plays the goal sound, once per completed objective.
            SoundManager.Instance.PlaySound("goal_01");
            points += scoreData.CompleteGoal;
            return points;
        }

        public int CompleteObjectivePartial(int count)
        {
            // count is the amount TryUpdate reported for this move, and each unit is worth
            // CompleteGoalPartial.
            points += scoreData.CompleteGoalPartial * count;
            return points;
        }

        /// <summary>
        /// Counts only piece_created raw events. The six acorn colours score as a colour sweep, and
        /// bombs and both rocket directions score their own points. Every other created tile is
        /// ignored, and powerPiecesCreated is the number counted.
        /// </summary>
        public int CountPowerPiecesExecuted(EventData eventData, out int powerPiecesCreated)
        {
            powerPiecesCreated = 0;
            foreach(var e in eventData.rawEvents.Where(re => re.type == (uint)EventOutType.piece_created))
            {
                switch ((TileType)e.tile_type)
                {
                    case TileType.acorn_color_0:
                    case TileType.acorn_color_1:
                    case TileType.acorn_color_2:
                    case TileType.acorn_color_3:
                    case TileType.acorn_color_4:
                    case TileType.acorn_color_5:
                        powerPiecesCreated++;
                        points += scoreData.ColorSweepPoints;
                        break;

                    case TileType.bomb:
                        powerPiecesCreated++;
                        points += scoreData.BombPoints;
                        break;

                    case TileType.rocket_vertical:
                    case TileType.rocket_horizontal:
                        powerPiecesCreated++;
                        points += scoreData.RocketPoints;
                        break;
                    default:
                        break;
                }
            }

            return points;
        }
    }
}
