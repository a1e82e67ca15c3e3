/*
 * Collects command-line flag strings, an editor preference key and a client type enum as shared
 * constants.
 */
namespace Assets.Scripts.Utils.BuildTool
{
	public static class BuildToolConsts
	{
		public const string NAME_ARG = "-n";
		public const string TYPE_ARG = "-t";
		public const string BOT_ARG = "-b";
		public const string MONSTER_ARG = "-m";
		public const string GAMELIFT_ARG = "-g";
		public const string EDITOR_TYPE_PREF = "EditorType";
		public const string LogFileCommandLineArgument = "-logFile";

		public enum ClientType
		{
			Server,
			Local,
			Remote,
			Host
		}
	}
}
