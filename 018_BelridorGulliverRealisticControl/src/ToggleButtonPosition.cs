using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// enum specifying the fixture button pressed state.
	/// </summary>
	public enum ToggleButtonPosition
	{
		/// <summary>No separate position for toggle.</summary>
		[I18NInformation(211)]	// "Center"
		Center = 0,

		/// <summary>Toggle On or ToggleUp</summary>
		[I18NInformation(22933)]	// "Up"
		Up = 1,

		/// <summary>Toggle Off or ToggleDown</summary>
		[I18NInformation(22954)]	// "Down"
		Down = 2,
	}
}
