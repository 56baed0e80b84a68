/*
 * Tells which stage failed: creating the support file or uploading it.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public enum SupportFileError
	{
		ErrorCreatingFile,
		ErrorUploadingFile,
		// members named by 047, written here; numbers not in the first commit
		CreationFailure = 2,
		UploadFailure = 3
	}
}
