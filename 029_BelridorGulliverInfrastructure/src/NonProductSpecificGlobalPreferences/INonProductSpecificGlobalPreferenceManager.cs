using System.ComponentModel;

namespace Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences
{
	/// <summary>
	/// Manages global preferences which can be set from the Settings page at Non-Product Specific level.
	/// </summary>
	public interface INonProductSpecificGlobalPreferenceManager : INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the preference value for given preference type.
		/// </summary>
		/// <param name="type">The preference type.</param>
		/// <returns>
		/// Preference value.
		/// </returns>
		object GetPreferenceValue(NonProductSpecificGlobalPreferenceType type);

		/// <summary>
		/// Sets the preference value for given preference type.
		/// </summary>
		/// <param name="type">The preference type.</param>
		/// <param name="value">The preference value.</param>
		void SetPreferenceValue(NonProductSpecificGlobalPreferenceType type, object value);
	}
}
