/*
 * Picks one item at random, with chance proportional to its integer Weight; an empty list returns
 * default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class WeightedRandomization
{
    public static T Choose<T>(List<T> list) where T : IWeighted
    {
        if (list.Count == 0) return default(T);

        var sum = list.Sum((c) => c.Weight);
        var target = UnityEngine.Random.Range(0, sum);

        var s = 0;
        foreach (var c in list)
        {
            // With weights 2 and 3, the sum is 5 and the target falls in 0 to 4: targets 0 and 1
            // pick the first item and 2 to 4 pick the second. A zero weight runs no iterations, so
            // that item is skipped.
            for (var i = s; i < c.Weight + s; i++)
            {
                if (i >= target)
                    return c;
            }

            s += c.Weight;
        }

        // Reached when no weight is positive, for example when all weights are zero.
        return list.First();
    }
}
