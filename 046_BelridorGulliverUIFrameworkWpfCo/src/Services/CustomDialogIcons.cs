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
		Success
	}
}
