/*
 * Animates a number counting between two values on a TextMeshPro label, one coroutine per call.
 * The count moves speed units per second, and the rate grows by accel each second. Whole units are
 * taken from a fractional remainder each frame, and the value is clamped at the target. Particles
 * play while it counts and the Animator's "Bounce" trigger fires at the end. The formatting
 * variant writes to a given label with Danish grouping, plays sounds at count intervals and calls
 * a callback after the final value is shown.
 */
using System;
using System.Collections;
using System.Globalization;
using MidaVel.Plugin.Backend;
using UnityEngine;
using TMPro;
using MidaVel;
using UnityEngine.Serialization;

[RequireComponent(typeof(Animator), typeof(TextMeshProUGUI))]
public class TextAnimation : MonoBehaviour
{
    /// <summary>
    /// Units per second at the start of a count; PlayAnimationFixedTime overwrites both fields, and
    /// later calls keep those values.
    /// </summary>
    public float speed = 50f;
    public float accel = 100f;
    [SerializeField] private ParticleSystem particleSys;
    private IEnumerator animationRoutine = null;

    private Animator anim;
    private TextMeshProUGUI text;

    /// <summary>
    /// Lazy lookups; Unity's overloaded bool check fetches again after the cached component is
    /// destroyed.
    /// </summary>
    private Animator Anim => anim
        ? anim
        : anim = GetComponent<Animator>();

    private TextMeshProUGUI Txt => text
        ? text
        : text = GetComponent<TextMeshProUGUI>();

    private void OnEnable()
    {
        if (particleSys != null) particleSys.Stop();
    }

    public void Set(int vouchers)
    {
        Txt.text = vouchers.ToString();
    }

    public void PlayAnimationFixedTime(float time, TextMeshProUGUI textToFormat, int endValue, int startValue = 0, string sound = null, int soundInterval = 1000, float pitchIncrease = 0.001f, System.Action callback = null, bool bounceOnDone = true)
    {
        // Speed comes from the distance to count and acceleration shortens the run: 0 to 1000 with
        // time 2 gives 500/s and 250/s², reaching 1000 after about 1.46 s.
        speed = Mathf.Abs(endValue - startValue)/time;
        accel = speed/2f;
        PlayAnimation(textToFormat, endValue, startValue, sound, soundInterval, pitchIncrease, callback, bounceOnDone);
    }
    
    public void PlayAnimation(int toValue, int fromValue = 0)
    {
        // StartCoroutine can't run on an inactive object, so the call is dropped and nothing
        // changes.
        if (!gameObject.activeInHierarchy) return;
        
        StartCoroutine(_CountUp(fromValue, toValue));
    }

    public void PlayAnimation(TextMeshProUGUI textToFormat, int endValue, int startValue = 0, string sound = null, int soundInterval = 1000, float pitchIncrease = 0.001f, System.Action callback = null, bool bounceOnDone = true)
    {
        // When dropped here, the callback never runs.
        if (!gameObject.activeInHierarchy) return;

        StartCoroutine(CountUpTextFormat(textToFormat, endValue, startValue, soundInterval, sound, pitchIncrease, callback, bounceOnDone));
    }

    IEnumerator _CountUp(int startCount, int endCount)
    {
        // start counting
        float countSpeed = speed;
        float rest = 0;
        int currCount = startCount;

        if (particleSys != null) particleSys.Play();

        // Equal values take the else branch, whose loop doesn't run, so the text stays unchanged
        // and only the bounce plays.
        if (startCount < endCount)
        {
            while (currCount < endCount)
            {
                // rest must exceed 1 before whole units move: at speed 50 and 60 fps the first
                // frame adds 0.83 and nothing changes, and the second reaches 1.67, adds 1 and
                // keeps 0.67.
                rest += countSpeed * Time.deltaTime;
                if (rest > 1f)
                {
                    var addition = Mathf.FloorToInt(rest);
                    rest -= addition;
                    currCount += addition;
                }
                if (currCount > endCount)
                {
                    currCount = endCount;
                }
            
                countSpeed += accel * Time.deltaTime;
                Txt.text = $"{currCount:n0}";
                yield return null;
            }
        }
        else
        {
            while (currCount > endCount)
            {
                rest += countSpeed * Time.deltaTime;
                if (rest > 1f)
                {
                    var substraction = Mathf.FloorToInt(rest);
                    rest -= substraction;
                    currCount -= substraction;
                }
                if (currCount < endCount)
                {
                    currCount = endCount;
                }
            
                countSpeed += accel * Time.deltaTime;
                Txt.text = $"{currCount:n0}";
                yield return null;
            }
        }
        
        Anim?.SetTrigger("Bounce"); // bounce on done
        if (particleSys != null) particleSys.Stop();
    }

    IEnumerator CountUpTextFormat(TextMeshProUGUI textToFormat, int endValue, int startValue, int soundInterval, string sound = null, float pitchIncrease = 0.005f, System.Action callback = null, bool bounceOnDone = true)
    {
        float countSpeed = speed;
        int currCount = startValue;
        float rest = 0;
        var lastCount = startValue;
        var pitch = 1f;
        // Danish formatting groups thousands with a period, so 12345 shows as 12.345.
        CultureInfo culture = new CultureInfo("da-DK");

        if (particleSys != null) particleSys.Play();

        if (startValue < endValue)
        {
            while (currCount < endValue)
            {
                // Checked before stepping, the sound fires once the count has moved more than
                // soundInterval past the last sound and raises the pitch each time, while counting
                // down lowers it.
                if (currCount > lastCount + soundInterval && sound != null)
                {
                    SoundManager.Instance.PlaySound(sound, pitch);
                    pitch += pitchIncrease;
                    lastCount = currCount;
                }
                
                rest += countSpeed * Time.deltaTime;
                if (rest > 1)
                {
                    var addition = Mathf.FloorToInt(rest);
                    rest -= addition;
                    currCount += addition;
                }
                if (currCount > endValue)
                {
                    currCount = endValue;
                }
            
                countSpeed += accel * Time.deltaTime;
                textToFormat.text = currCount.ToString("N0",culture);
                yield return new WaitForEndOfFrame();
            }
        }
        else // if valuechange is negative
        {
            while (currCount > endValue)
            {
                if (currCount < lastCount - soundInterval && sound != null)
                {
                    SoundManager.Instance.PlaySound(sound, pitch);
                    pitch -= pitchIncrease;
                    lastCount = currCount;
                }
                
                rest += countSpeed * Time.deltaTime;
                if (rest > 1f)
                {
                    var substraction = Mathf.FloorToInt(rest);
                    rest -= substraction;
                    currCount -= substraction;
                }
                if (currCount < endValue)
                {
                    currCount = endValue;
                }
            
                countSpeed += accel * Time.deltaTime;
                textToFormat.text = currCount.ToString("N0",culture);
                yield return new WaitForEndOfFrame();
            }
        }
        
        if (bounceOnDone) Anim?.SetTrigger("Bounce"); // bounce on done
        // Writing endValue again covers equal values, where neither loop ran.
        textToFormat.text = endValue.ToString("N0",culture);
        callback?.Invoke();
        if (particleSys != null) particleSys.Stop();
    }
}
