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
		NoToAll = 22,
	}
}
