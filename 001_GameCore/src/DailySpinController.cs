/*
 * Spins a prize wheel when "Daily Spin Button Clicked" arrives and grants the segment it stops on.
 * The coroutine turns the spinner at a random torque in degrees per second for a random delay,
 * then slows it by friction to at most 20, may creep it to a segment boundary, and passes the
 * final z angle to ActivateReward. That method sums each reward's degrees to find the segment,
 * applies the reward, dispatches events and may settle the wheel with FixFinalRotation.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using MidaVel;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Interfaces;
using UnityEngine;

public class DailySpinController : MonoBehaviour
{
    [SerializeField]
    private Transform spinner;

    /// <summary>
    /// Torque range in degrees per second; its sign sets the spin direction.
    /// </summary>
    [SerializeField, Range(-1000, 1000)]
    private float minTorque;

    [SerializeField, Range(-1000, 1000)]
    private float maxTorque;

    [SerializeField, Range(0, 10)]
    private float minDelay;

    [SerializeField, Range(0, 10)]
    private float maxDelay;

    /// <summary>
    /// Deceleration in degrees per second per second, applied after the delay.
    /// </summary>
    [SerializeField, Range(1, 360)]
    private float friction;

    public List<SpinReward> rewards;
    /// <summary>
    /// Degrees subtracted from the stop angle before segment lookup, and also the starting phase of
    /// the tick counter.
    /// </summary>
    public float rewardsOffset = 0f;
    public bool useRotationFix = true;

    void OnEnable()
    {
        Notifications.Instance.Register("Daily Spin Button Clicked", Spin);
    }

    void OnDisable()
    {
        Notifications.Instance.Unregister("Daily Spin Button Clicked", Spin);
    }

    private void Spin(object payload)
    {
        var torque = UnityEngine.Random.Range(minTorque, maxTorque);
        var delay = UnityEngine.Random.Range(minDelay, maxDelay);
        StartCoroutine(Spin(torque, delay, (int)Mathf.Sign(torque)));
    }

    private void ActivateReward(float degrees)
    {
        degrees -= rewardsOffset;
        // The C# remainder keeps the sign, so the angle is brought back into 0..360: one smaller
        // than rewardsOffset falls in the last segments, where it lies on the wheel.
        degrees = (degrees % 360 + 360) % 360;
        float arcLength = 0f;
        // Segments are cumulative: with eight 45° rewards, offset 10 and a stop at 100°, the angle
        // is 90 and reward 1 wins because 90 <= 90. If the arcs total less than the angle, nothing
        // is granted and the error below is logged.
        for (int i = 0; i < rewards.Count; i ++)
        {
            arcLength += rewards[i].degrees;
            if (degrees <= arcLength)
            {
                // The settle target uses equal slices of 360 / Count, whatever each reward's own
                // degrees are.
                var rotationTargetValue = (360f/rewards.Count)*i + rewardsOffset;
                if (useRotationFix)
                {
                    StartCoroutine(FixFinalRotation(rotationTargetValue));
                }
                rewards[i].reward.ApplyReward();
                Notifications.Instance.Dispatch("Daily Spin Reward", rewards[i].reward);
                Notifications.Instance.DispatchGameEvent(new DailySpinEvent());

                var player = BackendAdapter.Instance.GetPlayer();
                var attemptAvailable = !player.extraSpinAdAvailable;
                Notifications.Instance.DispatchGameEvent(new ExtraSpinAdEvent(attemptAvailable));
                Notifications.Instance.DispatchGameEvent(new ExtraSpinEvent(false));
                return;
            }
        }

        Debug.LogError($"User wasn't rewarded anything, despite running the reward method (from DailySpinController.cs). Counted degrees: {arcLength} degrees: {degrees}");
    }

    IEnumerator Spin(float torque, float delay, int direction)
    {
        // this is the value the currently showing reward is supposed to take up in degrees
        var currentRewardDegrees = -rewardsOffset;
        var rewardDegrees = (360f/rewards.Count);
        while(delay > 0)
        {
            yield return null;
            delay -= Time.deltaTime;
            // Counts absolute travel within one slice; on passing a slice it keeps the remainder
            // and sends "Daily Spin Tick", at most once per frame, so eight rewards tick about
            // every 45°.
            currentRewardDegrees += Mathf.Abs(torque*Time.deltaTime);
            spinner.Rotate(new Vector3(0f, 0f, torque*Time.deltaTime));

            if (currentRewardDegrees > rewardDegrees)
            {
                currentRewardDegrees %= rewardDegrees;
                Notifications.Instance.Dispatch("Daily Spin Tick", null);
            }
        }
        // Friction cuts the magnitude toward zero in either direction: torque 500 with friction
        // 100 takes 4.8 seconds to fall to 20.
        while(torque*direction > 20)
        {
            yield return null;
            torque -= friction*Time.deltaTime*direction;
            currentRewardDegrees += Mathf.Abs(torque*Time.deltaTime);
            spinner.Rotate(new Vector3(0f, 0f, torque*Time.deltaTime));

            if (currentRewardDegrees > rewardDegrees)
            {
                currentRewardDegrees %= rewardDegrees;
                Notifications.Instance.Dispatch("Daily Spin Tick", null);
            }
        }

        if (useSlowRotationToEnd)
        {
            var currentRotation = spinner.rotation.eulerAngles.z;
            var arcPosition = 0f;
            var degreeGoal = 0f;
            // The goal is the nearest segment boundary at or ahead of the wheel in the spin
            // direction, and rewardsOffset is not applied here.
            if (direction > 0)
            {
                for (int i = 0; i < rewards.Count; i ++)
                {
                    arcPosition += rewards[i].degrees;
                    if (currentRotation%360 <= arcPosition)
                    {
                        degreeGoal = arcPosition;
                        break;
                    }
                }
            }
            else
            {
                arcPosition = 360;
                for (int i = rewards.Count-1; i >= 0; i --)
                {
                    arcPosition -= rewards[i].degrees;
                    if (currentRotation%360 >= arcPosition)
                    {
                        degreeGoal = arcPosition;
                        break;
                    }
                }
            }
            // Creeps at no more than 20°/s until within 1° of the goal, then zeroes torque to
            // leave the loop.
            while (torque * direction > 0)
            {
                yield return null;
                torque = Mathf.Clamp(torque, -20, 20);
                spinner.Rotate(new Vector3(0f, 0f, torque*Time.deltaTime));
                if (Mathf.Abs(degreeGoal - spinner.rotation.eulerAngles.z) <= 1) torque = 0;

            }
        }

        Debug.Log($"Spinner rotation: {spinner.rotation.eulerAngles.z}, modulus: {spinner.rotation.eulerAngles.z % 360}");

        var finalDegrees = Mathf.Abs(spinner.rotation.eulerAngles.z% 360);
        ActivateReward(finalDegrees);
    }

    public bool useSlowRotationToEnd;

    IEnumerator FixFinalRotation(float target)
    {
        yield return new WaitForSeconds(0.2f);
        float elapsedTime = 0;
        // Overshoots the target by half the remaining gap, then settles back: from 30° toward 45°
        // it swings to 52.5° in about 0.25 s, pauses 0.1 s, returns over about 0.5 s and snaps
        // exactly. A target of 0 gets no overshoot.
        var extraMovement = (target - spinner.eulerAngles.z) * 0.5f;
        if (target == 0) extraMovement = 0;
        while (elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime * 4f;
            spinner.eulerAngles = new Vector3(spinner.eulerAngles.x, spinner.eulerAngles.y, Mathf.LerpAngle(spinner.eulerAngles.z, target + extraMovement, elapsedTime));
            yield return null;
        }
        elapsedTime = 0;
        yield return new WaitForSeconds(0.1f);
        while (elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime * 2f;
            spinner.eulerAngles = new Vector3(spinner.eulerAngles.x, spinner.eulerAngles.y, Mathf.LerpAngle(spinner.eulerAngles.z, target, elapsedTime));
            yield return null;
        }
        spinner.eulerAngles = new Vector3(spinner.eulerAngles.x, spinner.eulerAngles.y, target);
    }
}
