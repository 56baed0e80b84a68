/*
 * Builds a report table with one row per non-shade fixture whose load type is not a CCO load type.
 * Every cell is a string, taken from the fixture's properties or from localized fallback text.
 * Execute first rebuilds the shared returnDataTable field with InitializeReturnDataTable and then
 * fills it with GetFixtureAssumptionsReport. That order is required because new rows take their
 * schema from that table. GetFixtureSize supplies the size cell, and any failure is logged and
 * rethrown.
 */
using System.Data;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    /// <summary>
    /// This class handles the execution of Fixture Schedule report
    /// </summary>
    [BelridorLoggingAttribute]
    class FixtureAssumptionsReport : DomainObjectReportBase
    {
        /// <summary>
        /// Shared between InitializeReturnDataTable and GetFixtureAssumptionsReport, and replaced
        /// on every Execute so rows from an earlier run never carry over.
        /// </summary>
        DataTable returnDataTable;

        /// <summary>
        /// Each column name is used both to create a column and to index row cells, so the two uses
        /// must stay spelled the same or the row indexer throws.
        /// </summary>
        private const string fixtureIdColumnName = "FixtureID";
        private const string fixtureDescriptionColumnName = "FixtureDescription";
        private const string fixtureNotesColumnName = "FixtureNotes";
        private const string fixtureQuantityColumnName = "FixtureQuantity";
        private const string fixtureLoadTypeColumnName = "FixtureLoadType";
        private const string fixtureInterfaceColumnName = "FixtureInterface";
        private const string fixtureTotalWattageColumnName = "FixtureTotalWattage";
        private const string fixtureVoltageColumnName = "FixtureVoltage";
        private const string fixtureIntegratedColumnName = "FixtureIntegerated";
        private const string fixtureModelNumber = "FixtureModelNumber";
        private const string fixtureLength = "FixtureLength";
        private const string fixtureType = "FixtureType";

        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            Log.LogInformation("Fixture schedule: Executing domain report");
            try
            {
                InitializeReturnDataTable();
                GetFixtureAssumptionsReport();
                Log.LogInformation("Fixture schedule: Domain report execution completed");
                return returnDataTable ?? new DataTable();
            }
            catch
            {
                Log.LogError("Fixture schedule: Domain report execution failed");
                // A bare throw passes the original exception and stack trace on to the caller
                // after the failure is logged.
                throw;
            }
        }

        private void GetFixtureAssumptionsReport()
        {
            foreach (Fixture fixture in Project.Fetch().GetNonShadeFixtures())
            {
                // Fixtures with a CCO load type get no row at all.
                if (!fixture.LoadType.IsCCOLoadType())
                {
                    if (returnDataTable != null)
                    {
                        var dataRow = returnDataTable.NewRow();
                        dataRow[fixtureIdColumnName] = fixture.Name;
                        dataRow[fixtureDescriptionColumnName] = fixture.FixtureDescription;
                        dataRow[fixtureNotesColumnName] = fixture.Notes;

                        // When there is no controller, or it is not visible in reports, this cell
                        // stays DBNull.
                        if (fixture.FixtureControllerModelInfo != null && ReportUtilities.IsFixtureControllerVisibleInReport(fixture.FixtureControllerModelInfo))
                        {
                            dataRow[fixtureIntegratedColumnName] = fixture.AvailableIntegratedControls[fixture.FixtureControllerModelInfo];
                        }

                        // Smart-lamp load types count their associated smart lamps. All other load
                        // types sum their placements across rooms.
                        uint fixtureQuantity = 0;
                        if (fixture.LoadType.SupportsSmartLamp())
                        {
                            fixtureQuantity = (uint)fixture.ObservableAssociatedSmartLamps.Count;
                        }
                        else
                        {
                            foreach (var fixturePlacement in fixture.GetAllFixtureAssignments())
                            {
                                var roomInstance = (Area)fixturePlacement.GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area);
                                // Placements in instance areas are skipped. Each other placement
                                // counts NumberOfFixtures times the area's MultiplierCount, so 3
                                // fixtures in an area with multiplier 4, plus 2 fixtures in an
                                // area with multiplier 1, gives 14.
                                if (!roomInstance.IsInstanceArea)
                                {
                                    fixtureQuantity += fixturePlacement.NumberOfFixtures * (uint)roomInstance.MultiplierCount;
                                }
                            }
                        }

                        // A total of zero shows the localized "Unassigned" text instead of "0".
                        dataRow[fixtureQuantityColumnName] = (fixtureQuantity == 0) ? VisualIdManager.GetManager().GetString(AreaStrings.ID_Unassigned) : fixtureQuantity.ToString();
                        dataRow[fixtureLoadTypeColumnName] = ReportUtilities.GetFixtureLoadTypeName(fixture);
                        // The interface cell is empty unless the load type supports ballast
                        // interfaces and one is set. The model number is formatted with the report
                        // culture.
                        dataRow[fixtureInterfaceColumnName] = fixture.LoadType.SupportsBallastInterfaces() && fixture.BallastInterface != null ? fixture.BallastInterface.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo) : string.Empty;
                        // A wattage of zero shows the "not available" text. Any other wattage is
                        // inserted into the localized total-wattage format.
                        dataRow[fixtureTotalWattageColumnName] = fixture.FixtureWattage == 0 ? VisualIdManager.GetManager().GetString(AreaStrings.ID_NotAvailable) : VisualIdManager.GetManager().GetString(AreaStrings.FixtureWattageTotal, fixture.FixtureWattage);
                        // Shows NA both when no voltage is assigned and for
                        // FluorescentDualVoltageDimming, whatever voltage that fixture holds.
                        dataRow[fixtureVoltageColumnName] = (fixture.Voltage == VoltageTypes.Unassigned || fixture.LoadType == LoadType.FluorescentDualVoltageDimming) ? VisualIdManager.GetManager().GetString(AreaStrings.ID_NA) : fixture.Voltage.GetValueString();
                        dataRow[fixtureModelNumber] = fixture.ManufacturerModel;
                        dataRow[fixtureLength] = GetFixtureSize(fixture);
                        var description = fixture.FixtureProductType.GetDescription();
                        // An empty or whitespace product-type description falls back to NA.
                        dataRow[fixtureType] = !string.IsNullOrWhiteSpace(description) ? description : VisualIdManager.GetManager().GetString(AreaStrings.ID_NA);
                        returnDataTable.Rows.Add(dataRow);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from NA. Object types that have fixture info look the size up by ID and use its
        /// description, keeping NA if the lookup returns null. Lighting properties without fixture
        /// info print the raw number with a trailing double-quote, so 48 becomes 48". The values 0
        /// and int.MaxValue keep NA.
        /// </summary>
        private string GetFixtureSize(Fixture fixture)
        {
            string fixtureSize = VisualIdManager.GetManager().GetString(AreaStrings.ID_NA);
    
             if (fixture.ObjectType.HasFixtureInfo())
            {
                var belridorFixtureSize = Belridor.Gulliver.InfoObjects.ModelInfo.FixtureSize.FromID(fixture.FixtureSize);
                if (belridorFixtureSize != null)
                    fixtureSize = belridorFixtureSize.Description;
            }
            else if (fixture.CurrentLoadTypePropertiesType.IsLighting() && fixture.FixtureSize != 0 && fixture.FixtureSize != int.MaxValue)
            {
                fixtureSize = $"{fixture.FixtureSize.ToString()}\"";
            }
            return fixtureSize;
        }

        /// <summary>
        /// Every column is typed string so that numbers and localized fallback text can share a
        /// column.
        /// </summary>
        private void InitializeReturnDataTable()
        {
            returnDataTable = new DataTable();
            returnDataTable.Columns.Add(fixtureIdColumnName, typeof(string));
            returnDataTable.Columns.Add(fixtureDescriptionColumnName, typeof(string));
            returnDataTable.Columns.Add(fixtureNotesColumnName, typeof(string));
            returnDataTable.Columns.Add(fixtureQuantityColumnName, typeof(string));
            returnDataTable.Columns.Add(fixtureLoadTypeColumnName, typeof(string));
            returnDataTable.Columns.Add(fixtureInterfaceColumnName, typeof(string));
            returnDataTable.Columns.Add(fixtureTotalWattageColumnName, typeof(string));
            returnDataTable.Columns.Add(fixtureVoltageColumnName, typeof(string));
            returnDataTable.Columns.Add(fixtureIntegratedColumnName, typeof(string));
            returnDataTable.Columns.Add(fixtureModelNumber, typeof(string));
            returnDataTable.Columns.Add(fixtureLength, typeof(string));
            returnDataTable.Columns.Add(fixtureType, typeof(string));
        }

        private static Microsoft.Extensions.Logging.ILogger<FixtureAssumptionsReport> Log => BelridorLogging<FixtureAssumptionsReport>.Log;
    }
}
