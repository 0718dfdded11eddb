/*
 * Pause menu that blocks game input while shown and restores it on Hide. Show loads the player and
 * sets each toggle's on/off images from the player's sound and music flags. The mute buttons flip
 * the images and dispatch the negated flag. Quit opens QuitLevelWarning before closing this popup.
 */
using MidaVel.PopupMediator;
using MidaVel;
using UnityEngine;
using UnityEngine.UI;
using MidaVel.Plugin.Backend;
using Logic;
using PVBackendLogic;

public class PausePopup : Popup
{
    [SerializeField]
    protected Image[] MusicBGOnOff;
    [SerializeField]
    protected Image[] SoundBGOnOff;
    [SerializeField]
    protected PopupButton closeButton;
    [SerializeField]
    protected PopupButton resumeButton;
    [SerializeField]
    protected PopupButton quitButton;
    [SerializeField]
    protected PopupButton muteSoundButton;
    [SerializeField]
    protected PopupButton muteMusicButton;

    private Player player;

    private void OnEnable()
    {
        this.availableActions[this.closeButton.uiAction] += (o => this.OnCloseClick());
		this.availableActions[this.resumeButton.uiAction] += (o => this.OnCloseClick());
		this.availableActions[this.quitButton.uiAction] += delegate (object o)
		{
			PopupUtility.OpenPopup("QuitLevelWarning", null, null);
			this.OnCloseClick();
		};
        this.availableActions[this.muteSoundButton.uiAction] += (o => {
            // Both the images and the dispatch use the negation of the current flag. The player
            // flag is not changed in this handler, so it is read again on each click.
            SetButtonImage(this.SoundBGOnOff, !this.player.sound);
            Notifications.Instance.Dispatch("ToggleSound", !this.player.sound);
        });
        this.availableActions[this.muteMusicButton.uiAction] += (o => {
            SetButtonImage(this.MusicBGOnOff, !this.player.music);
            Notifications.Instance.Dispatch("ToggleMusic", !this.player.music);
        });
    }

    public override void Show(object viewObject)
    {
        base.Show(viewObject);
        this.player = BackendAdapter.Instance != null ? BackendAdapter.Instance.GetPlayer() : new Player();
        Notifications.Instance.Dispatch("Set input state", false);

        SetButtonImage(MusicBGOnOff, player.music);
        SetButtonImage(SoundBGOnOff, player.sound);
    }

    /// <summary>
    /// Index 0 shows when set is true and index 1 otherwise, so each array needs at least two
    /// images.
    /// </summary>
    public void SetButtonImage(Image[] OnOff, bool set)
    {
        OnOff[0].enabled = set;
        OnOff[1].enabled = !set;
    }

    public override void Hide()
    {
        base.Hide();
        Notifications.Instance.Dispatch("Set input state", true);
    }
}
