/*
 * Receives callbacks from support file creation: progress as a percentage with text, errors tagged
 * as creation or upload failures, upload start, and completion with both results.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public interface ISupportFileConsumer
	{
		void UpdateProgress(int statusPercent, string statusText);
		void OnError(System.Exception ex, SupportFileError supportFileError, SupportFileCreationResult supportFileCreationResult);
		void OnUploadStarted();
		void OnComplete(string filePath, SupportFileCreationResult supportFileCreationResult, SupportFileUploadResult supportFileUploadResult);
		void OnCustomerFileGenerationComplete(string filePath);

	}
}
