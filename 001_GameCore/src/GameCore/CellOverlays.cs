namespace GameCore
{
    // Cell overlay values (EventOut.cell_overlay): 0 none, above 0 a bubble.
    public enum CellOverlays
    {
        none,
        bubble
    }
}
