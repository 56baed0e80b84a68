/*
 * Icon choice for a custom dialog, with None as the zero default.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public enum CustomDialogIcons
	{
		None,
		Information,
		Question,
		Exclamation,
		Stop,
		Warning,
		Success,
		// named by 020 (the floor plan), written here; numbers not in the first commit
		Confirmation = 7,
		WarningIcon = 8,
	}
}
