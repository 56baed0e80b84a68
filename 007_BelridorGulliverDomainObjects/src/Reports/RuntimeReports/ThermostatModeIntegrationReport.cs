/*
 * Builds a three-column table with one row for each control station device whose sensor event
 * handler has an integration ID. It covers every instance and non-templated area. Each row holds
 * the device's display path followed by the localized word for mode, the handler's integration
 * text and its numeric integration ID. Execute parses the template parameters first, then creates
 * the empty table and fills it in one pass over areas and the devices in each area.
 */
using System.Data;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    internal class ThermostatModeIntegrationReport : DomainObjectReportBase
    {
        /// <summary>
        /// Column key shared by the table definition and the row fill; both must use the same text,
        /// because the DataRow indexer throws for a column name the table lacks.
        /// </summary>
        private const string ThermostatModeColumnName = "ThermostatModeName";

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
            return GetThermostatModeIntegrationReport(reportTemplate);
        }

        /// <summary>
        /// Returns a report showing thermostat mode integration details.
        /// </summary>
        /// <param name="reportTemplate">Report template.</param>
        /// <returns>Dataset containing report data.</returns>
        private DataTable GetThermostatModeIntegrationReport(ReportTemplate reportTemplate)
        {            
            //prepare return datatable            
            DataTable returnDataTable = InitializeReturnDataTable(reportTemplate);            

            //do the work now

            //loop through all area domain objects, excluding templates
            foreach (Area area in RootArea.GetAllInstanceAndNonTemplatedAreas())
            {
                //loop through all control station devices whose sensor has a sensor event handler
                foreach (ControlStationDevice controlStationDevice in area.GetAllControlStationDevices().Where(csd => csd.Sensor != null && csd.Sensor.SensorEventHandler != null).ToList())
                {
                   //check if the sensor event handler has an integration ID
                    if (controlStationDevice.Sensor.SensorEventHandler.IntegrationId != null)
                    {
                        //create a new row
                        DataRow returnDataRow = returnDataTable.NewRow();

                        //populate the row
                        returnDataRow[ThermostatModeColumnName] = string.Format("{0} {1}", controlStationDevice.DisplayPathWithoutRootArea, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Mode));
                        // The ID column holds the textual form of the integration ID, while the
                        // next column holds the number itself.
                        returnDataRow["ID"] = controlStationDevice.Sensor.SensorEventHandler.IntegrationText;
                        // The cast runs only after the null check above, so only handlers that
                        // carry an ID produce a row, and the value lands in the uint column as is.
                        returnDataRow["IntegrationID"] = (uint)controlStationDevice.Sensor.SensorEventHandler.IntegrationId;

                        //add the populated row to return data table
                        returnDataTable.Rows.Add(returnDataRow);
                    }
                }
            }  

            // Rows come out in area order, then in device order within each area; a project with
            // no matching handlers yields a table with its columns but no rows.
            return returnDataTable;
        }

        /// <summary>
        /// Initializes the return data table.
        /// </summary>
        /// <param name="reportTemplate">Report template.</param>
        /// <returns>Initialized datatable.</returns>
        private DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
        {
            // These column names and types must stay in step with the keys written in
            // GetThermostatModeIntegrationReport; renaming one side alone makes the row fill
            // throw.
            DataTable tempDataTable = new DataTable()
                                      {
                                          Columns =
                                          {
                                              { ThermostatModeColumnName, typeof(string) },
                                              { "ID", typeof(string) },
                                              { "IntegrationID", typeof(uint) }
                                          }
                                      };

            return tempDataTable;
        }       
    }
}
