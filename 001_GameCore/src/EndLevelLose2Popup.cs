/*
 * Retry prompt after a lost level. Show prints the special-pieces coin bonus and initializes the
 * booster toggles. Play closes the popup, then requests a reload that carries those toggles.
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

public class EndLevelLose2Popup : Popup<EndLevelLose2VO> 
{
  public BoosterButtonController boosterButtons;
  public PopupButton playButton;
  public PopupButton closeButton;
  [SerializeField] private TextMeshProUGUI specialPiecesBonus;

  private void OnEnable()
  {
    this.availableActions[this.playButton.uiAction] = delegate(object o)
    {
      this.OnCloseClick();
      // The toggles are read at click time, so choices made after Show are included.
      Notifications.Instance.Dispatch("Request Reload Game", boosterButtons.boosterToggles);
    };
    this.availableActions[this.closeButton.uiAction] = delegate(object o)
    {
      this.OnCloseClick();
    };
  }

  public override void Show(EndLevelLose2VO viewObject)
  {
    base.Show(viewObject);
    specialPiecesBonus.text = viewObject.specialPiecesCoins.ToString();
    boosterButtons.Init();
  }
}
