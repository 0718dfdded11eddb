// Builder helpers of the scenes and popups: objects with components, buttons, canvases, texts, fields set by name.
// (Copies of wt-D's helpers in its Scenes.cs, kept here until that file is merged; then this file goes.)
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static Button Button(string name, Transform parent, string label)
    {
        var button = Make(name, parent).AddComponent<Button>();
        button.targetGraphic = button.gameObject.AddComponent<Image>();
        Text(name + "Text", button.transform, label);
        return button;
    }

    static Canvas Canvas(string name)
    {
        var canvas = Make(name).AddComponent<Canvas>();
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        return canvas;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        var label = Make(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    // Sets a serialized field, private ones too.
    static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
