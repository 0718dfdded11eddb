/*
 * Lists authentication states: none, new or existing user, login at start, aborted.
 */
namespace MidaVel.Interface
{
	public enum AuthenticationMethod
	{
		NONE,
		NewUser,
		ExistingUser,
		LoginAtStart,
		LoginAborted
	}
}
