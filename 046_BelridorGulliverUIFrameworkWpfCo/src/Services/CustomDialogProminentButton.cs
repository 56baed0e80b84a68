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
		Second = 5,
		// members named by 047, written here; numbers not in the first commit
		Primary = 6,
		Right = 7,
		// named by 047's design and programming screens, written here; numbers not in the first commit
		Custom2 = 8,
		DCO = 9,
		DeleteIsProminent = 10,
		Middle = 11,
		OkIsProminent = 12,
		SecondButtonIsProminent = 13,
		SecondButtonProminent = 14,
		Secondary = 15,
		// members named by 047, written here; numbers not in the first commit
		Button1 = 16,
		Button3 = 17,
		CancelButton = 18,
		Third = 19,
		Yes = 20,
	}
}
