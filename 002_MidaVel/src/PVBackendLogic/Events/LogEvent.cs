/*
 * A crash report or engine error, written to the event log only.
 */
namespace PVBackendLogic.Events
{
	public class LogEvent : BaseEvent
	{
		public enum LogSeverity
		{
			Critical,
			Error
		}

		public string ExceptionType;
		public string Message;
		public string StackTrace;
		public string Origin;
		public string Severity;
	}
}
