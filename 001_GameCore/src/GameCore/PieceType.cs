namespace GameCore
{
    // The four layers of a cell. The level array handed to 001_GameCore/native/blast_engine.c orders them cell, cell overlay, tile cover, tile.
    public enum PieceType
    {
        Cell,
        Tile,
        TileCover,
        CellOverlay
    }
}
