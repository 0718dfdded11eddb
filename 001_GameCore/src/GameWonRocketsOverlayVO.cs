/*
 * What the overlay over the end-game rockets shows: nothing is passed to it.
 */
public struct GameWonRocketsOverlayVO
{
}
