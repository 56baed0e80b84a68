/*
 * Maps one project-wide settings record to a column-name/value dictionary for the Project table.
 * Instance hands out one lazily created writer that every caller shares. SQLiteTable names the
 * table the dictionary is meant for, and the protected GetDataDictionary override builds the
 * dictionary itself. Every key is the name of a ProjectTableColumns enum member produced by
 * ToString, so the enum member names are the column names. All values come straight from the
 * ProjectData properties except one column, which records a feature flag's state at the moment the
 * dictionary is built.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Keeps no per-record fields, so the single shared instance carries nothing from one record to
    /// the next. All working state lives in the dictionary that each GetDataDictionary call
    /// creates.
    /// </summary>
    public class ProjectSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// private members
        /// </summary>
        private static ProjectSQLiteDataWriter instance;
        /// <summary>
        /// Lock object used only while the singleton is first created in Instance. It is static and
        /// readonly, so every thread locks the same object for the life of the process.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Public methods
        /// </summary>
        public static ProjectSQLiteDataWriter Instance
        {
            get
            {
                // This first null check lets every call after creation return without taking the
                // lock.
                if (instance == null)
                {
                    // Two threads can both see null above; serialising them here means only one of
                    // them goes on to construct the writer.
                    lock (objectLock)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance between the outer check and acquiring the lock. Without
                        // this check a second writer would be built and would replace the first.
                        if (instance == null)
                        {
                            instance = new ProjectSQLiteDataWriter();
                        }
                    }
                }
                // Returns the same object on every call once it has been created.
                return instance;
            }
        }

        /// <summary>
        /// Names the table that the project dictionary belongs to; pairing this writer with a
        /// different table would put project columns under that table's name.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.Project; }
        }

        /// <summary>
        /// Get a dictionary of DB columns and its corresponding values. This dictionary is used to construct an SQL query.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast yields null both for a null argument and for any object that is not a
            // ProjectData, so a wrong type never throws here.
            ProjectData projectData = dataObject as ProjectData;

            // A fresh dictionary is built on every call, so a caller that keeps or edits it does
            // not affect later calls.
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            // On null or a mismatched type this block is skipped and an empty dictionary is
            // returned, without an exception.
            if (projectData != null)
            {
                // Keys are enum member names: OBJECTID.ToString() gives "OBJECTID", so an ObjectID
                // of 42 becomes the entry "OBJECTID" → 42. Renaming an enum member therefore
                // changes the column name that is written. Values are stored as object, so value
                // types are boxed and null reference values stay null.
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ObjectID.ToString(), projectData.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ParentID.ToString(), projectData.ParentID);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ParentType.ToString(), projectData.ParentType);
                // Dictionary.Add throws ArgumentException on a repeated key, so each column enum
                // member may be added only once. Adding any member a second time would make every
                // project write fail instead of overwriting the earlier value.
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.Etag.ToString(), projectData.Etag);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.SortOrder.ToString(), projectData.SortOrder);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.Guid.ToString(), projectData.Guid);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.TransferTimestamp.ToString(), projectData.TransferTimestamp);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.Name.ToString(), projectData.Name);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.AccountNumber.ToString(), projectData.AccountNumber);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.UserIdentification.ToString(), projectData.UserIdentification);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.SelectedStateID.ToString(), projectData.SelectedStateId);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.SelectedCityName.ToString(), projectData.SelectedCityName);
                // LatitudeTimesTen and LongitudeTimesTen are passed exactly as ProjectData holds
                // them; no scaling or rounding happens in this method.
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.LatitudeTimesTen.ToString(), projectData.LatitudeTimesTen);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.LongitudeTimesTen.ToString(), projectData.LongitudeTimesTen);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.TimeZoneID.ToString(), projectData.TimeZoneID);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.CurrentIntegrationIdTemplateType.ToString(), projectData.CurrentIntegrationIdTemplateType);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.Number.ToString(), projectData.Number);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ProjectType.ToString(), projectData.ProjectType);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ProjectPhase.ToString(), projectData.ProjectPhase);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ReCalculateDeviceNumbering.ToString(), projectData.ReCalculateDeviceNumbering);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.QuotationNumber.ToString(), projectData.QuotationNumber);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ProductType.ToString(), projectData.ProductType);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.MostCommonVoltage.ToString(), projectData.MostCommonVoltage);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.MostCommonAmperage.ToString(), projectData.MostCommonAmperage);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.AlternateVoltage.ToString(), projectData.AlternateVoltage);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.AlternateAmperage.ToString(), projectData.AlternateAmperage);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.TransformerPlug.ToString(), projectData.TransformerPlug);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.RfProductFrequency.ToString(), projectData.RfProductFrequency);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.LineFrequency.ToString(), projectData.LineFrequency);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.WarrantyDurationMapID.ToString(), projectData.WarrantyDurationMapID);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.MaintenanceAndServicePlanID.ToString(), projectData.MaintenanceAndServicePlanID);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.MaintenanceAndServiceDuration.ToString(), projectData.MaintenanceAndServiceDuration);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.AddOnServiceTypeID.ToString(), projectData.AddOnServiceTypeID);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ServiceResponseTimeID.ToString(), projectData.ServiceResponseTimeID);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.AnnualMaintenanceVisit.ToString(), projectData.AnnualMaintenanceVisit);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.IsProratedYearsSelected.ToString(), projectData.IsProratedYearsSelected);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.IsDemoMode.ToString(), projectData.IsDemoMode);
                // The enum member and the property here carry different names. This line is the
                // only thing tying them together, so searching for one name will not find the
                // other.
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ISNETWORKBYLUTRON.ToString(), projectData.IsNetworkByBelridor);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.GuiRev.ToString(), projectData.GuiRev);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.DbRev.ToString(), projectData.DbRev);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.IsDBExtractionSupported.ToString(), projectData.IsDBExtractionSupported);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.UseLowerCommand.ToString(), projectData.UseLowerCommand);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ConnectBridgePresent.ToString(), projectData.ConnectBridgePresent);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.PowerSavingByPersonalControl.ToString(), projectData.PowerSavingByPersonalControl);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.PowerSavingByOccupancyScheduling.ToString(), projectData.PowerSavingByOccupancyScheduling);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.PowerSavingByOccupancyVacancy.ToString(), projectData.PowerSavingByOccupancyVacancy);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.PowerSavingByDayLighting.ToString(), projectData.PowerSavingByDayLighting);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.PowerSavingByTuning.ToString(), projectData.PowerSavingByTuning);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.PowerSavingByLoadShedding.ToString(), projectData.PowerSavingByLoadShedding);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.LampNearingEndOfLife.ToString(), projectData.LampNearingEndOfLife);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ShadeGroupHyperionBrightnessSensorState.ToString(), projectData.ShadeGroupHyperionBrightnessSensorState);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.NumberOfSensorFailures.ToString(), projectData.NumberOfSensorFailures);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.LightLevelDiscrepancy.ToString(), projectData.LightLevelDiscrepancy);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ShadeGroupHyperionShadowSensorState.ToString(), projectData.ShadeGroupHyperionShadowSensorState);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.HyperionModeEnabled.ToString(), projectData.HyperionModeEnabled);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.TotalPower.ToString(), projectData.TotalPower);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.InstantPower.ToString(), projectData.InstantPower);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.HyperionEnabled.ToString(), projectData.HyperionEnabled);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.NumberOfDeviceNotResponding.ToString(), projectData.NumberOfDeviceNotResponding);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.NumberOfLampFailures.ToString(), projectData.NumberOfLampFailures);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.OccupancyActiveState.ToString(), projectData.OccupancyActiveState);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.LoadshedAmount.ToString(), projectData.LoadShedAmount);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.LoadshedAllowed.ToString(), projectData.LoadShedAllowed);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.AdditionalOccupiedTimeout.ToString(), projectData.AdditionalOccupiedTimeout);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.OccupiedLevel.ToString(), projectData.OccupiedLevel);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.UnoccupiedLevel.ToString(), projectData.UnoccupiedLevel);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.OccupancyState.ToString(), projectData.OccupancyState);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.OccupancyEnabled.ToString(), projectData.OccupancyEnabled);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.DayLightingLevel.ToString(), projectData.DayLightingLevel);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.DayLightingEnabled.ToString(), projectData.DayLightingEnabled);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.LightingScene.ToString(), projectData.LightingScene);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.LightingState.ToString(), projectData.LightingState);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.LightingLevel.ToString(), projectData.LightingLevel);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.BacnetTemperatureScalingFactor.ToString(), projectData.BacnetTemperatureScalingFactor);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ProcessorAutoFirmwareUpgradeConfiguration.ToString(), projectData.ProcessorAutoFirmwareUpgradeConfiguration);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.OccupancyDisableLevel.ToString(), projectData.OccupancyDisableLevel);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.XID.ToString(), projectData.Xid);
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.SuppressNotificationsForUnactivatedDevices.ToString(), projectData.SuppressNotificationsForUnactivatedDevices);
                // Unlike every other column, this value is not read from projectData. It is the
                // result of IsFeatureFlagEnabled on a feature flag, evaluated each time a
                // dictionary is built. Every project written under the same flag state gets the
                // same value, and a stored row changes only when the project is written again
                // after the flag changes.
                dataDictionary.Add(SQLiteDBInfo.ProjectTableColumns.ISBACNETNFCSTRINGSENABLED.ToString(), FeatureFlagType.PPT142995_BacnetPromptForSwitchSeriesFix.IsFeatureFlagEnabled());
            }
            // The dictionary is returned whether it was filled or left empty.
            return dataDictionary;
        }
    }
}
