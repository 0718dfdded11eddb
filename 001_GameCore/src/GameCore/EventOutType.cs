namespace GameCore
{
    // EventOut.type; the same numbers are in 001_GameCore/native/blast_engine.c.
    public enum EventOutType
    {
        none,
        morph,
        fall,
        piece_created
    }
}
