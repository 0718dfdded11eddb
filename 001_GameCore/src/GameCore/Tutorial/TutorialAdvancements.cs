namespace GameCore.Tutorial
{
    // What moves a tutorial step on: its button, the booster it asks for, or a tap on the board where it points.
    public enum TutorialAdvancements
    {
        Button,
        ActivateBooster,
        BoardInteraction
    }
}
