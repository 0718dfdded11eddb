/*
 * A serializable test that checks either a public field of the backend's Player, read by
 * reflection, or a stored PVStorage bool against values set in the inspector. Only int fields and
 * array lengths use ComparisonType; bools and strings are checked for equality.
 */
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class Condition
{
    public string conditionName = "";
    [NodeEnum] public ConditionType type;
    [ConstStringPicker(typeof(ComparisonTypeNames))] public string ComparisonType = "==";
    [HideInInspector] public int IntValue;
    [HideInInspector] public bool BoolValue;
    [HideInInspector] public string StringValue;
    [HideInInspector] public float FloatValue;

    /// <summary>
    /// Throws NotSupportedException for an unsupported field type or condition type.
    /// </summary>
    public bool Evaluate()
    {
        switch (type)
        {
            case ConditionType.PlayerData:
                // conditionName must name a public field of Player; otherwise GetField returns
                // null and the next line throws.
                FieldInfo f = typeof(Player).GetField(conditionName);
                Type t = f.FieldType;
                System.Object o = f.GetValue(BackendAdapter.Instance.GetPlayer());
                if (t.IsArray)
                {
                    // Arrays are reduced to their length. For example, five items with ">=" and
                    // IntValue 3 gives true.
                    System.Object[] orray = (System.Object[]) o;
                    return CompareInts(orray.Length);
                }
                else if (t == typeof(int))
                {
                    return CompareInts((int)o);
                }
                else if (t == typeof(bool))
                {
                    return BoolValue.Equals((bool)o);
                }
                else if (t == typeof(string))
                {
                    return StringValue == (string) o;
                }
                else
                {
                    Debug.Log("Field type not supported. Please don't use this yet, or gib moar dev time.");
                    throw new NotSupportedException("Field type not supported.");
                }
            case ConditionType.PVStorageBool:
                // StringValue is used here as the storage key, not as a compared value.
                return MidaVel.Plugin.Backend.PVStorage.GetBool(StringValue) == BoolValue;
        }
        throw new NotSupportedException("Condition type not supported.");
    }

    private bool CompareInts(int a)
    {
        // Only these five operators are accepted; anything else throws.
        switch (ComparisonType)
        {
            case "==":
                return a == IntValue;
            case ">":
                return a > IntValue;
            case "<":
                return a < IntValue;
            case ">=":
                return a >= IntValue;
            case "<=":
                return a <= IntValue;
            default:
                throw new Exception("There is no defined Comparison Type for this condition!");
        }
    }

    public enum ConditionType
    {
        PlayerData,
        PVStorageBool
    };
}
