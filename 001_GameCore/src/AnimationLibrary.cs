/*
 * The animation paths an AnimateTo can play.
 */
public static class AnimationLibrary
{
    public const string CoinReward = "Animations/Coins/CoinReward";
}
