using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
	/// <summary>
	/// Contains the method declarations for the ProjectPreferenceManager
	/// class.
	/// </summary>
	public interface IProjectPreferenceManager
	{
		/// <summary>
		/// Clears the preference lists by removing all from the collections.
		/// </summary>
		void ClearPreferences();

		/// <summary>
		/// Uses the reader service component to return a list of PreferenceValue objects.
		/// </summary>
		/// <returns></returns>
		List<ProjectPreference> GetAllProjectPreferenceValues();

		/// <summary>
		/// Gets the project preference list for group.
		/// </summary>
		/// <param name="groupId">The group id.</param>
		/// <returns></returns>
		List<ProjectPreference> GetProjectPreferenceListForGroup(uint groupId);

	}

}
