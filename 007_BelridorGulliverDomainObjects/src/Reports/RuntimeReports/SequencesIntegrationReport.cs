/*
 * Lists every sequence that has an integration ID, with a display path, its integration text and
 * its numeric ID. Sequences come from the project's first domain and from each instance and
 * non-templated area, merged without duplicates.
 */
using System.Data;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{

   class SequencesIntegrationReport : DomainObjectReportBase
   {
      #region Private members
      /// <summary>
      /// Name of the path column; the other two columns use inline names.
      /// </summary>
      const string sequenceNameColumnName = "SequenceName"; 
      #endregion

      #region Public methods

      internal override DataTable Execute(ReportTemplate reportTemplate)
      {
         // Base-class parameter parsing runs before the table is built.
         ParseParameters(reportTemplate);
         return GetSequenceIntegrationReport(reportTemplate);
      }

      #endregion
      #region Private methods


      private DataTable GetSequenceIntegrationReport(ReportTemplate reportTemplate)
      {

         var report = InitializeReturnDataTable(reportTemplate);
         // Union drops sequences reached by both routes, using default equality, and keeps the
         // order in which they are first seen.
         var sequences = Project.Fetch().GetDomains()[0].GetAllChildSequences().Union(RootArea.GetAllInstanceAndNonTemplatedAreas().SelectMany(area => area.GetChildSequences())).ToList();
         foreach (var seq in sequences)
         {
            // Sequences without an integration ID get no row.
            if (seq.IntegrationId != null)
            {

               var dr = report.NewRow();
               // The root area is always left out of the path; the processor system name is left
               // out too unless IsQuantumOrMyRoomProduct is true.
               string sequenceName = GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() ? seq.Path.FullPathWithoutRootArea : seq.Path.FullPathWithoutRootAreaAndProcessorSystemName;
               dr[sequenceNameColumnName] = sequenceName;
               dr["ID"] = seq.IntegrationText;
               dr["IntegrationID"] = seq.IntegrationId;
               report.Rows.Add(dr);
            }
         }
         return report;
      }




      private DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
      {
         // IntegrationID is a uint column, so the ID is stored as a number, while ID holds the
         // integration text.
         DataTable dt = new DataTable
         {
            Columns =
               {
                  {sequenceNameColumnName, typeof(string)},
                  {"ID", typeof (string)},
                  {"IntegrationID", typeof (uint)}
               }
         };
         return dt;
      } 
      #endregion
   }
}
