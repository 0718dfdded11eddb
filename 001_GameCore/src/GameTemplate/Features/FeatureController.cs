/*
 * Starts the game's optional features once the backend is there. This game has none to start.
 */
namespace GameTemplate.Features
{
    public static class FeatureController
    {
        public static void Initialize()
        {
        }
    }
}
