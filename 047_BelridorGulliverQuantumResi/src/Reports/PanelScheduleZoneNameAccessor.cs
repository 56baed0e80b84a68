/*
 * Supplies the zone column. The header is the localized zone label. Each cell is the row's zone
 * field for this accessor's column suffix, clipped to two lines of the report font.
 */
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleZoneNameAccessor : PowerPanelColumnAccessor
    {
        public PanelScheduleZoneNameAccessor(int columnWidth)
            : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        public PanelScheduleZoneNameAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier)
        {
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Zone_LABEL_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                // ToString turns a DBNull into an empty string, so a zone with no value prints
                // blank. The text is clipped to 2 lines at the column width minus 15; a 100 column
                // gives 85 per line.
                return StringClipper.TruncateStringToAvailableLines(dataRow[this.GetCompleteColumnName("Zone")].ToString(),
                                                                    ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                                                                    2,
                                                                    ReportUtility.GetFontSize("ReportColumnFontStyle"),
                                                                    PowerPanelColumnWidth - 15,
                                                                    0, false);
            }
            return null;
        }
    }
}
