using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
	/// <summary>
	/// Contains the method declarations for the GlobalPreferenceManager
	/// class.
	/// </summary>
	public interface IGlobalPreferenceManager
	{
		/// <summary>
		/// Clears the preference lists by removing all from the collections.
		/// </summary>
		void ClearPreferences();

		/// <summary>
		/// Uses the reader service component to return a list of PreferenceValue objects.
		/// </summary>
		/// <returns></returns>
		List<GlobalPreference> GetAllGlobalPreferenceValues();

		/// <summary>
		/// Gets the global preference list for group.
		/// </summary>
		/// <param name="groupId">The group id.</param>
		/// <returns></returns>
		List<GlobalPreference> GetGlobalPreferenceListForGroup(uint groupId);
	}

}
