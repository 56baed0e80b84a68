/*
 * Which dialog button is given prominence, or None.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public enum CustomDialogProminentButton
	{
		None,
		Cancel,
		Continue,
		Delete,
		ChangeAll
	}
}
