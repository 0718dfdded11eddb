/*
 * A VoucherPopup subtype that adds no members of its own.
 */
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VoucherPopupHorizontal : VoucherPopup
{
}
