/*
 * Filters report refresh requests. The base refresh runs only when the event data is a
 * ReportOption marked visible; any other payload, including null, is ignored.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Reports
{
	public class ReportPackageViewModel : ReportContainerViewModel
	{
		protected override void RefreshReport(UICommunicationEventArgs eventArgs)
		{
			if(eventArgs.Data is not ReportOption reportOption || !reportOption.IsReportVisible)
			{
				return;
			}
			base.RefreshReport(eventArgs);
		}
	}
}
