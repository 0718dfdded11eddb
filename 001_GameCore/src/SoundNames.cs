/*
 * The names of the game's sounds, as SoundManager.PlaySound takes them.
 */
public static class SoundNames
{
    public static class Sounds
    {
        public const string ButtonClick = "ButtonClick", CoinPling = "CoinPling", selectBooster = "selectBooster", rewardClaim = "rewardClaim";
        public const string chapterUnlocked = "chapterUnlocked", levelComplete_01 = "levelComplete_01", levelFailed = "levelFailed", playOn = "playOn";
        public const string outOfMoves_01 = "outOfMoves_01", goal_01 = "goal_01", star_01 = "star_01", EndGameRocketPlacement = "EndGameRocketPlacement";
        public const string quest_01 = "quest_01", quest_02 = "quest_02", quest_03 = "quest_03", itemPopOutofChest = "itemPopOutofChest";
        public const string rumbleBox = "rumbleBox", rumbleChest = "rumbleChest", spinWheels_01 = "spinWheels_01", soubWheels_02 = "soubWheels_02";
        public const string drill = "drill", shuriken = "shuriken", sword = "sword", wreckingBall = "wreckingBall", shuffle_01 = "shuffle_01", rewind = "rewind";
        public const string basicTile_01 = "basicTile_01", special_01 = "special_01", rocket_01 = "rocket_01", bomb_01 = "bomb_01", acorn_01 = "acorn_01";
        public const string bombBomb_01 = "bombBomb_01", bombRocket_01 = "bombRocket_01", acornAcorn = "acornAcorn", acornRocketBomb_01 = "acornRocketBomb_01";
        public const string Box_01 = "Box_01", bubble_01 = "bubble_01", poop_01 = "poop_01", popcorn = "popcorn", ghost_01 = "ghost_01", Emojilogo = "Emojilogo";
        public const string mushroom_01 = "mushroom_01", mushroom_02 = "mushroom_02", donut = "donut", giantDonut_01 = "giantDonut_01", giantDonut_02 = "giantDonut_02";
        public const string sleepy_01 = "sleepy_01", sleepy_02 = "sleepy_02", sline_01 = "sline_01", sline_02 = "sline_02";
    }
}
