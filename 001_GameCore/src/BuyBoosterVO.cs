/*
 * What the buy-booster popup offers: an in-level booster (powerupType), or else a pre-game booster
 * by its item id (boosterType), with its picture.
 */
using UnityEngine;
using static GameCore.BlastEngine;

public struct BuyBoosterVO
{
    public Sprite boosterImg;
    public EventInType powerupType;
    public string boosterType;
}
