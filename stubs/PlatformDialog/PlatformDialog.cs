// Stands in for the native-dialog plugin: a dialog is written to the log and, having only a submit button, is submitted at once.
using System;
using UnityEngine;

public class PlatformDialog
{
    public enum Type
    {
        SubmitOnly
    }

    static string submitLabel = "OK";

    public static void SetButtonLabel(string submit, string cancel)
    {
        submitLabel = submit;
    }

    public static void Show(string title, string message, Type type, Action onSubmit)
    {
        Debug.Log("Dialog: " + title + " | " + message + " [" + submitLabel + "]");
        onSubmit?.Invoke();
    }
}
