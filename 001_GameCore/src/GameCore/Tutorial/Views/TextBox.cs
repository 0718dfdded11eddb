/*
 * Shows the instruction text box for tutorial steps with displayText set, and hides it for other
 * steps and for the null payload sent when the tutorial ends.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;
using TMPro;

namespace GameCore.Tutorial.Views
{
	public class TextBox : MonoBehaviour, ITutorialDrawable
	{
		private TutorialDataStep step;

		public TextMeshProUGUI textField;
		public RectTransform textRect;
		
		void OnEnable()
		{
			Notifications.Instance.Register(TutorialRunner.NotificationIds.NewTutorialStepSet, NewTutorialStep);
		}
		
		private void OnDisable()
		{
			Notifications.Instance.Unregister(TutorialRunner.NotificationIds.NewTutorialStepSet, NewTutorialStep);
		}
		
		void NewTutorialStep(object payload)
		{
			if(payload is TutorialDataStep)
			{
				step = (TutorialDataStep)payload;

				if (step.displayText)
				{
					textRect.gameObject.SetActive(true);
					Draw(step);
				}
				else
				{
					textRect.gameObject.SetActive(false);
				}
			}
			else
			{
				step = null;
				textRect.gameObject.SetActive(false);
			}
		}

		public void Draw(TutorialDataStep step)
		{
			string tex = "";
			// Looks up the localized text for textId and falls back to the raw id when no
			// translation exists.
			if(I2.Loc.LocalizationManager.TryGetTranslation((step.text.textId), out tex))
			{
				textField.text = tex;	
			}
			else
			{
				textField.text = step.text.textId;
			}
			
			// Position and size come straight from the step's TextData, so each step lays out its
			// own box.
			textRect.localPosition = step.text.textBoxPosition;
			textRect.sizeDelta = new Vector2(step.text.textBoxWidth, step.text.textBoxHeight);
		}
	}	
}
