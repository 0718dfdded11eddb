/*
 * Serializable int range; GetRandomValue uses Unity's int Random.Range, which never returns
 * MaxValue itself.
 */
using UnityEngine;

[System.Serializable]
public class MinMaxInt
{
    public int MinValue;
    public int MaxValue = 100;

    public MinMaxInt(int minValue, int maxValue)
    {
        MinValue = minValue;
        MaxValue = maxValue;
    }

    public int GetRandomValue()
    {
        return Random.Range(MinValue, MaxValue);
    }
}
