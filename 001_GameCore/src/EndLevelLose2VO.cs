/*
 * What the second lose popup shows: the coins the special pieces made would have given.
 */
public struct EndLevelLose2VO
{
    public int specialPiecesCoins;
}
