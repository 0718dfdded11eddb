/// <summary>
/// Holds a static local-test flag, exposed read-only through a property.
/// </summary>
public static class GameResourcesDebugger
{
	public static bool __USER_LOCAL_TEST = false;

	public static bool USER_LOCAL_TEST
	{
		get { return __USER_LOCAL_TEST; }
	}

}
