/*
 * Something WeightedRandomization can choose, with a chance in proportion to its Weight.
 */
public interface IWeighted
{
    int Weight { get; }
}
