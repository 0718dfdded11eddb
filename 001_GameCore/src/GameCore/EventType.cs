namespace GameCore
{
    // EventOut.type as the translator reads it; the same numbers as BlastEngine.EventType and 001_GameCore/native/blast_engine.c.
    public enum EventType
    {
        IDLE,
        MORPH,
        FALL_END
    }
}
