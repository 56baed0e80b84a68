/*
 * Message kinds for project import: overall results, area and device counts and outcomes, and
 * JanusProcessorAdded.
 */
namespace Belridor.Gulliver.ModelViews.Enums
{
	public enum MyProjectsImportMessageType
	{
		Ok,
		Warning,
		Failure,
		AreasToImportCount,
		AreaImportSuccess,
		AreaImportFailure,
		DevicesToImportCount,
		DeviceImportSuccess,
		DeviceImportFailure,
		JanusProcessorAdded,
		// members named by 047, written here; numbers not in the first commit
		DialogMessage = 12,
		PreComplete = 14
	}
}
