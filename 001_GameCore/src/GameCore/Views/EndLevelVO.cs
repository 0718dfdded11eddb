/*
 * What the win popup shows: the level, its goals and how many of each are left, the stars, and the
 * coins for the level and for the special pieces made.
 */
namespace GameCore.Views
{
    public struct EndLevelVO
    {
        public int levelIdx;
        public Objective[] objectives;
        public int[] objectivesMet;
        public int stars;
        public int levelBonusCoins;
        public int specialPiecesCoins;
    }
}
