/*
 * Debug cheat that forces a loss. It requests a game end with zero stars, turns and time,
 * objectives still open and the current progress as level id, then signals that visual events are
 * done.
 */
using System;
using MidaVel.Plugin.Backend;

public class LoseLevelCheat : Cheat
{
    public override string Category => "In Game";
    public override string DisplayName => "Lose Level";
    public override Type[] ExpectedParameters => new Type[0];

    public override void Execute()
    {
        Notifications.Instance.Dispatch("Request Game End", new EndGameData
        {
            stars = 0,
            timeSpent = 0,
            turnsLeft = 0,
            objectivesLeft = new[]{1337},
            totalObjectivesLeft = 1337,
            levelID = BackendAdapter.Instance.GetPlayer().progress,
            boostersUsed = new uint[]{},
        });
        Notifications.Instance.Dispatch("VisualEventsDone", null);
    }
}
