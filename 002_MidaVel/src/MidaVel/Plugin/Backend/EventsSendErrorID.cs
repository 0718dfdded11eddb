/*
 * Result codes for sending events; OK is zero and every other value names a failure reason.
 */
namespace MidaVel.Plugin.Backend
{
	public enum EventsSendErrorID
	{
		OK = 0,
		NoNetwork,
		NotLoggedIn,
		SendInProgress,
		ServerError,
		ServerInvalidToken,
		ServerDevicesMutualConflict,
		HttpError,
		MalformedJson

	}
}
