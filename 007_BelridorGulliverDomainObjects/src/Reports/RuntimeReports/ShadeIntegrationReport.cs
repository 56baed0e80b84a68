/*
 * Lists every shade zone that has an integration ID, from all instance and non-templated areas.
 * Each row gives the zone's path without root area or processor system name, its integration text
 * and its numeric ID.
 */
using System.Data;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{

   class ShadeIntegrationReport : DomainObjectReportBase
   {
      #region Private members
      const string shadeNameColumnName = "ShadeName"; 
      #endregion

      #region Public methods

      internal override DataTable Execute(ReportTemplate reportTemplate)
      {
         // Base-class parameter parsing runs before the table is built.
         ParseParameters(reportTemplate);
         return GetShadeIntegrationReport(reportTemplate);
      }

      #endregion
      #region Private methods


      private DataTable GetShadeIntegrationReport(ReportTemplate reportTemplate)
      {

         var report = InitializeReturnDataTable(reportTemplate);
         Project.Fetch();
         foreach (var area in RootArea.GetAllInstanceAndNonTemplatedAreas())
         {
            foreach (var z in area.GetZones())
            {
               // Only shade zones are reported; other kinds of zone in an area are passed over.
               if (z is ShadeZone)
               {
                  var sz = z as ShadeZone;
                  if (sz != null)
                  {
                     // Zones without an integration ID get no row.
                     if (sz.IntegrationId != null)
                     {

                        var dr = report.NewRow();
                        dr[shadeNameColumnName] = sz.Path.FullPathWithoutRootAreaAndProcessorSystemName;
                        dr["ID"] = sz.IntegrationText;
                        dr["IntegrationID"] = sz.IntegrationId;
                        report.Rows.Add(dr);
                     }
                  }
               }
            }
         }
         return report;
      }




      private DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
      {
         // The column order differs from the other integration reports: IntegrationID comes before
         // ID, so anything reading columns by position sees those two swapped.
         DataTable dt = new DataTable
         {
            Columns =
               {
                  {shadeNameColumnName, typeof(string)},
                  {"IntegrationID", typeof (uint)},  
                  {"ID", typeof (string)}
               }
         };
         return dt;
      } 
      #endregion
   }
}
