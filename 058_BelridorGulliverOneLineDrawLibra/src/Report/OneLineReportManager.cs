/*
 * Returns a grid only for templates whose report function is OneLineReport, and null for
 * any other function type.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
	public class OneLineReportManager
	{
		/// <summary>
		/// Shared by every call, so only one report grid is generated at a time.
		/// </summary>
		static object lockObject = new object();

		public static IGrid GenerateOneLineReport(ReportTemplateModelView reportTemplate, int pageSize)
		{
			OneLineReport report = null;

			if (reportTemplate.ReportFunction.FunctionType == Infrastructure.ReportingFramework.ReportFunctionType.OneLineReport)
			{
				report = new OneLineReport();
			}

			if (report == null)
			{
				return null;
			}

			lock (lockObject)
			{
				return report.GenerateReport(pageSize);
			}
		}
	}
}
