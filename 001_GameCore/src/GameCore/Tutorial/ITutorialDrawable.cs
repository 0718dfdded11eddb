namespace GameCore.Tutorial
{
    // A tutorial view: draws what a tutorial step shows.
    public interface ITutorialDrawable
    {
        void Draw(TutorialDataStep step);
    }
}
