/*
 * Builds a three-column table of the time clocks that carry an integration ID, taken from the
 * first domain of the current project. Execute parses the template parameters, then the table is
 * created. Each time clock with an ID adds one row of name, integration text and numeric ID, in
 * the order the domain returns the time clocks.
 */
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    internal class TimeClockIntegrationReport : DomainObjectReportBase       
    {
        /// <summary>
        /// Key for the name column, used both when defining the table and when filling each row, so
        /// the two stay matched.
        /// </summary>
        private const string TimeClockNameColumnName = "TimeClockName";

        /// <summary>
        /// Executes report generation.
        /// </summary>
        /// <param name="reportTemplate">Report template to use.</param>
        /// <returns>Dataset containing report data.</returns>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {

            //parse the parameters and fill the necessary variables
            ParseParameters(reportTemplate);
            //return the report
            return GetTimeClockIntegrationReport(reportTemplate);
        }

        /// <summary>
        /// Returns a report showing time clock integration details.
        /// </summary>
        /// <param name="reportTemplate">Report template.</param>
        /// <returns>Dataset containing report data.</returns>
        private DataTable GetTimeClockIntegrationReport(ReportTemplate reportTemplate)
        {            
            //prepare return datatable            
            DataTable returnDataTable = InitializeReturnDataTable(reportTemplate);
            
            //do the work now
            Belridor.Gulliver.DomainObjects.Project currentProject = Belridor.Gulliver.DomainObjects.Project.Fetch();

            //loop through the timeclocks and add the timeclocks with integration ids to the return data table 
            foreach (TimeClock timeClock in currentProject.GetDomains()[0].GetChildTimeclocks())
            {
                // Time clocks without an integration ID are skipped, which also means the uint
                // cast below only ever sees a value.
                if (timeClock.IntegrationId != null)
                {
                    //create a new row
                    DataRow returnDataRow = returnDataTable.NewRow();

                    //populate the row
                    returnDataRow[TimeClockNameColumnName] = timeClock.Name;
                    // ID takes the integration text form, while IntegrationID takes the number,
                    // matching the uint column type declared in InitializeReturnDataTable.
                    returnDataRow["ID"] = timeClock.IntegrationText;
                    returnDataRow["IntegrationID"] = (uint)timeClock.IntegrationId;

                    //add the populated row to return data table
                    returnDataTable.Rows.Add(returnDataRow);
                }
            }

            // Only the first domain is read; when none of its time clocks has an ID, the table
            // comes back with columns and no rows.
            return returnDataTable;
        }

        /// <summary>
        /// Initializes the return data table.
        /// </summary>
        /// <param name="reportTemplate">Report template.</param>
        /// <returns>Initialized datatable.</returns>
        private DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
        {
            // The names and types here must match the keys written in
            // GetTimeClockIntegrationReport, or setting a row value by name throws.
            DataTable tempDataTable = new DataTable()
                                      {
                                          Columns =
                                          {
                                              { TimeClockNameColumnName, typeof(string) },
                                              { "ID", typeof(string) },
                                              { "IntegrationID", typeof(uint) }
                                          }
                                      };

            return tempDataTable;
        }        
    }
}
