/*
 * The moves and play time of a level with the voucher rates that apply to them.
 */
public class VPTimeOrMoves
{
	public int movesUsed;
	public float playTime;
	public float voucherRateMoves;
	public float voucherRateMinutes;
}
