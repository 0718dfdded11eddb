/*
 * Sent with "Game Started": whether this is the first start and whether the terms changed.
 */
public class GameStartData
{
	public bool firstStart;
	public bool updatedTerms;
}
