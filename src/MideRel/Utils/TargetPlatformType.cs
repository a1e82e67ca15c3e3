namespace MideRel.Utils
{
	/// <summary>
	/// Target platforms
	/// </summary>
	public enum TargetPlatformType
	{
		/// <summary>
		/// Editor platform
		/// </summary>
		Editor,
		
		/// <summary>
		/// Android platform
		/// </summary>
		Android,

		/// <summary>
		/// Amazon store platform
		/// </summary>
		Amazon,

		/// <summary>
		/// Apple store platform
		/// </summary>
		iOS,

		/// <summary>
		/// Facebook platform
		/// </summary>
		Facebook,

		/// <summary>
		/// Windows 8 phone app platform
		/// </summary>
		WindowsPhone8,

		/// <summary>
		/// Windows 8 app platform
		/// </summary>
		Metro

	}
}
