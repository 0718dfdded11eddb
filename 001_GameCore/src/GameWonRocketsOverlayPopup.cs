/*
 * Overlay shown while the win rockets play. Show binds the skip button and listens for the Show
 * Rocket notification. Either path unregisters that listener and closes the popup, and skipping
 * also dispatches Skipped Rocket.
 */
using System;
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

public class GameWonRocketsOverlayPopup : Popup<GameWonRocketsOverlayVO> 
{
  [SerializeField]
  protected PopupButton skipButton;

  public override void Show(GameWonRocketsOverlayVO viewObject)
  {
    base.Show(viewObject);
    
    this.availableActions[this.skipButton.uiAction] = _ => { this.SkipRockets(null); this.OnCloseClick(); };
    
    // Registered on each Show; both handlers unregister it, so it does not stay attached after the
    // popup closes.
    Notifications.Instance.Register("Show Rocket", ShowRocketsDone);
  }

  private void ShowRocketsDone(System.Object payload)
  {
    this.availableActions[this.skipButton.uiAction] -= _ => { this.ShowRocketsDone(null); this.OnCloseClick(); };
    
    Notifications.Instance.Unregister("Show Rocket", ShowRocketsDone);

    this.OnCloseClick();
  }

  private void SkipRockets(System.Object payload)
  {
    this.availableActions[this.skipButton.uiAction] -= _ => { this.ShowRocketsDone(null); this.OnCloseClick(); };
    
    Notifications.Instance.Unregister("Show Rocket", ShowRocketsDone);

    Notifications.Instance.Dispatch("Skipped Rocket");
    
    this.OnCloseClick();
  }
}
