/*
 * The voucher popup; VoucherPopupHorizontal is its landscape layout.
 */
using MidaVel.PopupMediator;

public class VoucherPopup : Popup
{
}
