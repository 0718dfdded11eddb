/*
 * Wires three booster buttons whose slot order is fixed: 0 is "BoosterBomb", 1 is "BoosterArrow"
 * and 2 is "BoosterAcorn". Init reads each count from the player's inventory and sets the label
 * and backgrounds. It then gives each button a click handler that toggles that slot in
 * boosterToggles when the count is above zero, or opens "BuyBoosterPopup" otherwise. While
 * enabled, it listens for "ClosedPopup" and reruns Init when the buy popup closes. The counts then
 * pick up purchases and every selection starts cleared again.
 */
using GameCore.Views;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using PVBackendLogic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoosterButtonController : MonoBehaviour
{
    #region PUBLIC_VARIABLES

    [HideInInspector] public bool[] boosterToggles;

    public GameObject[] boosterLabel;
    public Button[] boosterButtons;
    public GameObject[] boosterButtonActiveBg;
    public GameObject[] boosterButtonInactiveBg;
    public GameObject[] checkMarks;
    #endregion PUBLIC_VARIABLES

    #region SERIALIZED_PRIVATE_VARIABLES

    [SerializeField] private GameObject[] buyOverlays;
    [SerializeField] private Image[] boosterIcons;

    #endregion SERIALIZED_PRIVATE_VARIABLES

    #region PRIVATE_VARIABLES
    private int[] boosterCount;
    #endregion PRIVATE_VARIABLES

    #region UNITY_CALLBACKS

    public void Init()
    {
        // Clearing listeners first keeps reruns of Init from stacking a second handler on each
        // button.
        Reset();
        // Every inspector array must hold at least three elements, since indices 0 to 2 are used
        // on all of them.
        boosterToggles = new bool[3];
        boosterCount = new int[boosterToggles.Length];
        boosterTypes = new string[boosterToggles.Length];

        var player = BackendAdapter.Instance.GetPlayer();

        for (var i = 0; i < boosterToggles.Length; i++)
        {
            switch (i)
            {
                case 0:
                    boosterCount[i] = player.inventory["BoosterBomb"];
                    boosterTypes[i] = "BoosterBomb";

                    break;

                case 1:
                    boosterCount[i] = player.inventory["BoosterArrow"];
                    boosterTypes[i] = "BoosterArrow";

                    break;

                case 2:
                    boosterCount[i] = player.inventory["BoosterAcorn"];
                    boosterTypes[i] = "BoosterAcorn";

                    break;
            }

            boosterLabel[i].GetComponent<TextMeshProUGUI>().text = boosterCount[i].ToString();
            boosterLabel[i].SetActive(true);
            boosterButtonActiveBg[i].SetActive(false);
            checkMarks[i].SetActive(false);

            if (boosterCount[i] == 0)
            {
                boosterButtonInactiveBg[i].SetActive(false);
                buyOverlays[i].SetActive(true);
            }
            else
            {
                boosterButtonInactiveBg[i].SetActive(true);
                buyOverlays[i].SetActive(false);
            }

            // Copied per iteration so each handler captures its own slot; capturing i directly
            // would see its final value, 3.
            var index = i;

            boosterButtons[index].onClick.AddListener(delegate
            {
                // Clicks read the count captured at Init, not the live inventory; a selected slot
                // hides its count label and shows its check mark.
                if (boosterCount[index] > 0)
                {
                    boosterToggles[index] = !boosterToggles[index];
                    boosterButtonActiveBg[index].SetActive(boosterToggles[index]);
                    boosterLabel[index].SetActive(!boosterToggles[index]);
                    checkMarks[index].SetActive(boosterToggles[index]);
                    boosterButtonInactiveBg[index].SetActive(true);
                }
                else
                {
                    PopupUtility.OpenPopup("BuyBoosterPopup", new BuyBoosterVO()
                    {
                        boosterImg = boosterIcons[index].sprite,
                        boosterType = boosterTypes[index]
                    });
                }    
            });
        }
    }

    /// <summary>
    /// RemoveAllListeners drops only listeners added from code, such as the ones Init adds.
    /// </summary>
    public void Reset()
    {
        for (var i = 0; i < boosterButtons.Length; i++)
        {
            boosterButtons[i].onClick.RemoveAllListeners();
        }
    }

    private void OnEnable()
    {
        Notifications.Instance.Register("ClosedPopup", OnPopupClosed);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("ClosedPopup", OnPopupClosed);
    }
    #endregion UNITY_CALLBACKS
    #region PRIVATE_METHODS

    #endregion PRIVATE_METHODS

    #region NOTIFICATIONS
    /// <summary>
    /// Inventory key per slot, passed to the buy popup as boosterType.
    /// </summary>
    private string[] boosterTypes;
    private void OnPopupClosed(object payload)
    {
        if (payload is ClosePopupParameters)
        {
            var popupName = ((ClosePopupParameters)payload).PopupName;

            if (popupName == "BuyBoosterPopup")
            {
                Init();
            }
        }
    }
    #endregion NOTIFICATIONS
}
