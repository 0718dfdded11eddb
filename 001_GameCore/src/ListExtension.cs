/*
 * IList helpers: they build strings or string lists through a conversion delegate, search by
 * predicate and copy lists. They also shuffle in place, pick or remove a random item, find the
 * nearest value above a target and destroy the game objects of a component list. Random picks use
 * UnityEngine.Random, while Shuffle keeps one System.Random of its own. Only
 * DestroyGameObjectsAndClear checks its list for null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public static class ListExtension
{
    public delegate bool GenericToBoolDelegate<T>(T obj);
    public delegate string GenericToStringDelegate<T>(T obj);
    #region Debugging and String Get
    /// <summary>
    /// Joins the delegate's outputs with no separator and logs them as one line; an empty list logs
    /// an empty string.
    /// </summary>
    public static void DebugList<T>(IList<T> list, GenericToStringDelegate<T> objectAction)
    {
        string toBePrinted = "";

        foreach (T i in list)
        {
            toBePrinted += objectAction(i);
        }

        UnityEngine.Debug.Log(toBePrinted);
    }

    public static void Debug<T>(this IList<T> list, GenericToStringDelegate<T> objectAction)
    {
        DebugList<T>(list, objectAction);
    }

    /// <summary>
    /// Takes a delegate, so it is chosen only when one is passed; the parameterless object.ToString
    /// is unaffected.
    /// </summary>
    public static string ToString<T>(this IList<T> list, GenericToStringDelegate<T> objectAction)
    {
        string toBePrinted = "";

        foreach (T i in list)
        {
            toBePrinted += objectAction(i);
        }

        return toBePrinted;
    }

    public static List<string> ToStringList<T>(this IList<T> list, GenericToStringDelegate<T> objectAction)
    {
        List<string> newlist = new List<string>();

        foreach (T i in list)
        {
            newlist.Add(objectAction(i));
        }

        return newlist;
    }

    #endregion
    #region List Functions

    /// <summary>
    /// Stops at the first item the predicate accepts.
    /// </summary>
    public static bool Contains<T>(this IList<T> list, GenericToBoolDelegate<T> objectAction)
    {
        foreach (T item in list)
        {
            if (objectAction(item))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first match or null; T is limited to classes so that null can mean no match.
    /// </summary>
    public static T Get<T>(this IList<T> list, GenericToBoolDelegate<T> objectAction) where T : class
    {
        foreach (T item in list)
        {
            if (objectAction(item))
                return item;
        }

        return null;
    }

    /// <summary>
    /// Shallow copy: the new list holds the same element references or values.
    /// </summary>
    public static List<T> Copy<T>(this IList<T> list)
    {
        List<T> copy = new List<T>();
        copy.AddRange(list);
        return copy;
    }

    private static System.Random rng = new System.Random();

    /// <summary>
    /// Fisher-Yates: walks n down from the end and swaps slot n with a random index in 0..n, so
    /// each permutation is equally likely. Lists of zero or one item are left untouched.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);

            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static T RandomItem<T>(this IList<T> list)
    {
        if (list.Count == 0)
            throw new IndexOutOfRangeException("Cannot select a random item from an empty list");

        // With int arguments Range excludes the upper bound, so the index is always 0..Count-1.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T RemoveRandom<T>(this IList<T> list)
    {
        if (list.Count == 0)
            throw new IndexOutOfRangeException("Cannot remove a random item from an empty list");

        int index = UnityEngine.Random.Range(0, list.Count);
        T item = list[index];
        list.RemoveAt(index);
        return item;
    }
    /// <summary>
    /// Returns the smallest element strictly above target; with none above, the target itself comes
    /// back. Example: {3, 8, 12} with target 7 gives 8, and with target 12 gives 12.
    /// </summary>
    public static int ClosestToUpwards(this System.Collections.Generic.IEnumerable<int> collection, int target)
    {
        var closest = target;
        var minDifference = int.MaxValue;

        foreach (int element in collection)
        {
            int difference = element - target;

            if (difference > 0)
                if (difference < minDifference)
                {
                    minDifference = difference;
                    closest = element;
                }
        }

        return closest;
    }

    /// <summary>
    /// Destroys the game object of each non-null component, then empties the list. Unity destroys
    /// objects after the current update, so they still exist briefly after Clear.
    /// </summary>
    public static void DestroyGameObjectsAndClear<T>(this List<T> list) where T : Component
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                GameObject.Destroy(list[i].gameObject);
            }
        }
        list.Clear();
    }

    #endregion
}
