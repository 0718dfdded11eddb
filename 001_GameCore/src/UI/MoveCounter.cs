/*
 * Shows the remaining-turns number from the "turns updated" notification while enabled, keeping
 * the last value in turnsLeft for subclasses.
 */
using MidaVel.Plugin.Backend;
using TMPro;
using UnityEngine;

namespace UI
{
    public class MoveCounter : MonoBehaviour
    {
        [SerializeField] protected TextMeshProUGUI turnsTMP;

        protected int turnsLeft;

        void OnEnable()
        {
            Notifications.Instance.Register("turns updated", OnTurnsUpdated);
        }

        void OnDisable()
        {
            Notifications.Instance.Unregister("turns updated", OnTurnsUpdated);
        }

        /// <summary>
        /// Payloads that are not a boxed int are ignored and the text stays as it was.
        /// </summary>
        protected void OnTurnsUpdated(object payload)
        {
            if (payload is int)
            {
                this.turnsLeft = (int)payload;
                this.turnsTMP.text = this.turnsLeft.ToString();
            }
        }
    }
}
