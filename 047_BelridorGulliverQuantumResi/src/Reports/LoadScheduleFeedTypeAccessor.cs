/*
 * Defines the feed type report column. It returns the row's FeedType field under a localized
 * header and lets the column size to content.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
	public class LoadScheduleFeedTypeAccessor : ReportColumnAccessor
	{
		public override string Name
		{
			get
			{
				return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Feed_Type, ReportUtilities.ReportCultureInfo, new object[0]);
			}
		}

		public override object GetValue(object parameter)
		{
			object result = null;

			// The type check stops non-row parameters from reaching the indexer; they produce a
			// null cell value.
			if (parameter is DataRow)
			{
				result = (parameter as DataRow)["FeedType"];
			}
			return result;
		}

		public override GridLength GetColumnWidth(object parameter)
		{
			return GridLength.Auto;
		}
	}	
}
