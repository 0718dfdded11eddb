// The tutorials' objects: the in-level tutorial's views (Game) and a menu tutorial step on the Play button (Splash).
using GameCore;
using GameCore.Tutorial.Views;
using GameTemplate.Flows;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The in-level tutorial's views, on a canvas of their own (UIOverlay sizes its mask by it): the text box, the text box with its
    // continue button, the arrows over a cell and over a booster or the objectives, and the overlay's mask. None of them catches a tap.
    static void TutorialViews(GameBoard board, RectTransform objectives, RectTransform[] boosters)
    {
        var canvas = Canvas("Tutorial");
        var text = Make("TutorialText", canvas.transform).AddComponent<TextBox>();
        text.textRect = TextBox("TutorialTextBox", text.transform, out text.textField);
        var withButton = Make("TutorialButtonText", canvas.transform).AddComponent<TextBoxWithButton>();
        withButton.textRect = TextBox("TutorialButtonTextBox", withButton.transform, out withButton.textField);
        Set(withButton, "continueButton", Button("TutorialContinue", withButton.textRect, "Continue"));
        var arrow = Make("TutorialArrow", canvas.transform).AddComponent<UIArrow>();
        arrow.boardView = board;
        arrow.positionable = Placed("TutorialBoardArrow", arrow.transform, canvas);
        var boosterArrow = Make("TutorialBoosterArrow", canvas.transform).AddComponent<UIBoosterArrow>();
        boosterArrow.positionable = Make("TutorialBoosterArrowImage", boosterArrow.transform).AddComponent<RectTransform>();
        boosterArrow.boosterButtons = boosters;
        boosterArrow.objectivesRect = objectives;
        var overlay = canvas.gameObject.AddComponent<UIOverlay>();
        overlay.positionable = Placed("TutorialMask", canvas.transform, canvas);
        overlay.positionable.gameObject.SetActive(false);
        var mask = overlay.positionable.gameObject.AddComponent<Image>();
        mask.raycastTarget = false;
        Set(overlay, "mask", mask);
        Set(overlay, "board", board);
        Set(overlay, "boosterButtons", boosters);
        Set(overlay, "objectivesView", objectives);
        Set(overlay, "originalSizeDelta", new Vector2(150f, 150f));
    }

    // A text box, hidden until a step shows it.
    static RectTransform TextBox(string name, Transform parent, out TextMeshProUGUI label)
    {
        var box = Make(name, parent).AddComponent<RectTransform>();
        label = Text(name + "Label", box, "");
        box.gameObject.SetActive(false);
        return box;
    }

    static PlaceUIElementAtWorldPosition Placed(string name, Transform parent, Canvas canvas)
    {
        var placed = Make(name, parent).AddComponent<RectTransform>().gameObject.AddComponent<PlaceUIElementAtWorldPosition>();
        Set(placed, "canvas", canvas);
        return placed;
    }

    // A menu tutorial of one step, entered by EpicFlowStarter as the menu starts: a circle closes on the Play button, with a hint,
    // until Play is pressed.
    static void MenuTutorial(Transform canvas, Button play)
    {
        var step = ScriptableObject.CreateInstance<TutorialStepNode>();
        step.name = "Menu Tutorial";
        Make("FlowStarter").AddComponent<EpicFlowStarter>().Flow = step;
        var element = Make("MenuTutorial", canvas).AddComponent<FlowTutorialElement>();
        element.FlowState = step;
        var circle = Make("TutorialCircle", play.transform).AddComponent<TutorialFaderCircle>();
        var hole = Make("TutorialCircleHole", circle.transform).AddComponent<Image>();
        hole.raycastTarget = false;
        Set(circle, "tutorialFadeElement", hole.rectTransform);
        Set(circle, "curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
        var hint = Make("TutorialHint", canvas).AddComponent<TutorialFaderText>();
        Set(hint, "tutorialFadeElement", Text("TutorialHintText", hint.transform, "Tap Play to start a level").rectTransform);
        Set(element, "circleFader", circle);
        Set(element, "textFader", hint);
        Set(element, "arrowFader", Make("TutorialArrow", canvas).AddComponent<TutorialFader>());
        foreach (var flag in new[] { "hasHighlight", "hasText", "requireButtonPress" })
            Set(element, flag, true);
        Set(element, "targetButton", play);
    }
}
