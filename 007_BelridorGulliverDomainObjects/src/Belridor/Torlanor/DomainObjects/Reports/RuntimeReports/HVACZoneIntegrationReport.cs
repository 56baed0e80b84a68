/*
 * Lists every HVAC zone that has an integration ID, across all instance and non-templated areas,
 * with one row per zone. Each row holds the zone's path without the root area and processor system
 * name, its integration text and its numeric integration ID. Execute parses the template
 * parameters before building the table, and each call returns a new table, so no rows are kept
 * between runs.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    class HVACZoneIntegrationReport : DomainObjectReportBase
    {
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            ParseParameters(reportTemplate);
            return GetHVACZoneIntegrationReport();
        }

        private DataTable GetHVACZoneIntegrationReport()
        {
            DataTable hvacZoneIntegrationReportRootDataTable = InitializeReturnDataTable();

            var areas = RootArea.GetAllInstanceAndNonTemplatedAreas();
            foreach (var area in areas)
            {
                var zones = area.GetZones();
                foreach (Zone zone in zones)
                {
                    // Zones with a null integration ID and zones that are not HVAC are left out.
                    if ((zone.IntegrationId != null) && (zone.ObjectType == ObjectType.HVAC))
                    {

                        DataRow roomAndZoneIntegrationRow = hvacZoneIntegrationReportRootDataTable.NewRow();

                        roomAndZoneIntegrationRow["HVACZoneName"] = zone.Path.FullPathWithoutRootAreaAndProcessorSystemName;
                        roomAndZoneIntegrationRow["ID"] = zone.IntegrationText;
                        // The IntegrationID column is typed uint, so the stored value must convert
                        // to uint or Rows.Add-time conversion fails.
                        roomAndZoneIntegrationRow["IntegrationID"] = zone.IntegrationId;
                        hvacZoneIntegrationReportRootDataTable.Rows.Add(roomAndZoneIntegrationRow);
                    }
                }
            }
            return hvacZoneIntegrationReportRootDataTable;
        }

        /// <summary>
        /// Column names here must match the keys used in GetHVACZoneIntegrationReport.
        /// </summary>
        private DataTable InitializeReturnDataTable()
        {
            return new DataTable()
            {
                Columns =
                {
                    { "HVACZoneName", typeof(string) },
                    { "ID", typeof(string) },
                    { "IntegrationID", typeof(uint) }
                }
            };
        }
    }
}
