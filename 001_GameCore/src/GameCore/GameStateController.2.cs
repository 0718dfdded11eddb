/*
 * GameStateController's handler of "ClosedPopup": what the game does once an end-of-level popup
 * has closed. Not written yet: nothing follows.
 */
namespace GameCore
{
    public partial class GameStateController
    {
        private void OnPopupClosed(object payload)
        {
        }
    }
}
