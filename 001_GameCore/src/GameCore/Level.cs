/*
 * Describes a level: its metadata, objectives, star data, allowed colours and a grid of PieceData
 * rows. Init prepares a level by first converting random cells and then computing star thresholds.
 * That order lets objective sizes be counted on the final grid.
 */
using System;
using System.Collections.Generic;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    [Serializable]
    public class Level
    {
        public string title;
        public string id;
        public int maxTurns;
        public Objective[] objectives;
        public StarData starData;
        public List<uint> selectedColors;

        public int height;
        public int width;
        public List<List<PieceData>> grid = new List<List<PieceData>>();

        public Level()
        {
        }

        /// <summary>
        /// Builds a height-by-width grid whose top row gets CellType.None. The other rows keep
        /// default PieceData, or take the cell value 666 when randomTiles is set. The default
        /// colour list is 1 to 6.
        /// </summary>
        public Level(int width, int height, bool randomTiles = false)
        {
            this.height = height;
            this.width = width;

            starData = new StarData();
            objectives = new Objective[0];
            selectedColors = new List<uint>(new[] { (uint)1, (uint)2, (uint)3, (uint)4, (uint)5, (uint)6 });

            for (int i = 0; i < height; i++)
            {
                grid.Add(new List<PieceData>());
                for (int j = 0; j < width; j++)
                {
                    var piece = new PieceData();
                    if (i == 0)
                    {
                        piece.cell = CellType.None;
                    }
                    else if (randomTiles)
                    {
                        piece.cell = 666;
                    }
                    grid[i].Add(piece);
                }
            }
        }

        public void Init(ScoreData scoreData)
        {
            ConvertRandomizedCells();
            PrecalculateStars(scoreData);
        }

        /// <summary>
        /// Replaces every piece that PieceHelper.IsRandom flags with a Tile cell whose colour is
        /// drawn uniformly from selectedColors. With no colours listed it falls back to Range(0,
        /// 4), which yields 0 to 3 because the integer maximum is exclusive.
        /// </summary>
        public void ConvertRandomizedCells()
        {
            for (int i = 0; i < grid.Count; i++)
            {
                for (int j = 0; j < grid[i].Count; j++)
                {
                    PieceData piece = grid[i][j];
                    if (PieceHelper.IsRandom(piece))
                    {
                        piece.cell = CellType.Tile;
                        if (selectedColors != null && selectedColors.Count > 0)
                        {
                            piece.tile = (int)selectedColors[UnityEngine.Random.Range(0, selectedColors.Count)];
                        }
                        else
                        {
                            piece.tile = UnityEngine.Random.Range(0, 4);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets scores to zeros, then adds each objective's size times CompleteGoalPartial plus
        /// CompleteGoal to the one-star score, storing each size on its objective. Example: sizes
        /// 10 and 5, with partial 10 and goal 100, give 200 + 150 = 350. The two- and three-star
        /// scores add moves-left and power-piece bonuses to that; with null objectives all three
        /// scores stay zero.
        /// </summary>
        public void PrecalculateStars(ScoreData scoreData)
        {
            starData.scores = new int[3];
            if (objectives != null)
            {
                for (int i = 0; i < objectives.Length; i++)
                {
                    Objective objective = objectives[i];
                    int objectiveSize = objective.CountInitialObjectiveSize(grid);
                    starData.scores[0] += objectiveSize * scoreData.CompleteGoalPartial + scoreData.CompleteGoal;
                    objectives[i].size = objectiveSize;
                }

                starData.scores[1] = starData.scores[0] + starData.movesLeftRequiredTwoStars * scoreData.PointsPerMoveLeft +
                                       starData.PowerpiecesUsedTwoStars * scoreData.PowerPiecePoints;
                starData.scores[2] = starData.scores[0] + starData.movesLeftRequiredThreeStars * scoreData.PointsPerMoveLeft +
                                       starData.PowerpiecesUsedThreeStars * scoreData.PowerPiecePoints;
            
            }
        }
    }
}
