  /*
   * Lists every instance or non-templated area in the project that has an integration ID. For each
   * such area it gives the area path, without the root area or processor system name, together
   * with its integration text and its numeric integration ID. Areas without an ID are skipped, so
   * the table can be empty.
   */
  using System.Collections.Generic;
  using System.Data;
  using System.IO;
  using Belridor.Gulliver.Infrastructure.ReportingFramework;
  
  namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
  {
      internal class AreaIntegrationReport : DomainObjectReportBase
      {
          internal override DataTable Execute(ReportTemplate reportTemplate)
          {
              ParseParameters(reportTemplate);
              // Area parameters are not read here; the table always covers every area reachable
              // from the root.
              return GetAreaIntegrationReport(reportTemplate);
          }

          private DataTable GetAreaIntegrationReport(ReportTemplate reportTemplate)
          {
              DataTable returnDataTable = InitializeReturnDataTable(reportTemplate);

              IEnumerable<Area> areas = RootArea.GetAllInstanceAndNonTemplatedAreas();
              foreach (Area area in areas)
              {
                  // Areas with no integration ID are left out entirely rather than given an empty
                  // row.
                  if(area.IntegrationId.HasValue)
                  {
                      DataRow row = returnDataTable.NewRow();
                      row[areaNameColumnName] = area.Path.FullPathWithoutRootAreaAndProcessorSystemName;
                      // The "ID" column holds the formatted integration text, while IntegrationID
                      // holds the raw numeric value.
                      row[integrationIdColumnName] = area.IntegrationText;
                      row[INTEGRATIONID] = area.IntegrationId;
                      returnDataTable.Rows.Add(row);
                  }
              }
              return returnDataTable;
          }
          private DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
          {
              return new DataTable()
              {
                  Columns =
                  {
                      {areaNameColumnName, typeof(string)},
                      {integrationIdColumnName, typeof(string)},
                      {INTEGRATIONID, typeof(uint)}
                  }
              };
          }

          #region Fields
          private const string areaNameColumnName = "AreaName";
          private const string integrationIdColumnName = "ID";
          private const string INTEGRATIONID = "IntegrationID";
          #endregion
  
      }
  
  }
