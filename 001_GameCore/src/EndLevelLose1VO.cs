/*
 * What the first lose popup shows: which offer of more turns it is (1, 2, then 3 and more), which
 * sets its price.
 */
public struct EndLevelLose1VO
{
    public int costValue;
}
