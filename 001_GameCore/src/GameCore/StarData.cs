/*
 * Holds the three star score thresholds, which default to 30, 80 and 120, and the moves-left and
 * power-piece requirements for two and three stars.
 */
using static GameCore.BlastEngine;

namespace GameCore
{
    public class StarData
    {
        public int[] scores = {30, 80, 120};

        public int movesLeftRequiredTwoStars;
        public int PowerpiecesUsedTwoStars;

        public int movesLeftRequiredThreeStars;
        public int PowerpiecesUsedThreeStars;
    }
}
