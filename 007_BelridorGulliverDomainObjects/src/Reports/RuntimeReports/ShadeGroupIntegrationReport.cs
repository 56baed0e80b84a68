/*
 * Lists every shade group that has an integration ID, from all instance and non-templated areas.
 * Each row gives the group's path without root area or processor system name, its integration text
 * and its numeric ID.
 */
using System.Data;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{

   class ShadeGroupIntegrationReport : DomainObjectReportBase
   {
      #region Private members
      const string shadeGroupNameColumnName = "ShadeGroupName"; 
      #endregion

      #region Public methods

      internal override DataTable Execute(ReportTemplate reportTemplate)
      {
         // Base-class parameter parsing runs before the table is built.
         ParseParameters(reportTemplate);
         return GetShadeGroupIntegrationReport(reportTemplate);
      }

      #endregion
      #region Private methods


      private DataTable GetShadeGroupIntegrationReport(ReportTemplate reportTemplate)
      {

         var report = InitializeReturnDataTable(reportTemplate);
         Project.Fetch();
         foreach (var area in RootArea.GetAllInstanceAndNonTemplatedAreas())
         {
            // Null entries in an area's shade group list are skipped, as are groups without an
            // integration ID.
            foreach (var sg in area.GetShadeGroups())
            {
               if (sg != null)
               {
                  if (sg.IntegrationId != null)
                  {

                     var dr = report.NewRow();
                     // Unlike the sequence report, the path here always omits the processor system
                     // name, whatever the product type.
                     dr[shadeGroupNameColumnName] = sg.Path.FullPathWithoutRootAreaAndProcessorSystemName;
                     dr["ID"] = sg.IntegrationText;
                     dr["IntegrationID"] = sg.IntegrationId;
                     report.Rows.Add(dr);
                  }
               }
            }
         }
         return report;
      }




      private DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
      {
         // Columns in order: name, ID text, then numeric IntegrationID as uint.
         DataTable dt = new DataTable
         {
            Columns =
               {
                  {shadeGroupNameColumnName, typeof(string)},
                  {"ID", typeof (string)},
                  {"IntegrationID", typeof (uint)}
               }
         };
         return dt;
      } 
      #endregion
   }
}
