/*
 * Result codes of the custom folder browser dialog, with None as the zero default.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public enum FolderBrowserCustomDialogResults
	{
		None,
		OK,
		Cancel,
		Abort,
		Retry,
		Ignore,
		Yes,
		No,
		// members named by 047, written here; numbers not in the first commit
		DialogOK = 8,
		ResultOk = 9
	}
}
