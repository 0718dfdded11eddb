/*
 * Flies objects from a start point to a target: after startAnimationDelay each object moves over
 * duration, and on arriving it dispatches the set notification and, if asked, is hidden. The
 * animator that showed the objects is stopped first, so that it no longer places them.
 */
using System.Collections;
using System.Collections.Generic;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class MovingAnimation : MonoBehaviour
{
    public float duration = 1f;
    public float startAnimationDelay = 0.5f;

    private List<Transform> objects = new List<Transform>();
    private Transform start;
    private Transform target;
    private bool hideOnArrival;
    private Animator animator;
    private string notification;

    public void SetupObjects(List<Transform> objects, Transform start, Transform target, bool hideOnArrival)
    {
        this.objects = objects;
        this.start = start;
        this.target = target;
        this.hideOnArrival = hideOnArrival;
    }

    public void SetupObjects(Transform obj, Transform start, Transform target, bool hideOnArrival)
    {
        SetupObjects(new List<Transform> { obj }, start, target, hideOnArrival);
    }

    public void SetupAnimator(Animator animator)
    {
        this.animator = animator;
    }

    public void SetupNotification(string notification)
    {
        this.notification = notification;
    }

    public IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(startAnimationDelay);
        if (animator != null)
        {
            animator.enabled = false;
        }
        Vector3 from = start.position;
        for (float t = 0f; t < 1f; t += Time.deltaTime / duration)
        {
            foreach (var obj in objects)
            {
                obj.position = Vector3.Lerp(from, target.position, t);
            }
            yield return null;
        }
        foreach (var obj in objects)
        {
            obj.position = target.position;
            if (hideOnArrival)
            {
                obj.gameObject.SetActive(false);
            }
            if (notification != null)
            {
                Notifications.Instance.Dispatch(notification, null);
            }
        }
    }
}
