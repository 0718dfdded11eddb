/*
 * The result of a played level, as the level controller reports it and EndLevelEvent carries it.
 */
public class EndGameData
{
	public int levelID;
	public int stars;
	public float timeSpent;
	public int turnsLeft;
	public int turnsUsed;
	public int[] objectivesLeft;
	public int totalObjectivesLeft;
	public int specialPiecesCreated;
	public uint[] boostersUsed;
}
