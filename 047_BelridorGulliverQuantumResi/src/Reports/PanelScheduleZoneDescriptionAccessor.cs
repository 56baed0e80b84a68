/*
 * Supplies the zone description column. The header is the localized label. The suffixed
 * ZoneDescription field is clipped to two lines of the report font.
 */
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleZoneDescriptionAccessor : PowerPanelColumnAccessor
    {
        public PanelScheduleZoneDescriptionAccessor(int columnWidth)
            : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        public PanelScheduleZoneDescriptionAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier)
        {
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ZONE_DESCRIPTION_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                // DBNull becomes an empty string through ToString. Each line may use the column
                // width minus 15, so a 200 column allows 185.
                return StringClipper.TruncateStringToAvailableLines(dataRow[this.GetCompleteColumnName("ZoneDescription")].ToString(),
                                                                    ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                                                                    2,
                                                                    ReportUtility.GetFontSize("ReportColumnFontStyle"),
                     PowerPanelColumnWidth - 15, 0, false);
            }
            return null;
        }
    }
}
