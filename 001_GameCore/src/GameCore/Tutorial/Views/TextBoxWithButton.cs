/*
 * Shows a text box with a continue button for steps that advance by button. Pressing the button
 * sends the notification that makes TutorialRunner advance, and hides the box until the next
 * button step arrives.
 */
using UnityEngine;
using MidaVel.Plugin.Backend;
using TMPro;
using UnityEngine.UI;

namespace GameCore.Tutorial.Views
{
	public class TextBoxWithButton : MonoBehaviour, ITutorialDrawable
	{
		[SerializeField] private Button continueButton;
		private TutorialDataStep step;

		public TextMeshProUGUI textField;
		public RectTransform textRect;

		// Start is called before the first frame update
		void Start()
		{
			continueButton.onClick.AddListener(CloseAndSendNotification);
		}

		void OnEnable()
		{
			Notifications.Instance.Register(TutorialRunner.NotificationIds.NewTutorialStepSet, NewTutorialStep);
		}

		void OnDisable()
		{
			Notifications.Instance.Unregister(TutorialRunner.NotificationIds.NewTutorialStepSet, NewTutorialStep);
		}

		void NewTutorialStep(object payload)
		{
			if (payload is TutorialDataStep)
			{
				step = (TutorialDataStep)payload;

				// Steps with another advancement type leave the box as it was; only the null
				// end-of-tutorial payload hides it here.
				if (step.advancementType == TutorialAdvancements.Button)
				{
					textRect.gameObject.SetActive(true);
					Draw(step);
				}
			}
			else
			{
				step = null;
				textRect.gameObject.SetActive(false);
			}
		}

		void CloseAndSendNotification()
		{
			// TutorialRunner advances on this notification whatever the current step's advancement
			// type.
			Notifications.Instance.Dispatch(TutorialRunner.NotificationIds.TutorialAdvancedViaButton);
			textRect.gameObject.SetActive(false);
		}

		public void Draw(TutorialDataStep step)
		{
			string tex = "";
			// Text comes from the step's ButtonData, with the raw id as the fallback when no
			// translation exists.
			if (I2.Loc.LocalizationManager.TryGetTranslation((step.button.buttonTextId), out tex))
			{
				textField.text = tex;	
			}
			else
			{
				textField.text = step.button.buttonTextId;
			}
			
			textRect.localPosition = step.button.position;
			textRect.sizeDelta = new Vector2(step.button.textBoxWidth, step.button.textBoxHeight);
		}
	}
}
