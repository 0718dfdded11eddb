namespace GameCore.Tutorial
{
    // Which step of the tutorial is shown: starts at the first, Advance moves to the next.
    public class InternalTurns
    {
        int turn;

        public void Advance()
        {
            turn++;
        }

        public int GetCurrentTurn()
        {
            return turn;
        }
    }
}
