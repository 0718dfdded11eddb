namespace GameCore
{
    // How BlastEngineEventTranslator groups the events of 001_GameCore/native/blast_engine.c; C# only.
    public enum TranslatedEventType
    {
        None,
        Destroy,
        Booster,
        Shuffle,
        FallFromTop,
        FallInside,
        DestroyMidFall,
        Spawn
    }
}
