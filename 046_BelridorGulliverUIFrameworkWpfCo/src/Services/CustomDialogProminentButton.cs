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
		ChangeAll,
		// named by 033's LinkModelView, written here; number not in the first commit
		Second = 5
	}
}
