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
		JanusProcessorAdded
	}
}
