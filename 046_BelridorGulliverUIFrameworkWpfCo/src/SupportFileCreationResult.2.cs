/*
 * Outcome of support file creation: success flag, database paths that were open, and failure
 * messages.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public class SupportFileCreationResult
	{
		public bool FileCreatedSuccessfully { get; set; }
		public string[] OpenDatabasePaths { get; set; }
		public string[] FailureMessages { get; set; }
	}
}
