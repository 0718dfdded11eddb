namespace GameCore
{
    // Cell values (compared with IPiece.Type, so int constants); the same numbers are in 001_GameCore/native/blast_engine.c.
    public static class CellType
    {
        public const int Tile = 0;
        public const int None = 1;
        public const int Empty = 2;
        public const int MouseHole = 3;
    }
}
