/*
 * Serializable holder for one bonus text label set in the inspector.
 */
using MidaVel.Plugin.Backend;
using TMPro;
using UnityEngine;

namespace GameCore.Views
{
    [System.Serializable]
    public class BoosterBonus
    {
        [SerializeField]
        private TextMeshProUGUI bonusText;
    }
}
