/*
 * Simulates a submit event on the linked button, so the button's own submit handling runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickButton : MonoBehaviour
{
    [SerializeField] private Button button;

    public void ClickButtonNow()
    {
        ExecuteEvents.Execute(button.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
    }
}
