/*
 * Shows a purchase prompt for one booster and, when the player confirms, turns coins into booster
 * items. Show picks a price and localization terms from the enum powerup type. If that type is
 * nothing, it uses the string booster type instead. It also shows an overlay when the player's
 * coins are below the price. The buy handler checks coins against the stored cost again, then
 * dispatches one inventory change that grants three units and subtracts the cost, followed by a
 * BoosterBought notification. Show must run before a buy click, because the handler reads the cost
 * and type that Show stores.
 */
using System;
using I2.Loc;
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
using UnityEngine.UI;

public class BuyBoosterPopup : Popup<BuyBoosterVO>
{
  [SerializeField]
  protected PopupButton closeButton;
  [SerializeField]
  protected PopupButton buyButton;
  [SerializeField]
  protected TextMeshProUGUI costText;
  [SerializeField]
  protected Localize descriptionLoc;
  [SerializeField]
  protected Localize headerLoc;
  [SerializeField]
  protected GameObject cantAffordOverlay;
  [SerializeField]
  protected Image boosterImage;

  /// <summary>
  /// Price in coins set by Show. It keeps its previous value (0 on a fresh instance) when neither
  /// type matches a case, for example an unlisted booster string.
  /// </summary>
  private int cost;
  /// <summary>
  /// Selects the item together with boosterType; this enum takes precedence unless it is nothing.
  /// </summary>
  private GameCore.BlastEngine.EventInType powerupType;
  private string boosterType;

  private void OnEnable()
  {
    // Actions are keyed by each button's uiAction; assigning with = replaces any handler left from
    // an earlier enable.
    this.availableActions[this.buyButton.uiAction] = (o => this.OnBuyClicked());
    this.availableActions[this.closeButton.uiAction] = (o => this.OnCloseClick());
  }

  private void OnBuyClicked()
  {
    SoundManager.Instance.PlaySound("playOn");
    var inv = BackendAdapter.Instance.GetPlayer().inventory;
    
    // Checked again at click time, since the coin count can change after Show set the overlay.
    if (inv["coins"] >= cost)
    {
            // Built from an empty inventory so the event carries only the keys set below: plus 3
            // of the booster item and minus the cost in coins, for example -300 for a drill.
            Inventory emptyInventory = Inventory.GetEmptyInventory();

            if (this.powerupType != GameCore.BlastEngine.EventInType.nothing)
            {
                    // Enum powerups reach their item id through BoosterButton, while string
                    // boosters use their own name as the key.
                    emptyInventory.contents[BoosterButton.BoosterTypeToItemIDs(this.powerupType)] = 3;
            }
            else if (!String.IsNullOrEmpty(this.boosterType))
            {
                    emptyInventory.contents[boosterType] = 3;
            }

            emptyInventory.contents["coins"] = -cost;
            Notifications.Instance.DispatchGameEvent(new InventoryChangeEvent()
            {
                inventoryChange = emptyInventory
            });
      Notifications.Instance.Dispatch("BoosterBought");
      this.OnCloseClick();
      
    }
    else
    {
      // With too few coins the popup just closes and no purchase is made.
      PopupUtility.ClosePopup();
    }
  }

  public override void Show(BuyBoosterVO viewObject)
  {
    base.Show(viewObject);
    this.powerupType = viewObject.powerupType;
    this.boosterType = viewObject.boosterType;

    // The enum branch wins over the string branch; a type with no case below leaves the cost and
    // both localization terms unchanged.
    if (viewObject.powerupType != GameCore.BlastEngine.EventInType.nothing)
    {
      switch (viewObject.powerupType)
      {
        case GameCore.BlastEngine.EventInType.drill:
          cost = 300;
          descriptionLoc.SetTerm("booster_drill_desc");
          headerLoc.SetTerm("booster_drill_header");
          break;
        case GameCore.BlastEngine.EventInType.katana:
          cost = 300;
          descriptionLoc.SetTerm("booster_katana_desc");
          headerLoc.SetTerm("booster_katana_header");
          break;
        
        case GameCore.BlastEngine.EventInType.shuriken:
          cost = 300;
          descriptionLoc.SetTerm("booster_shuriken_desc");
          headerLoc.SetTerm("booster_shuriken_header");
          break;
        
        case GameCore.BlastEngine.EventInType.wrecking_ball:
          cost = 200;
          descriptionLoc.SetTerm("booster_wreckingBall_desc");
          headerLoc.SetTerm("booster_wreckingBall_header");
          break;
        
        // Shuffle and undo use the tornado and magicWand localization terms.
        case GameCore.BlastEngine.EventInType.shuffle:
          cost = 150;
          descriptionLoc.SetTerm("booster_tornado_desc");
          headerLoc.SetTerm("booster_tornado_header");
          break;
        
        case GameCore.BlastEngine.EventInType.undo:
          cost = 150;
          descriptionLoc.SetTerm("booster_magicWand_desc");
          headerLoc.SetTerm("booster_magicWand_header");
          break;
      }
    }
    else if (!String.IsNullOrEmpty(viewObject.boosterType))
    {
      switch (viewObject.boosterType)
      {
        case "BoosterAcorn":
          cost = 300;
          descriptionLoc.SetTerm("booster_acorn_desc");
          headerLoc.SetTerm("booster_acorn_header");
          break;
        case "BoosterBomb":
          cost = 200;
          descriptionLoc.SetTerm("booster_bomb_desc");
          headerLoc.SetTerm("booster_bomb_header");
          break;
        
        case "BoosterArrow":
          cost = 100;
          descriptionLoc.SetTerm("booster_arrow_desc");
          headerLoc.SetTerm("booster_arrow_header");
          break;
        
      }
    }
    costText.text = cost.ToString();
    boosterImage.sprite = viewObject.boosterImg;
    var player = BackendAdapter.Instance.GetPlayer();
    // The overlay only signals the shortfall; the buy handler makes its own check.
    if (player.inventory["coins"] < cost)
    {
      cantAffordOverlay.SetActive(true);
    }
    else
    {
      cantAffordOverlay.SetActive(false);
    }
    // The getCount closures read the captured player whenever a widget calls them, not a value
    // fixed at this point.
    Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget { animateCount = false, getCount = () => player.inventory["coins"] });
    Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget { animateCount = false, getCount = () => player.lives});
  }
}
