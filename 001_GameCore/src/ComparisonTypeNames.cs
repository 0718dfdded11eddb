/*
 * The class whose const strings the inspector's ConstStringPicker offers for a Condition's
 * comparison; nothing reads them at run time (Condition compares by the literal), so it holds none.
 */
public static class ComparisonTypeNames
{
}
