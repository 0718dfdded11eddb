/*
 * Popup shown before a level starts. Show fills the header with the level number counted from 1,
 * refreshes the lives and coin widgets and initializes the booster toggles. Play closes the popup
 * and requests a game load with the selected toggles.
 */
using MidaVel.PopupMediator;
using MidaVel;
using PVBackendLogic;
using PVBackendLogic.Events;
using MidaVel.Plugin.Backend;
using TMPro;

public class StartLevelPopup : Popup<StartLevelVO> 
{
  public BoosterButtonController boosterButtons;
  public TextMeshProUGUI Header;
  public PopupButton playButton;
  public PopupButton closeButton;

  private void OnEnable()
  {
    this.availableActions[this.playButton.uiAction] = delegate(object o)
    {
      this.OnCloseClick();
      Notifications.Instance.Dispatch("Request load game", boosterButtons.boosterToggles);
    };
    this.availableActions[this.closeButton.uiAction] = delegate(object o)
    {
      this.OnCloseClick();
    };
  }
  
	public override void Show (StartLevelVO viewObject)
	{
		base.Show (viewObject);
		// The header text is used as a format string and then overwritten. For example, 'Level
		// {0}' with levelId 4 becomes 'Level 5', and a later Show on the same text finds no
		// placeholder.
		this.Header.text = string.Format(this.Header.text, (viewObject.levelId + 1).ToString());
    var player = BackendAdapter.Instance.GetPlayer();
    Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget { getCount = () => player.life, animateCount = false });
    Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget { getCount = () => player.inventory["coins"], animateCount = false });
    boosterButtons.Init();
  }
}
