/*
 * The pieces of the board's frame and background, by the shape of a cell's neighbours; each name is
 * the name of its sprite (BackgroundSetup.LookupSpriteFromEnum).
 */
namespace GameCore
{
    public enum BackgroundType
    {
        Empty,
        Full,
        Single,
        Single_short,
        Tunnel,
        Tunnel_short,
        Double,
        Double_short,
        Triple_short,
        Triple_short_horizontal,
        Corner_short,
        TileBackground
    }
}
