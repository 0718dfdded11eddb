/*
 * Shows a numeric count, such as lives or coins, in a text label, and reacts to three broadcast
 * notifications, each filtered against the type chosen in widgetType. A count notification sets
 * the label directly, shows a text override, or starts a coroutine that counts frame by frame with
 * optional tick sounds. A settings notification overwrites the count-animation settings with its
 * non-null fields. An animatable notification spawns a prefab that travels to widgetItem and
 * writes the label when it arrives. Handlers are registered in Awake and removed in OnDestroy, so
 * they keep listening while the object is disabled. Numbers use da-DK digit grouping.
 */
using Midavel.GameTemplate;
using MidaVel.Plugin.Backend;
using System.Collections;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Payload for count updates; a widget reacts only when the payload's exact runtime type equals its
/// picked type, and getCount is called when the payload is handled, not when it is posted.
/// </summary>
public class WidgetCount
{
    public System.Func<int> getCount;
    public bool animateCount;
    public string textOverride;
    public bool showInfiniteLives;
}

public class AnimatableWidgetCount
{
    /// <summary>
    /// Compared against the picked type, so only widgets of that type spawn the object.
    /// </summary>
    public System.Type widgetToUpdate;
    public System.Func<int> getCount;
    public GameObject objectPrefab;
    public Vector3 spawnPosition;
    public string animationPath;
    public string textOverride;
    public float PitchIncrease;
    public bool PlaySound;
    public Transform Parent;
}

public class WidgetUpdate
{
    public System.Type widgetToUpdate;
    public AnimationCurve countCurve;
    /// <summary>
    /// A null field leaves the widget's current setting unchanged.
    /// </summary>
    public float? countTime;
    public bool? animateOnAwake;
    public bool? playTickSound;
    public int? tickSoundInterval;
    public float? pitchIncreasePerTick;
    public float? minDelayBetweenTicks;

}

public class Widget : MonoBehaviour
{
    // customization fields
    [SerializeField] [TypePickerQualifier(typeof(WidgetCount))] TypePicker widgetType;
    [Header("Customization")]
    [SerializeField] AnimationCurve countCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    /// <summary>
    /// Duration of the animated count in seconds; each frame advances progress by deltaTime divided
    /// by this value.
    /// </summary>
    [SerializeField] float countTime = 1f;
    /// <summary>
    /// Count units per tick sound; an interval of 10 plays a tick each time the displayed value
    /// crosses a multiple of 10.
    /// </summary>
    [SerializeField] int tickSoundInterval = 1;
    [SerializeField] float pitchIncreasePerTick = 0.01f;
    

    // references
    [Header("References")]
    [SerializeField] GameObject infiniteMark;
    [SerializeField] TextMeshProUGUI countLabel;
    // widgetItem is used as target position for the animated objects
    [SerializeField] Transform widgetItem;

    [SerializeField] bool updateOnEnable = false;
    [SerializeField] bool animateOnAwake = false;
    [SerializeField] bool playTickSound = false;
    [SerializeField] float minDelayBetweenTicks = 0f;
    [SerializeField] Animator[] animators;

    // events
    [Header("Events")]
    [SerializeField] UnityEvent onCountStarted;
    [SerializeField] UnityEvent onCountDone;

    public TypePicker WidgetType => widgetType;
    public RectTransform WidgetTextTrans => countLabel.rectTransform;

    // lifecycle methods
    private void Awake()
    {
        if (animateOnAwake)
        {
            // Creates an instance of the picked type, which must derive from WidgetCount; this
            // runs before the handlers are registered below.
            WidgetCount newAnimatedCount = (WidgetCount)widgetType.GetNewGenericObject();
            newAnimatedCount.animateCount = true;
            UpdateCount(newAnimatedCount);
        }
        Notifications.Instance.Register("Updated widget counts", UpdateCount);
        Notifications.Instance.Register("Updated widget", UpdateWidget);
        Notifications.Instance.Register("Updated widget counts with animatables", UpdateWidgetAnimatable);
    }

    private void OnEnable()
    {
        // Reads the player's values without animation; only the lives and coin widget types are
        // refreshed, and other types keep their text.
        if (updateOnEnable)
        {
            Player p = BackendAdapter.Instance.GetPlayer();
            var Type = WidgetType.PickedType;
            if (Type == typeof(LivesWidget))
            {
                var culture = new CultureInfo("da-DK"); // vores værdi
                countLabel.text = p.lives.ToString("N0", culture);
            }
            else if (Type == typeof(CoinWidget))
            {
                var culture = new CultureInfo("da-DK"); // vores værdi
                countLabel.text = p.inventory["coins"].ToString("N0", culture);
            }

        }
    }

    private void OnDestroy()
    {
        Notifications.Instance.Unregister("Updated widget counts", UpdateCount);
        Notifications.Instance.Unregister("Updated widget", UpdateWidget);
        Notifications.Instance.Unregister("Updated widget counts with animatables", UpdateWidgetAnimatable);
    }

    private void UpdateWidgetAnimatable(object payload)
    {
        // Payloads of any other type are ignored.
        var update = payload as AnimatableWidgetCount;
        if (update != null)
        {
            if (update.widgetToUpdate == widgetType.PickedType)
            {

                // Falls back to this widget's transform when no parent is given.
                var animatableInstance = Instantiate(update.objectPrefab, update.spawnPosition, Quaternion.identity, update.Parent ?? transform);
                var animComp = animatableInstance.GetComponent<Animatable>();

                ObjectAnimation animation;
                if (string.IsNullOrEmpty(update.textOverride))
                {
                    animation = new AnimateTo(widgetItem.position, animComp, update.animationPath)
                    {
                        callback = () =>
                        {
                            // The count is read when the object arrives, so it reflects the value
                            // at that moment.
                            var count = update.getCount();
                            var _culture = new CultureInfo("da-DK");
                            countLabel.text = count.ToString("N0", _culture);
                            onCountDone.Invoke();

                            Destroy(animatableInstance);
                        }
                    };
                }
                else
                {
                    animation = new AnimateTo(widgetItem.position, animComp, update.animationPath)
                    {
                        callback = () =>
                        {
                            // Unlike the numeric branch, this branch can play a pling pitched 1
                            // plus PitchIncrease.
                            countLabel.text = update.textOverride;
                            if (update.PlaySound)
                            {
                                SoundManager.Instance.PlaySound("CoinPling", 1f+update.PitchIncrease);

                            }
                            onCountDone.Invoke();
                            Destroy(animatableInstance);
                        }
                    };
                }
                animation.Play(this);
            }
        }
    }

    private void UpdateWidget(object payload)
    {
        var update = payload as WidgetUpdate;
        if (update != null)
        {
            if (update.widgetToUpdate == widgetType.PickedType)
            {
                // Each setting is replaced only when its nullable value is present.
                countTime = update.countTime.HasValue ? update.countTime.Value : countTime;
                animateOnAwake = update.animateOnAwake.HasValue ? update.animateOnAwake.Value : animateOnAwake;
                playTickSound = update.playTickSound.HasValue ? update.playTickSound.Value : playTickSound;
                tickSoundInterval = update.tickSoundInterval.HasValue ? update.tickSoundInterval.Value : tickSoundInterval;
                pitchIncreasePerTick = update.pitchIncreasePerTick.HasValue ? update.pitchIncreasePerTick.Value : pitchIncreasePerTick;
                minDelayBetweenTicks = update.minDelayBetweenTicks.HasValue ? update.minDelayBetweenTicks.Value : minDelayBetweenTicks;
            }
        }
    }

    private void UpdateCount(object payload)
    {
        // Exact type equality: a payload of a subclass of the picked type does not match.
        if (payload.GetType() == widgetType.PickedType)
        {
            WidgetCount update = (WidgetCount)payload;
            // Toggles the infinite mark according to the payload's showInfiniteLives flag.
            if (infiniteMark != null)
            {
                infiniteMark.gameObject.SetActive(update.showInfiniteLives);
            }

            if (string.IsNullOrEmpty(update.textOverride)) // if there's no override for text, do animations etc
            {
                var count = update.getCount();
                if (!update.animateCount)
                {
                    onCountStarted.Invoke();
                    var _culture = new CultureInfo("da-DK");
                    countLabel.text = count.ToString("N0", _culture);
                    onCountDone.Invoke();
                }
                else
                {
                    StartCoroutine(UpdateCountAnimated(count));
                }
            }
            else
            {
                // The override text is shown immediately, and neither event is invoked.
                countLabel.text = update.textOverride;
            }
        }
    }

    IEnumerator UpdateCountAnimated(int countTo) 
    {
        var culture = new CultureInfo("da-DK");
        int countFrom = 0;


        // Triggers a Bounce on every listed animator before counting starts, including when the
        // value turns out unchanged.
        if (animators != null)
        {
            //Set trigger on all the animators to have the animations happen simultaneously
            foreach (var anim in animators)
            {
                anim.SetTrigger("Bounce");
            }
        }
        // The starting value is whatever number the label shows; with da-DK grouping, "1.234"
        // becomes 1234 once the separators are removed.
        if (int.TryParse(countLabel.text.Replace(culture.NumberFormat.NumberGroupSeparator, ""), out countFrom)) //if it isn't flagged for animation but it's supposed to update, it should be set proper instead
        {
            if (countFrom == countTo)
            {
                // Nothing changes, so neither event fires.
                yield break;
            }
            int coinCount = 0;
            float pitch = 1f;
            float lastTickPlayed = Time.time;
         
            onCountStarted.Invoke();
            // Starts one frame in; with countTime 1 and a 0.02 second frame, t begins at 0.02 and
            // the loop runs about 50 frames.
            var t = Time.deltaTime / countTime;
            while (t < 1)
            {
                // The curve reshapes progress before interpolating, and the cast truncates; from 0
                // to 100 at a curve value of 0.555, the label shows 55.
                var currentCount = (int)Mathf.Lerp(countFrom, countTo, countCurve.Evaluate(t));
                countLabel.text = currentCount.ToString("N0", culture);
                if(playTickSound)
                {
                    int previousCount = coinCount;
                    // Starts from 0, so when counting from a nonzero value the first frame usually
                    // changes coinCount and plays a tick.
                    coinCount = currentCount / tickSoundInterval;
                    // A tick needs a new interval bucket and at least minDelayBetweenTicks since
                    // the last tick; each tick raises the pitch.
                    if (previousCount != coinCount && Time.time - lastTickPlayed >= minDelayBetweenTicks)
                    {
                        SoundManager.Instance.PlaySound("CoinPling", pitch);
                        lastTickPlayed = Time.time;
                        pitch += pitchIncreasePerTick;
                    }
                }
                t += Time.deltaTime / countTime;
                yield return null;
            }
            // The loop exits before t reaches 1, so the exact target value is written here, along
            // with one final pling at the accumulated pitch.
            countLabel.text = countTo.ToString("N0", culture);
            SoundManager.Instance.PlaySound("CoinPling", pitch);
            onCountDone.Invoke();
        }
        else // set proper to avoid flickering
        {
            // Reached when the label text is not a number, for example after a text override; the
            // target value is written at once.
            onCountStarted.Invoke();
            countLabel.text = countTo.ToString("N0", culture);
            onCountDone.Invoke();
        }
    }
}
