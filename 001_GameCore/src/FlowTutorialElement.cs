/*
 * A tutorial step that runs when its flow state is entered, through the base class starting
 * DoTutorial. It waits initialDelay, fades in whichever highlight, arrow, text and
 * dynamic-highlight layers are enabled, and then polls the progress flag each frame. Progress
 * comes from a targetButton click, or, when no press is required, from the showDuration timer or
 * any touch if tapToSkip is set. It then fades everything out and exits the state through
 * TutorialDone. If the state is exited some other way first, OnStateExited does the fade-out
 * instead.
 */
using System;
using System.Collections;
using MidaVel.Plugin.Backend;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FlowTutorialElement : FlowTutorialElementBase
{
    /// <summary>
    /// Only read by OnValidate: when set, the editor shows each layer whose toggle is on, otherwise
    /// all linked layers are hidden.
    /// </summary>
    [SerializeField] private bool preview;
    
    [Header("Tutorial Settings"), Space()]
    [SerializeField] private bool hasHighlight;
    [SerializeField, ShowIf(nameof(hasHighlight), true)] private float highlightFadeInTime = 0.8f;
    [SerializeField, ShowIf(nameof(hasHighlight), true)] private float highlightFadeOutTime = 0.4f;
    /// <summary>
    /// Delay passed to circleFader.FadeIn alongside the fade-in time.
    /// </summary>
    [SerializeField, ShowIf(nameof(hasHighlight), true)] private float higlightDelay;

    [SerializeField] private bool hasDynamicHighlight;
    
    [SerializeField] private bool hasArrow;
    [SerializeField, ShowIf(nameof(hasArrow), true)] private float arrowFadeInTime = 0.4f;
    [SerializeField, ShowIf(nameof(hasArrow), true)] private float arrowFadeOutTime = 0.4f;
    [SerializeField, ShowIf(nameof(hasArrow), true)] private float arrowDelay;

    [SerializeField] private bool hasText;
    [SerializeField, ShowIf(nameof(hasText), true)] private float textFadeInTime = 0.4f;
    [SerializeField, ShowIf(nameof(hasText), true)] private float textFadeOutTime = 0.4f;
    [SerializeField, ShowIf(nameof(hasText), true)] private float textDelay;

    [Space]
    [SerializeField] private bool requireButtonPress;
    [SerializeField, ShowIf(nameof(requireButtonPress), true)] private Button targetButton;
    
    /// <summary>
    /// Seconds before Progress fires on its own; used only when no button press is required.
    /// </summary>
    [SerializeField, ShowIf(nameof(requireButtonPress), false)]
    private float showDuration = 5;

    [SerializeField, ShowIf(nameof(requireButtonPress), false)]
    private bool tapToSkip;

    [Space]
    [SerializeField] private float initialDelay;

    [Header("Object Links")]
    [SerializeField] private TutorialFaderCircle circleFader;
    [SerializeField] private TutorialFader arrowFader;
    [SerializeField] private TutorialFaderText textFader;
    [SerializeField] private ImageFader dynamicHighlightFadeFader;
    [SerializeField] private GameObject interactionBlocker;

    /// <summary>
    /// Set by Progress and polled every frame by DoTutorial; OnStateExited also reads it to tell
    /// whether DoTutorial already faded out.
    /// </summary>
    private bool progress;

    /// <summary>
    /// Uses null-conditional calls because object links may still be unassigned while editing in
    /// the inspector.
    /// </summary>
    private void OnValidate() {
        if (preview) {
            circleFader?.gameObject.SetActive(hasHighlight);
            arrowFader?.gameObject.SetActive(hasArrow);
            textFader?.gameObject.SetActive(hasText);
            dynamicHighlightFadeFader?.gameObject.SetActive(hasDynamicHighlight);
        } else {
            circleFader?.gameObject.SetActive(false);
            arrowFader?.gameObject.SetActive(false);
            textFader?.gameObject.SetActive(false);
            dynamicHighlightFadeFader?.gameObject.SetActive(false);
        }
    }

    public override void Awake()
    {
        // The base Awake runs first so targetObject visibility is applied before the layers are
        // hidden.
        base.Awake();
        circleFader.gameObject.SetActive(false);
        arrowFader.gameObject.SetActive(false);
        textFader.gameObject.SetActive(false);
        interactionBlocker.gameObject.SetActive(false);
    }

    public override IEnumerator DoTutorial()
    {
        yield return new WaitForSeconds(initialDelay);
        
        // If the state was left during the delay, nothing is shown and TutorialDone is not called.
        if (!FlowState.IsActive)
        {
            yield break;
        }

        // Reset so a step entered again does not skip straight through on the previous run's flag.
        progress = false;
        FadeIn();
        SetupRequirements();

        while (!progress)
        {
            yield return null;
        }

        FadeOut();
        TutorialDone();
    }

    private void FadeIn()
    {
        if (hasHighlight)
        {
            circleFader.gameObject.SetActive(true);
            circleFader.FadeIn(highlightFadeInTime, higlightDelay);
            // The blocker is turned on only with the circle highlight, but FadeOut turns it off in
            // every case.
            interactionBlocker.SetActive(true);
        }

        if (hasArrow)
        {
            arrowFader.gameObject.SetActive(true);
            arrowFader.FadeIn(arrowFadeInTime, arrowDelay);
        }

        if (hasText)
        {
            textFader.gameObject.SetActive(true);
            textFader.FadeIn(textFadeInTime, textDelay);
        }

        if (hasDynamicHighlight)
        {
            dynamicHighlightFadeFader.gameObject.SetActive(true);
            dynamicHighlightFadeFader.FadeIn();
        }
    }

    private void FadeOut()
    {
        if (hasHighlight)
        {
            // Each layer is deactivated in the fade's completion callback, so it stays visible
            // until its fade-out finishes.
            circleFader.FadeOut(highlightFadeOutTime, () => circleFader.gameObject.SetActive(false));
        }

        if (hasArrow)
        {
            arrowFader.FadeOut(arrowFadeOutTime, () => arrowFader.gameObject.SetActive(false));
        }

        if (hasText)
        {
            textFader.FadeOut(textFadeOutTime, () => textFader.gameObject.SetActive(false));
        }

        if (hasDynamicHighlight)
        {
            // The dynamic highlight reuses highlightFadeOutTime rather than a separate setting.
            dynamicHighlightFadeFader.FadeOut(highlightFadeOutTime, () => dynamicHighlightFadeFader.gameObject.SetActive(false));
        }
        
        interactionBlocker.gameObject.SetActive(false);
    }

    private void SetupRequirements()
    {
        PVLog.Log("x-- ButtonPress required: " + requireButtonPress, Color.magenta);
        if (requireButtonPress)
        {
            targetButton.onClick.AddListener(Progress);
        }
        else
        {
            // The timer and the tap routine can both call Progress; since it only sets a flag,
            // whichever comes first ends the wait.
            StartCoroutine(WaitAndDoStuff(showDuration, Progress));
            if (tapToSkip)
            {
                StartCoroutine(TapToSkip());
            }
        }
    }

    public void Progress()
    {
        PVLog.Log("x-- Progress called!", Color.magenta);
        progress = true;
    }

    private IEnumerator TapToSkip()
    {
        PVLog.Log("x-- TapToSkip enabled. Starting TapToSkip routine.", Color.magenta);
        // Runs every frame until the state is no longer active, calling Progress on any frame with
        // at least one touch; mouse clicks do not add to Input.touchCount.
        while (FlowState.IsActive)
        {
            if (Input.touchCount > 0)
            {
                PVLog.Log("x-- TAPPED! WOW! PROGRESSING!", Color.magenta);
                
                Progress();
            }

            yield return null;
        }
    }

    protected override void OnStateExited()
    {
        // When progress is false, DoTutorial is still waiting and will not fade out, so the layers
        // are faded here.
        if (!progress)
        {
            FadeOut();
        }
    }

    /// <summary>
    /// Runs the action after the given seconds, but only if the flow state is still active by then.
    /// </summary>
    private IEnumerator WaitAndDoStuff(float wait, Action stuff)
    {
        yield return new WaitForSeconds(wait);

        if (FlowState.IsActive)
            stuff();
    }
}
