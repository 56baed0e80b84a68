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
		AreaImportCountUpdate = 10,
		DeviceImportCountUpdate = 11,
		DialogMessage = 12,
		Info = 13,
		PreComplete = 14
	}
}
