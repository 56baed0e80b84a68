/*
 * Button a custom dialog was closed with; None is the zero default.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public enum CustomDialogResults
	{
		None,
		OK,
		Cancel,
		Yes,
		No,
		Retry,
		Continue,
		Delete,
		Close,
		ChangeAll,
		// members named by 047, written here; numbers not in the first commit
		Button1 = 10,
		Button2 = 11,
		Button_3 = 14,
		Button_4 = 15,
		Custom1 = 17,
		DoNotShowThisMessage = 19,
		MB_NO = 20,
		MB_YES = 21,
		NoToAll = 22,
		OtherOption = 23,
		Primary = 24,
		Second = 25,
		Secondary = 26,
		True = 27,
		UnplanUnplug = 28,
		YesButton = 29
	}
}
