/*
 * The ids of the game's notifications (sent with Notifications.Instance.Dispatch), for picking one in
 * the inspector; the popup, backend and tutorial ids are in their own NotificationIds classes.
 */
namespace MidaVel.Plugin.Backend.NativeBinding.Generated
{
    public static class NotificationIds
    {
        public const string BeginLoadScreen = "BeginLoadScreen", BoardsScaled = "Boards Scaled", BoardsCreated = "BoardsCreated";
        public const string BoosterReadyForBoardAnimation = "Booster Ready For Board Animation", BoosterBought = "BoosterBought";
        public const string BoosterCancelled = "BoosterCancelled", BoosterUsed = "BoosterUsed", DailyRewardClaimed = "Daily Reward Claimed";
        public const string DailySpinButtonClicked = "Daily Spin Button Clicked", DailySpinFinished = "Daily Spin Finished";
        public const string DailySpinReward = "Daily Spin Reward", DailySpinTick = "Daily Spin Tick", EmptyEngineEvent = "EmptyEngineEvent";
        public const string EngineStartedRunningEvent = "Engine Started Running Event", EngineEventsDone = "EngineEventsDone";
        public const string FlyObjective = "Fly Objective", FlyPoopObjective = "Fly Poop Objective", GameHasEnded = "Game Has Ended";
        public const string GameLoadedAndStarted = "Game Loaded and Started", GameStarted = "Game Started";
        public const string GameInputTypeChanged = "Game input type Changed", GameQuit = "Game quit";
        public const string GameTemplateFlowsForceNextFlowState = "GameTemplate.Flows.ForceNextFlowState";
        public const string GetStarChestReward = "Get Star Chest Reward", HasChangedChapter = "Has Changed Chapter";
        public const string LoadingIsDone = "LoadingIsDone", NewObjectivesAdded = "New Objectives Added", NoMoreLevel = "No More Level";
        public const string ObjectiveUpdated = "Objective Updated", ObjectivesCompleted = "Objectives Completed";
        public const string OnInteractionWithTile = "OnInteractionWithTile", OutOfTurns = "Out Of Turns";
        public const string PopCornBlockHited = "PopCorn Block Hited", RequestContinueGame = "Request Continue Game";
        public const string RequestGameEnd = "Request Game End", RequestLeaveExtraMove = "Request Leave ExtraMove";
        public const string RequestReloadGame = "Request Reload Game", RequestGameQuit = "Request game quit";
        public const string RequestLoadGame = "Request load game", SceneChangeBegun = "SceneChangeBegun";
        public const string SceneLoadedAndReady = "SceneLoadedAndReady", SetInputState = "Set input state", SetLevel = "SetLevel";
        public const string ShowLogoAnimation = "Show Logo Animation", ShowLogoAnimationDone = "Show Logo Animation Done";
        public const string ShowRocket = "Show Rocket", ShowWinScreen = "Show Win Screen", ShowWinScreenDone = "Show Win Screen Done";
        public const string SkippedRocket = "Skipped Rocket", SwordFlyDone = "Sword Fly Done", ToggleMusic = "ToggleMusic";
        public const string ToggleSound = "ToggleSound", TutorialFlowUpdateTutorialTargets = "TutorialFlow.UpdateTutorialTargets";
        public const string UndoUsed = "UndoUsed", UpdateStarAfterLevel = "Update Star After Level";
        public const string UpdatedBackendData = "Updated Backend Data", UpdatedWidget = "Updated widget";
        public const string UpdatedWidgetCounts = "Updated widget counts";
        public const string UpdatedWidgetCountsWithAnimatables = "Updated widget counts with animatables";
        public const string VeriboardUpdated = "Veriboard updated", VisualEventsDone = "VisualEventsDone";
        public const string WreckingBallDone = "Wrecking Ball Done", AllControllersLoaded = "all controllers loaded";
        public const string ChapterSet = "chapter set", DoesGameNeedUpdate = "doesGameNeedUpdate", NewStarszz = "new starszz";
        public const string ScoreUpdatedWithNewValue = "score updated with new value", TurnsUpdated = "turns updated";
    }
}
