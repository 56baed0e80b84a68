/*
 * Chooses which exportable items a report uses: any item, or Hyperion settings only.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
	/// <summary>
	/// The type of exportable items to be used by the reports.
	/// </summary>
	public enum ExportableReportingOptions
	{
		Any = 0,
		HyperionSettings = 1,
		LocationReport = 2,
		HyperionIncludeInFloorPlanReport = 3,
		// members named by 007, written here; numbers not in the first commit
		ExportOnly = 4
	}
}
