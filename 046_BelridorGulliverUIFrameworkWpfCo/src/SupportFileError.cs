/*
 * Tells which stage failed: creating the support file or uploading it.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public enum SupportFileError
	{
		ErrorCreatingFile,
		ErrorUploadingFile
	}
}
