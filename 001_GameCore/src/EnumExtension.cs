/*
 * Runs a callback over every value of an enum type in the order Enum.GetValues returns them. One
 * overload takes a bool-returning callback that can stop the loop early. The extension forms only
 * choose T and ignore the enum instance they are called on. The file also holds a serializable
 * name and layer pair.
 */
using System;

public static class EnumExtension
{
    public delegate bool ForeachAction<T>(T t);


    public static void Foreach<T>(Action<T> foreachAction)
    {
        // A non-enum T throws before any callback runs.
        if (!typeof(T).IsEnum)
            throw new Exception("T must be an enumerated type");

        foreach (T val in Enum.GetValues(typeof(T)))
        {
            foreachAction(val);
        }
    }
    public static void Foreach<T>(ForeachAction<T> foreachAction)
    {
        if (!typeof(T).IsEnum)
            throw new Exception("T must be an enumerated type");

        foreach (T val in Enum.GetValues(typeof(T)))
        {
            // Returning true stops the walk; false moves on to the next value.
            if (foreachAction(val))
                break;
        }
    }

    /// <summary>
    /// The receiver is unused; T alone decides which enum is walked.
    /// </summary>
    public static void Foreach<T>(this Enum theEnum, Action<T> foreachAction)
    {
        Foreach<T>(foreachAction);
    }
    public static void Foreach<T>(this Enum theEnum, ForeachAction<T> foreachAction)
    {
        Foreach<T>(foreachAction);
    }

    [Serializable]
    public class EnumTypeData
    {
        public string name;
        public int layer;
        public EnumTypeData(string name, int layer)
        {
            this.name = name;
            this.layer = layer;
        }
    }
}
