/*
 * Opens the popup whose name was picked from PopupNames in the inspector.
 */
using UnityEngine;

public class OpenPopup : MonoBehaviour
{
    [SerializeField, ConstStringPicker(typeof(PopupNames), false, false)]
    private string popupName;

    public void OpenPopupNow()
    {
        PopupUtility.OpenPopup(popupName, null, null);
    }
}
