/*
 * Offers a paid continue after a lost level. The displayed and required price comes from the view
 * object's costValue: 1 or 2 give 100 or 200 coins, and anything above 2 is capped at 300. Try
 * again closes the popup without continuing when coins fall short; otherwise it requests a
 * continued game. Close plays the failure sound and requests leaving.
 */
using MidaVel;
using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;
using PVBackendLogic;
using PVBackendLogic.Enums;
using PVBackendLogic.Events;
using PVBackendLogic.GameEvents;
using PVBackendLogic.Interfaces;
using Logic;
using Logic.Events;
using TMPro;
using UnityEngine;

public class EndLevelLose1Popup : Popup<EndLevelLose1VO> 
{
  [SerializeField]
  protected PopupButton closeButton;
  
  [SerializeField]
  protected PopupButton tryAgainButton;
  
  [SerializeField]
  protected TextMeshProUGUI costText;
  private void OnEnable()
  {
    this.availableActions[this.tryAgainButton.uiAction] = (o => this.RequestContinuePaid());
    this.availableActions[this.closeButton.uiAction] = delegate(object o)
    {
      SoundManager.Instance.PlaySound("levelFailed");
      Notifications.Instance.Dispatch("Request Leave ExtraMove");
      this.OnCloseClick();
    };
  }

  public override void Show(EndLevelLose1VO viewObject)
  {
    base.Show(viewObject);

    // A costValue of 0 or below matches neither branch and leaves the cost text as it was.
    if (viewObject.costValue == 1 || viewObject.costValue == 2)
    {
      costText.text = (viewObject.costValue * 100).ToString();
    }
    else if(viewObject.costValue > 2)
    {
      costText.text = "300";
    }
    var player = BackendAdapter.Instance.GetPlayer();
    Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget { getCount = () => player.life, animateCount = false });
    Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget { animateCount = false, getCount = () => player.inventory["coins"] });
  }

  public void RequestContinuePaid()
  {
    SoundManager.Instance.PlaySound("playOn");
    // Uses the same pricing as Show: costValue 5 gives 300 and costValue 2 gives 200.
    var cost = base.ViewObject.costValue > 2 ? 300 : base.ViewObject.costValue * 100;
    
    var player = BackendAdapter.Instance.GetPlayer();
    var inv = player.inventory;
    if (inv["coins"] < cost)
    {
      PopupUtility.ClosePopup();
      return;
    }
    // Dispatched with false as the payload; this method changes no inventory itself.
    Notifications.Instance.Dispatch("Request Continue Game", false);
    this.OnCloseClick();
  }
}
