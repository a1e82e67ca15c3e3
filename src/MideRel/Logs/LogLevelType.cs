namespace MideRel.Logs
{
	/// <summary>
	/// The types of log level.
	/// </summary>
	public enum LogLevelType
	{
		/// <summary>
		/// Print debug level logs.
		/// </summary>
		Trace,
		/// <summary>
		/// Print info level logs.
		/// </summary>
		Log,
		/// <summary>
		/// Print warning level logs.
		/// </summary>
		Warn,
		/// <summary>
		/// Print error level logs.
		/// </summary>
		Error,
		/// <summary>
		/// Print exceptions within a custom format.
		/// </summary>
		Exception
	}
}
