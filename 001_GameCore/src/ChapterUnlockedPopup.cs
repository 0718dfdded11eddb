/*
 * Announces an unlocked chapter: Show wires the close button, sets the image from the view
 * object's sprite and plays the chapterUnlocked sound.
 */
using MidaVel.PopupMediator;
using UnityEngine.UI;
using MidaVel;
using MidaVel.MemoryManager;
using UnityEngine;

public class ChapterUnlockedPopup : Popup<ChapterUnlockedVO> 
{
    public PopupButton closeBtn;
    public Image image;
	
    public override void Show (ChapterUnlockedVO viewObject)
    {
        base.Show (viewObject);
        this.availableActions[closeBtn.uiAction] += _ => this.OnCloseClick();
        this.image.sprite = viewObject.sprite;
        SoundManager.Instance.PlaySound("chapterUnlocked");
    }

}
