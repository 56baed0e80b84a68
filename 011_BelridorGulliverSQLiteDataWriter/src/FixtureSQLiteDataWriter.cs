/*
 * Flattens a FixtureData into the column map for one row of the fixture table. It covers the
 * common identity columns, then load type, manufacturer and pricing, switching and timing, ballast
 * and load interface, dimming and colour temperature, and the heating, cooling and fan settings.
 * Every value is copied as it stands, with no conversion or validation. The shared writer is
 * created lazily through Instance. A null or non-fixture argument gives an empty map.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class FixtureSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton implementations
        /// <summary>
        /// Declared protected rather than private, so a derived type would see this same lock
        /// object.
        /// </summary>
        protected static object objectLock = new object();
        /// <summary>
        /// Null until the first read of Instance, after which every caller gets this one writer.
        /// </summary>
        private static FixtureSQLiteDataWriter instance = null;
        /// <summary>
        /// Only one thread can acquire the lock at a time and the second thread will always see a non null value for instance.
        /// </summary>
        public static FixtureSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null) //Outer if condtion to check if instance is null, so that no extra work of acquiring lock and checking again and again.
                {
                    lock (objectLock) //making sure that only one thread can acquire the lock at a time.
                    {
                        if (instance == null) //making sure the instance is initialized only once, even if multiple threads might reach here.
                        {
                            instance = new FixtureSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Singleton implementations

        /// <summary>
        /// Fixes the target table for every map this writer builds.
        /// </summary>
        public override SQLiteTables SQLiteTable
        {
            get { return SQLiteTables.Fixture; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast gives null for a null argument or any other data type; the block is then
            // skipped and the empty map is returned.
            FixtureData fixtureData = dataObject as FixtureData;
            Dictionary<string, object> colData = new Dictionary<string, object>();
            if ((fixtureData != null))
            {
                // These five common columns use the same names as in the other writers; each key
                // is the ToString name of a FixtureTableColumns member, and Add throws if a name
                // repeats.
                colData.Add(FixtureTableColumns.ObjectID.ToString(), fixtureData.ObjectID);
                colData.Add(FixtureTableColumns.ParentID.ToString(), fixtureData.ParentID);
                colData.Add(FixtureTableColumns.ParentType.ToString(), fixtureData.ParentType);
                colData.Add(FixtureTableColumns.Etag.ToString(), fixtureData.Etag);
                colData.Add(FixtureTableColumns.SortOrder.ToString(), fixtureData.SortOrder);
                colData.Add(FixtureTableColumns.Name.ToString(), fixtureData.Name);
                // The load type and its current properties type are stored side by side as two
                // separate columns.
                colData.Add(FixtureTableColumns.GuiLoadType.ToString(), fixtureData.GuiLoadType);
                colData.Add(FixtureTableColumns.CurrentLoadTypePropertiesType.ToString(), fixtureData.CurrentLoadTypePropertiesType);
                // The column key is Wattage but the value comes from FixtureWattage, so the column
                // and property names do not match here.
                colData.Add(FixtureTableColumns.Wattage.ToString(), fixtureData.FixtureWattage);
                // Manufacturer, notes, price and voltage values go in as they are, including null
                // values, which Dictionary.Add accepts.
                colData.Add(FixtureTableColumns.ManufacturerModel.ToString(), fixtureData.ManufacturerModel);
                colData.Add(FixtureTableColumns.ManufacturerName.ToString(), fixtureData.ManufacturerName);
                colData.Add(FixtureTableColumns.Notes.ToString(), fixtureData.Notes);
                colData.Add(FixtureTableColumns.PriceCurrency.ToString(), fixtureData.PriceCurrency);
                colData.Add(FixtureTableColumns.PriceValue.ToString(), fixtureData.PriceValue);
                colData.Add(FixtureTableColumns.Voltage.ToString(), fixtureData.Voltage);
                colData.Add(FixtureTableColumns.FixtureDescription.ToString(), fixtureData.FixtureDescription);
                // Group id, pulse, output and delay settings follow; none are range-checked before
                // being added.
                colData.Add(FixtureTableColumns.AssociatedFixtureGrpID.ToString(), fixtureData.AssociatedFixtureGrpId);
                colData.Add(FixtureTableColumns.DefaultPulseTime.ToString(), fixtureData.DefaultPulseTime);
                colData.Add(FixtureTableColumns.NormalState.ToString(), fixtureData.NormalState);
                colData.Add(FixtureTableColumns.ContactClosureOutputType.ToString(), fixtureData.ContactClosureOutputType);
                colData.Add(FixtureTableColumns.HardStart.ToString(), fixtureData.HardStart);
                colData.Add(FixtureTableColumns.InterlockDelay.ToString(), fixtureData.InterlockDelay);
                colData.Add(FixtureTableColumns.FixtureJogTime.ToString(), fixtureData.FixtureJogTime);
                colData.Add(FixtureTableColumns.JogToLatchTime.ToString(), fixtureData.JogToLatchTime);
                colData.Add(FixtureTableColumns.TimeToOff.ToString(), fixtureData.TimeToOff);
                // The ballast and ballast interface ids are copied as ids only; the objects they
                // refer to are not looked up here.
                colData.Add(FixtureTableColumns.BallastInfoID.ToString(), fixtureData.BallastInfoId);
                colData.Add(FixtureTableColumns.BallastInterfaceInfoID.ToString(), fixtureData.BallastInterfaceInfoId);
                colData.Add(FixtureTableColumns.BlankingPulse.ToString(), fixtureData.BlankingPulse);
                colData.Add(FixtureTableColumns.BlipTimeOffset.ToString(), fixtureData.BlipTimeOffset);
                colData.Add(FixtureTableColumns.BlipWidth.ToString(), fixtureData.BlipWidth);
                colData.Add(FixtureTableColumns.ElectronicBypassTime.ToString(), fixtureData.ElectronicBypassTime);
                colData.Add(FixtureTableColumns.FrequencyFiltering.ToString(), fixtureData.FrequencyFiltering);
                colData.Add(FixtureTableColumns.LampQuantity.ToString(), fixtureData.LampQuantity);
                colData.Add(FixtureTableColumns.LampWattage.ToString(), fixtureData.LampWattage);
                // The load interface id and its quantity are stored as two separate columns.
                colData.Add(FixtureTableColumns.LoadInterfaceID.ToString(), fixtureData.LoadInterfaceId);
                colData.Add(FixtureTableColumns.LoadInterfaceQuantity.ToString(), fixtureData.LoadInterfaceQuantity);
                // The start, phase control and voltage compensation settings are copied unchanged.
                colData.Add(FixtureTableColumns.SoftStart.ToString(), fixtureData.SoftStart);
                colData.Add(FixtureTableColumns.PhaseControl.ToString(), fixtureData.PhaseControl);
                colData.Add(FixtureTableColumns.Slushing.ToString(), fixtureData.Slushing);
                colData.Add(FixtureTableColumns.SoftwarePll.ToString(), fixtureData.SoftwarePll);
                colData.Add(FixtureTableColumns.VoltageCompensationAlgorithm.ToString(), fixtureData.VoltageCompensationAlgorithm);
                colData.Add(FixtureTableColumns.VoltageCompensationDisabled.ToString(), fixtureData.VoltageCompensationDisabled);
                // The low end, high end and absolute colour temperature bounds are not compared,
                // so a minimum above its maximum would be stored as is.
                colData.Add(FixtureTableColumns.LowEnd.ToString(), fixtureData.LowEnd);
                colData.Add(FixtureTableColumns.HighEnd.ToString(), fixtureData.HighEnd);
                colData.Add(FixtureTableColumns.AbsoluteMinimumColorTemperature.ToString(), fixtureData.AbsoluteMinimumColorTemperature);
                colData.Add(FixtureTableColumns.AbsoluteMaximumColorTemperature.ToString(), fixtureData.AbsoluteMaximumColorTemperature);
                colData.Add(FixtureTableColumns.AbsoluteMinimumLevel.ToString(), fixtureData.AbsoluteMinimumLevel);
                // The lamp type, dimming range and ballast factor are copied without conversion.
                colData.Add(FixtureTableColumns.FixtureLampType.ToString(), fixtureData.FixtureLampType);
                colData.Add(FixtureTableColumns.DimmingRange.ToString(), fixtureData.DimmingRange);
                colData.Add(FixtureTableColumns.BallastFactor.ToString(), fixtureData.BallastFactor);
                colData.Add(FixtureTableColumns.EcoOffset.ToString(), fixtureData.EcoOffset);
                colData.Add(FixtureTableColumns.OperatingTemperatureOffset.ToString(), fixtureData.OperatingTemperatureOffset);
                colData.Add(FixtureTableColumns.OperatingTemperatureAnticipator.ToString(), fixtureData.OperatingTemperatureAnticipator);
                // The interval and minimum run and off time values are copied without unit
                // conversion.
                colData.Add(FixtureTableColumns.FilterChangeInterval.ToString(), fixtureData.FilterChangeInterval);
                colData.Add(FixtureTableColumns.MaintenanceInterval.ToString(), fixtureData.MaintenanceInterval);
                colData.Add(FixtureTableColumns.MinimumRunTime.ToString(), fixtureData.MinimumRunTime);
                colData.Add(FixtureTableColumns.MinimumOffTime.ToString(), fixtureData.MinimumOffTime);
                // The stage counts are stored independently of the delta columns below, which go
                // only to three heat stages and two cool stages whatever the counts are.
                colData.Add(FixtureTableColumns.NumberHeatStages.ToString(), fixtureData.NumberHeatStages);
                colData.Add(FixtureTableColumns.NumberCoolStages.ToString(), fixtureData.NumberCoolStages);
                colData.Add(FixtureTableColumns.NumberFanStages.ToString(), fixtureData.NumberFanStages);
                colData.Add(FixtureTableColumns.SystemType.ToString(), fixtureData.SystemType);
                colData.Add(FixtureTableColumns.FanType.ToString(), fixtureData.FanType);
                colData.Add(FixtureTableColumns.ChangeOverType.ToString(), fixtureData.ChangeOverType);
                // MinimHeatCoolSetpointDifference is used exactly as the enum and property spell
                // it.
                colData.Add(FixtureTableColumns.MinimHeatCoolSetpointDifference.ToString(), fixtureData.MinimHeatCoolSetpointDifference);
                colData.Add(FixtureTableColumns.HeatDeltaStage1On.ToString(), fixtureData.HeatDeltaStage1On);
                colData.Add(FixtureTableColumns.HeatDeltaStage1Off.ToString(), fixtureData.HeatDeltaStage1Off);
                colData.Add(FixtureTableColumns.HeatDeltaStage2On.ToString(), fixtureData.HeatDeltaStage2On);
                colData.Add(FixtureTableColumns.HeatDeltaStage2Off.ToString(), fixtureData.HeatDeltaStage2Off);
                colData.Add(FixtureTableColumns.HeatDeltaStage3On.ToString(), fixtureData.HeatDeltaStage3On);
                colData.Add(FixtureTableColumns.HeatDeltaStage3Off.ToString(), fixtureData.HeatDeltaStage3Off);
                colData.Add(FixtureTableColumns.CoolDeltaStage1On.ToString(), fixtureData.CoolDeltaStage1On);
                colData.Add(FixtureTableColumns.CoolDeltaStage1Off.ToString(), fixtureData.CoolDeltaStage1Off);
                colData.Add(FixtureTableColumns.CoolDeltaStage2On.ToString(), fixtureData.CoolDeltaStage2On);
                colData.Add(FixtureTableColumns.CoolDeltaStage2Off.ToString(), fixtureData.CoolDeltaStage2Off);
                // The cool and heat setpoint limits are stored without checking that each minimum
                // is below its maximum or that they respect the minimum heat/cool difference.
                colData.Add(FixtureTableColumns.MinCoolSetpoint.ToString(), fixtureData.MinCoolSetpoint);
                colData.Add(FixtureTableColumns.MaxCoolSetpoint.ToString(), fixtureData.MaxCoolSetpoint);
                colData.Add(FixtureTableColumns.MinHeatSetpoint.ToString(), fixtureData.MinHeatSetpoint);
                colData.Add(FixtureTableColumns.MaxHeatSetpoint.ToString(), fixtureData.MaxHeatSetpoint);
                // TemperatureUnit is stored alongside the setpoints, but the setpoint values
                // themselves are not converted by it.
                colData.Add(FixtureTableColumns.TemperatureUnit.ToString(), fixtureData.TemperatureUnit);
                // The available mode and feature values are copied as single column values.
                colData.Add(FixtureTableColumns.AvailableOperatingModes.ToString(), fixtureData.AvailableOperatingModes);
                colData.Add(FixtureTableColumns.AvailableFanModes.ToString(), fixtureData.AvailableFanModes);
                colData.Add(FixtureTableColumns.AvailableMiscFeatures.ToString(), fixtureData.AvailableMiscFeatures);
                // Xid closes the map, so a fixture yields one entry for each of the 83 columns
                // added above.
                colData.Add(FixtureTableColumns.Xid.ToString(), fixtureData.Xid);
            }
            // Holds those 83 entries for a FixtureData and is empty otherwise.
            return colData;
        }
    }
}
