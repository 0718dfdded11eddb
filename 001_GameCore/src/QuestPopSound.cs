/*
 * Plays the chest pop-out sound whenever PopOutOfChest is called.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MidaVel;
using PVBackendLogic;

public class QuestPopSound : MonoBehaviour
{
    public void PopOutOfChest()
    {
        SoundManager.Instance.PlaySound("itemPopOutofChest");
    }
}
