/*
 * A tester's cheat: the cheat menu lists cheats by Category and DisplayName, fills parameters with
 * values of the ExpectedParameters types, then calls Execute.
 */
using System;

public abstract class Cheat
{
    public object[] parameters;

    public abstract string Category { get; }
    public abstract string DisplayName { get; }
    public abstract Type[] ExpectedParameters { get; }
    public abstract void Execute();
}
