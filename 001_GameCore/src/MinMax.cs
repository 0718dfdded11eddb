/*
 * Inspector range attribute for a field or property. The constructor overload used decides whether
 * the float or int limits are filled, and only the int one sets IsInt.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class MinMax : PropertyAttribute
{
	public float minLimit;
	public float maxLimit;

	public int minLimitInt;
	public int maxLimitInt;
	public bool IsInt;

	public MinMax ( float minLimit, float maxLimit ) 
	{
		this.minLimit = minLimit;
		this.maxLimit = maxLimit;
	}

    public MinMax(int minLimit, int maxLimit)
    {
        this.minLimitInt = minLimit;
        this.maxLimitInt = maxLimit;
        this.IsInt = true;
    }
}
