/*
 * What the start-level popup shows: the level (by progress) about to be played.
 */
public struct StartLevelVO
{
    public int levelId;
}
