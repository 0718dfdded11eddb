/// <summary>
/// Static helpers: a segment intersection test that finds each segment's parameter with 2D cross
/// products, and an integer binomial coefficient built on a recursive factorial. Nothing is stored
/// between calls, so they can run in any order.
/// </summary>
public static class MathPV
{
	//将线段ab和cd相交的情况分成以下三种情况：true相交，false不相交
	//1、c、d都在ab一侧，返回false
	//2、c、d均不和ab平行或者重合，先判断两直线是否相交，然后判断交点是否同时在两直线上，返回两条线段交点的值和true
	//3、c、d有一点和ab平行或者重合，那么返回false
	public static bool DoLinesIntersect(UnityEngine.Vector2 LineStartA, UnityEngine.Vector2 LineEndA, UnityEngine.Vector2 LineStartB, UnityEngine.Vector2 LineEndB, out UnityEngine.Vector2 intersection)
    {
        intersection = UnityEngine.Vector2.zero;
        UnityEngine.Vector2 lineA = LineEndA - LineStartA;
        UnityEngine.Vector2 lineB = LineEndB - LineStartB;
        // This is the cross product of the two directions. Zero means the segments are parallel or
        // collinear, and that case always returns false, even when the segments overlap.
        float denominator = lineA.x * lineB.y - lineA.y * lineB.x;
        if (denominator == 0f) return false;

        UnityEngine.Vector2 startOffset = LineStartB - LineStartA;
        // t is the position along A, so a hit is LineStartA + t*lineA; only t from 0 to 1 lies on
        // segment A, endpoints included.
        float t = (lineB.y * startOffset.x - lineB.x * startOffset.y) / denominator;
        if (t < 0f || t > 1f)
            return false;

        float u = (lineA.y * startOffset.x - lineA.x * startOffset.y) / denominator;
        if (u < 0f || u > 1f)
            return false;

        intersection = LineStartA + t * lineA;
        return true;
    }

    public static int Binomial(int n, int k)
    {
        // Int factorials overflow beyond 12!, so results are exact only for n up to 12, e.g.
        // Binomial(5,2) = 120/(2*6) = 10; for k > n, Factorial of a negative gives 1.
        return Factorial(n) / (Factorial(k) * Factorial(n - k));
    }

    public static int Factorial(int number)
    {
        if (number <= 0) return 1;
        return number * Factorial(number - 1);
    }
}
