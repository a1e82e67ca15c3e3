/*
 * Declares a logger with a prefix, an enable flag and a minimum level, plus an event that carries
 * a level and a message.
 */
using System;

namespace MideRel.Logs
{
	public interface IJellyLogger
	{
		event Action<LogLevelType, string> ReceivedLog;
		string LogPrefix { get; set; }
		bool IsEnabled { get; set; }
		LogLevelType MinLogLevel { get; set; }

		void Log(string message, LogLevelType logLevel = LogLevelType.Log, params object[] parameters);
	}
}
