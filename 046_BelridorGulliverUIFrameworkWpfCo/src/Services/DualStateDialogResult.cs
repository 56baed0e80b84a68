/*
 * Result of a two-button dialog: either button, closed, or none.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public enum DualStateDialogResult
	{
		Button1,
		Button2,
		Close,
		None,
		// named by 020 (the floor plan), written here; numbers not in the first commit
		StateOne = 4,
	}
}
