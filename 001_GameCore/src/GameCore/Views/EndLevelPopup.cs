/*
 * Shows the level-complete popup with its stars, its objectives and their met state, and a coin
 * bonus that counts up into the top bar coin widget. Show sets the top bar, one frame later, to
 * the current coin total minus the bonus. OnShowComplete then pops stars every 0.2 seconds while a
 * text animation runs, and its callback starts CountUpBank. After half a second, CountUpBank
 * starts CoinReward, which raises the top bar five coins per frame with flying coin animations and
 * ends on the exact total. The bonus is the special-pieces coins plus a fixed 60.
 */
using PVBackendLogic;
using PVBackendLogic.Events;
using MidaVel.PopupMediator;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Logic.Events;

namespace GameCore.Views
{
public class EndLevelPopup : Popup<EndLevelVO>
{
    #region Scene Objects

    public GamePieceCache cache;

    public Animator[] starsActiveAnim;
    public TextMeshProUGUI title;
    public TextMeshProUGUI[] objectivesMetLabel;
    public Image[] objectiveImages;
    public Image[] checkBoxes;

    public PopupButton continueButton;
    public PopupButton closeButton;

    public GameObject[] objectives;
    public Sprite popcornSprite;
    public Sprite bubbles;
    public Sprite ghostSprite;
    public Sprite boxSprite;

    [SerializeField]
    TextMeshProUGUI levelBonusCoins;
    [SerializeField]
    TextMeshProUGUI specialPiecesCoins;
    [SerializeField]
    TextMeshProUGUI totalCoins;

    [SerializeField]
    TextAnimation totalBonusTextAnimation;

    [SerializeField]
    TextMeshProUGUI topbarCoinText;

    [SerializeField]
    Image topbarCoin;
    [SerializeField]
    Image totalScoreCoin;

    [SerializeField]
    GameObject coinRewardPrefab;
    #endregion

    private int stars;
    /// <summary>
    /// Bonus counting starts from zero, so the count-up covers the whole endBonus.
    /// </summary>
    private int startBonus;
    private int endBonus;
    /// <summary>
    /// Player coin total read at Show; the top bar starts at this value minus endBonus and finishes
    /// on it.
    /// </summary>
    private int endTotalCoins;
    private Player player;
    private GameObject topbarInstance;



    /// <summary>
    /// Waits one frame before setting the widget, so the update lands after the frame Show runs in.
    /// </summary>
    IEnumerator SetTopBarCount(int coincount)
    {
        yield return null;

        Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget()
        {
            getCount = () => coincount,
            animateCount = false

        });
    }

    public override void Show(EndLevelVO viewObject)
    {
        base.Show(viewObject);

        player = BackendAdapter.Instance.GetPlayer();

        startBonus = 0;
        // With 40 special-piece coins and 500 coins held, endBonus is 100 and the top bar starts
        // at 400.
        endBonus = viewObject.specialPiecesCoins + 60;
        endTotalCoins = player.inventory["coins"];

        StartCoroutine(SetTopBarCount(endTotalCoins - endBonus));

        stars = viewObject.stars;

        for (int i = 0; i < starsActiveAnim.Length; i++)
        {
            starsActiveAnim[i].gameObject.SetActive(false);
        }

        BackendAdapter.Instance.GetPlayer().newStars = viewObject.stars;

        // Fills a format placeholder in the title with the one-based level number, so levelIdx 0
        // shows 1.
        title.text = string.Format(title.text, (viewObject.levelIdx + 1).ToString());

        for (int i = 0; i < objectives.Length; i++)
        {
            // Hides objective rows the level does not use.
            objectives[i].SetActive(i < viewObject.objectives.Length);
        }
        for (int i = 0; i < viewObject.objectivesMet.Length; i++)
        {
            // An objective counts as met when its value here is below 1, and only then is its
            // check box shown.
            var completed = viewObject.objectivesMet[i] < 1;
            checkBoxes[i].gameObject.SetActive(completed);
            // The element sprite is the default. The popcorn and bubble objective types, then
            // ghost and box removals, override it, checked in that order.
            objectiveImages[i].sprite = cache.Lookup.GetUISprite(viewObject.objectives[i].Element);

            if (viewObject.objectives[i].type == ObjectiveType.PopPopcorn)
            { 
                objectiveImages[i].sprite = popcornSprite;
            }
            else if (viewObject.objectives[i].type == ObjectiveType.RemoveBubbles)
            {
                objectiveImages[i].sprite = bubbles;
            }
            else if(viewObject.objectives[i].removeFromBoardElements == RemoveFromBoardElements.ghost_colorized)
            {
                objectiveImages[i].sprite = ghostSprite;
            }
            else if (viewObject.objectives[i].removeFromBoardElements == RemoveFromBoardElements.box_colorized)
            {
                objectiveImages[i].sprite = boxSprite;
            }
        }
        levelBonusCoins.text = viewObject.levelBonusCoins.ToString();
        specialPiecesCoins.text = viewObject.specialPiecesCoins.ToString();

        availableActions[continueButton.uiAction] = o => {
            OnCloseClick();
        };

        availableActions[closeButton.uiAction] = o => {
            OnCloseClick();
        };

    }

    public override void Hide()
    {
        base.Hide();
        Destroy(topbarInstance);
    }

    protected override void OnShowComplete()
    {
        base.OnShowComplete();
        StartCoroutine(StarPop());
        
        Debug.Log("Counting up to " + endBonus + " from " + startBonus);

        // The callback passed here starts CountUpBank, which leads on to the coin flight.
        totalBonusTextAnimation.PlayAnimation(totalCoins, endBonus, startBonus, null, 1000, 0.001f, () => StartCoroutine(CountUpBank()), true);

    }

    IEnumerator CountUpBank()
    {
        yield return new WaitForSeconds(0.5f);
        totalBonusTextAnimation.PlayAnimation(startBonus, endBonus);
        StartCoroutine(CoinReward());
    }

    /// <summary>
    /// With endBonus 100, this dispatches at i = 0, 5, and so on up to 95, one per frame and twenty
    /// in all. A final dispatch with the exact total follows, so the widget ends on endTotalCoins
    /// whatever the step.
    /// </summary>
    IEnumerator CoinReward()
    {
        int totalCoinCount = endBonus - startBonus;
        int rewardStep = 5;

        for (int i = 0; i < totalCoinCount; i+=rewardStep)
        {
            Notifications.Instance.Dispatch("Updated widget counts with animatables", new AnimatableWidgetCount()
            {
                animationPath = "Animations/Coins/CoinReward",
                getCount = () => endTotalCoins - endBonus + i,
                objectPrefab = coinRewardPrefab,
                spawnPosition = totalScoreCoin.transform.position,
                widgetToUpdate = typeof(CoinWidget),
                PlaySound = false,
                Parent = transform
            });

            yield return null;
        }

        Notifications.Instance.Dispatch("Updated widget counts with animatables", new AnimatableWidgetCount()
        {
            animationPath = "Animations/Coins/CoinReward",
            getCount = () => endTotalCoins,
            objectPrefab = coinRewardPrefab,
            spawnPosition = totalScoreCoin.transform.position,
            widgetToUpdate = typeof(CoinWidget),
            PlaySound = false,
            Parent = transform
        });
    }

    /// <summary>
    /// Activates one star slot every 0.2 seconds, showing the first stars slots and leaving the
    /// rest hidden.
    /// </summary>
    IEnumerator StarPop()
    {
        for(int i = 0; i<starsActiveAnim.Length; i++)
        {
            starsActiveAnim[i].gameObject.SetActive( i < stars);
            yield return new WaitForSeconds(0.2f);
        }
    }
}
}
