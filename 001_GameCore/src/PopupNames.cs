/*
 * The popups' names: each is the class name of the popup and its resource Popups/<name>.
 */
public static class PopupNames
{
    public const string StartLevelPopup = "StartLevelPopup";
    public const string LivesShopPopup = "LivesShopPopup";
    public const string BuyBoosterPopup = "BuyBoosterPopup";
    public const string PausePopup = "PausePopup";
    public const string QuitLevelWarning = "QuitLevelWarning";
    public const string EndLevelLose1Popup = "EndLevelLose1Popup";
    public const string EndLevelLose2Popup = "EndLevelLose2Popup";
    public const string GameWonRocketsOverlayPopup = "GameWonRocketsOverlayPopup";
    public const string EndLevelPopup = "EndLevelPopup";
    public const string ChapterUnlockedPopup = "ChapterUnlockedPopup";
    public const string SettingsPopup = "SettingsPopup";
    public const string EBCreditsPopup = "EBCreditsPopup";
    public const string DailySpinPopup = "DailySpinPopup";
    public const string StarQuestPopup = "StarQuestPopup";
    public const string EmojiQuestPopup = "EmojiQuestPopup";
    public const string PurchaseSuccessfulPopup = "PurchaseSuccessfulPopup";
    public const string VoucherPopupHorizontal = "VoucherPopupHorizontal";
}
