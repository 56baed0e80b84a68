namespace Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences
{
	/// <summary>
	/// Enumeration for non product specific global preference type.
	/// </summary>
	public enum NonProductSpecificGlobalPreferenceType
	{
		/// <summary>
		/// Gets a value indicating whether the setting defined for downloading software or packages over
		/// metered connection true or false against preference type IsAppUpdateOnMeteredConnectionEnabled.
		/// </summary>
		[NonProductSpecificGlobalPreferenceInfo(typeof(bool), false)]
		IsAppUpdateOnMeteredConnectionEnabled = 0,

		/// <summary>
		/// Gets value set for server mode server URL against preference type ServerModeServerUrl.
		/// </summary>
		[NonProductSpecificGlobalPreferenceInfo(typeof(string), "")]
		ServerModeServerUrl = 1,

		/// <summary>
		/// Gets value set for API key against preference type ServerModeApiKey.
		/// </summary>
		[NonProductSpecificGlobalPreferenceInfo(typeof(string), "")]
		ServerModeApiKey = 2
	}
}
