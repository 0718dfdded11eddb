/*
 * The comparisons a Condition can make between a player value and its IntValue.
 */
public static class ComparisonTypeNames
{
    public const string Equal = "==";
    public const string Greater = ">";
    public const string Less = "<";
    public const string GreaterOrEqual = ">=";
    public const string LessOrEqual = "<=";
}
