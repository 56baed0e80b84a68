/*
 * Builds a three-column table of programmable variables that have an integration ID, holding the
 * name path, the integration text and the numeric ID. When IsQuantumResiOrRadioRa3 holds for the
 * product type, variables are read per processor system of the first domain, and those with a
 * sensor event handler are left out. Otherwise the first domain's own variable list is used.
 * Either way GetDataTableFromVariables appends rows to the one shared table, skipping
 * vacation-mode variables and variables without an ID.
 */
using System.Data;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    internal class VariableIntegrationReport : DomainObjectReportBase
    {
        /// <summary>
        /// Executes report generation.
        /// </summary>
        /// <param name="reportTemplate">Report template to use.</param>
        /// <returns>Dataset containing report data.</returns>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            //return the report
            return GetVariableIntegrationReport(reportTemplate);
        }

        /// <summary>
        /// Returns a report showing variable integration details.
        /// </summary>
        /// <param name="reportTemplate">Report template.</param>
        /// <returns>Dataset containing report data.</returns>
        private DataTable GetVariableIntegrationReport(ReportTemplate reportTemplate)
        {            
            //prepare return datatable            
            DataTable returnDataTable = InitializeReturnDataTable(reportTemplate);

            //do the work now
            Belridor.Gulliver.DomainObjects.Project currentProject = Belridor.Gulliver.DomainObjects.Project.Fetch();

            // The product type picks the variable source; in the per-processor branch, rows from
            // all processor systems go into the same table in processor order.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() == true)
            {
                foreach (ProcessorSystem processorSystem in currentProject.GetDomains()[0].GetChildProcessorSystems())
                {
                    // Variables that have a sensor event handler are filtered out only in this
                    // branch; the else branch lists them too.
                    ReadOnlyCollection<Variable> listOfVariables = processorSystem.GetChildVariables().Where(variable => !variable.HasSensorEventHandler).ToList().AsReadOnly();
                    GetDataTableFromVariables(listOfVariables, returnDataTable);
                }
            }
            else
            {
                //loop through the variables and add the variables with integration ids to the return data table 
                //note: this is per hub
                ReadOnlyCollection<Variable> listOfVariables = currentProject.GetDomains()[0].GetChildVariables();
                // The domain's variable collection is passed unfiltered, and the type and ID
                // checks in GetDataTableFromVariables still apply.
                GetDataTableFromVariables(listOfVariables, returnDataTable);
            }

            // With no qualifying variables the table is returned with its columns and no rows.
            return returnDataTable;
        }

        /// <summary>
        /// Adds a row for each variable with an integration ID to the data table.
        /// </summary>
        /// <param name="listOfVariables">Variables to report.</param>
        /// <param name="returnDataTable">Data table receiving the rows.</param>
        private void GetDataTableFromVariables(ReadOnlyCollection<Variable> listOfVariables, DataTable returnDataTable)
        {
            // Adds rows to the table passed in instead of creating one, so repeated calls
            // accumulate rows in a single table.
            foreach (Variable variable in listOfVariables)
            {
                //we dont need to export the VacationMode variable this is readonly: TCMCFG-2474
                if (variable.Type != VariableType.VacationMode)
                {
                    // Variables lacking an integration ID are skipped, so the uint cast below only
                    // ever sees a value.
                    if (variable.IntegrationId != null)
                    {
                        //create a new row
                        DataRow returnDataRow = returnDataTable.NewRow();

                        //populate the row
                        returnDataRow["VariableName"] = variable.Path.FullPathWithoutRootAreaAndProcessorSystemName;
                        // The name omits both the root area and the processor system, so the row
                        // does not show which processor system the variable came from.
                        returnDataRow["ID"] = variable.IntegrationText;
                        returnDataRow["IntegrationID"] = (uint)variable.IntegrationId;

                        //add the populated row to return data table
                        returnDataTable.Rows.Add(returnDataRow);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the return data table.
        /// </summary>
        /// <param name="reportTemplate">Report template.</param>
        /// <returns>Initialized datatable.</returns>
        private DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
        {
            // These column names and types must match the string keys written in
            // GetDataTableFromVariables; IntegrationID is typed uint to hold the cast value.
            DataTable tempDataTable = new DataTable()
                                      {
                                          Columns =
                                          {
                                              { "VariableName", typeof(string) },
                                              { "ID", typeof(string) },
                                              { "IntegrationID", typeof(uint) }
                                          }
                                      };

            return tempDataTable;
        }        
    }
}
