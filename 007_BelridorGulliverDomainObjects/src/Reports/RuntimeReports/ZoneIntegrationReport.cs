/*
 * Builds a table with one row for each zone that has an integration identifier, holding the zone's
 * path-based name, its integration text and the identifier. Execute parses the template parameters
 * first. It then walks every instance and non-templated area under the root area and adds rows to
 * a table whose three columns are defined by InitializeReturnDataTable.
 */
namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    internal class ZoneIntegrationReport : DomainObjectReportBase
    {
        #region Methods

        /// <summary>
        /// Parameters are parsed before the table is built, so whatever ParseParameters sets is
        /// already in place when the areas are walked.
        /// </summary>
        internal override System.Data.DataTable Execute(ReportTemplate reportTemplate)
        {
            ParseParameters(reportTemplate);
            return GetZoneIntegrationReport(reportTemplate);
        }

        private System.Data.DataTable GetZoneIntegrationReport(ReportTemplate reportTemplate)
        {
            System.Data.DataTable returnDataTable = InitializeReturnDataTable(reportTemplate);
            Domain domain = Project.Fetch().GetDomains()[0];
            // Rows follow area order, and within each area they follow zone order.
            foreach (Area a in RootArea.GetAllInstanceAndNonTemplatedAreas())
            {
                foreach (Zone z in a.GetZones())
                {
                    // The report leaves out zones with no integration identifier, shade zones, and
                    // zones whose control type is Venetian or VenetianHarmony.
                    if (z.IntegrationId == null) { continue;  }
                    if (z is ShadeZone) { continue; }
                    if (z.ControlType == Infrastructure.DomainObjectFramework.ControlType.VenetianHarmony) { continue; }
                    if (z.ControlType == Infrastructure.DomainObjectFramework.ControlType.Venetian) { continue; }
                    System.Data.DataRow newZoneRow = returnDataTable.NewRow();
                    // These column names must match the ones added in InitializeReturnDataTable.
                    // IntegrationID is typed uint, and ID holds the integration text as a string.
                    newZoneRow[zoneNameColumnName] = z.Path.FullPathWithoutRootAreaAndProcessorSystemName;
                    newZoneRow["ID"] = z.IntegrationText;
                    newZoneRow["IntegrationID"] = z.IntegrationId;
                    returnDataTable.Rows.Add(newZoneRow);
                }
            }
            return returnDataTable;
        }

        private System.Data.DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
        {
            System.Data.DataTable returnDataTable = new System.Data.DataTable {Columns =
                                                                                    {
                                                                                        {zoneNameColumnName,typeof(string)},
                                                                                        {"IntegrationID",typeof(uint)},
                                                                                        {"ID",typeof(string)}
                                                                                    }};
            return returnDataTable;
        }

        #endregion

        #region Local Variables

        private const string zoneNameColumnName = "ZoneName";

        #endregion
    }
}
