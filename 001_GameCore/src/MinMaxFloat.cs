/*
 * Serializable float range; GetRandomValue draws with Unity's float Random.Range, which includes
 * both ends.
 */
using UnityEngine;

[System.Serializable]
public class MinMaxFloat
{
	public float MinValue;
	public float MaxValue = 1f;
	
	public MinMaxFloat( float minValue, float maxValue )
	{
		MinValue = minValue;
		MaxValue = maxValue;
	}

    public float GetRandomValue()
    {
        return UnityEngine.Random.Range(MinValue, MaxValue);
    }
}
