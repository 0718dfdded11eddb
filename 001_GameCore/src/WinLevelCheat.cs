/*
 * Debug cheat that forces a win. It requests a game end with three stars, no objectives left,
 * fixed time and turn values and the current progress as level id, then signals that visual events
 * are done.
 */
using System;
using MidaVel.Plugin.Backend;

public class WinLevelCheat : Cheat
{
    public override string Category => "In Game";
    public override string DisplayName => "Win Level";
    public override Type[] ExpectedParameters => new Type[0];

    public override void Execute()
    {
        Notifications.Instance.Dispatch("Request Game End", new EndGameData
        {
            stars = 3,
            timeSpent = 50,
            turnsUsed = 40,
            turnsLeft = 1111,
            objectivesLeft = new[]{0},
            totalObjectivesLeft = 0,
            levelID = BackendAdapter.Instance.GetPlayer().progress,
            boostersUsed = new uint[]{},
        });
        Notifications.Instance.Dispatch("VisualEventsDone", null);
    }
}
