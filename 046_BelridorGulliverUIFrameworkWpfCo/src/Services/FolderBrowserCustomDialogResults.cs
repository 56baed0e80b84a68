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
		No
	}
}
