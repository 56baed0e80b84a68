/*
 * Adds the current state of a lighting fixture to a change-log entry for syncing.
 * PopulatePropertyData looks the fixture up by the entry's ObjectID and copies its parent onto the
 * entry. It then adds properties by action: load type and phase control for Insert, the full
 * property set for Update and nothing for Delete. A fixture that cannot be found is logged as a
 * warning, and the entry is left untouched. The class also reads the fixture table through the
 * base reader.
 */
namespace Belridor.Gulliver.SQLiteDataReaders
{
    using System;
    using System.Collections.Generic;

    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DBDataProviders;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;

    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Implements ITweakedPropertyDataBuilder, so it can fill fixture change-log entries as well as
    /// read the fixture table.
    /// </summary>
    [BelridorLogging]
    public class FixtureSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Properties

        public override SQLiteTables SQLiteTable => SQLiteTables.Fixture;

        public override IList<string> TableColumns => Enum.GetNames(typeof(FixtureTableColumns));

        #endregion

        #region Constructors

        public FixtureSQLiteDataReader(UInt32 systemId) : base(systemId)
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Builds one FixtureDBData from the row the reader currently points at.
        /// </summary>
        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader) => new FixtureDBData(reader);

        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // Unlike the device and schedule readers, this reader logs a failed lookup. The entry
            // keeps no parent and no properties.
            if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is not FixtureDBData fixtureDBData)
            {
                Log.LogWarning("fixtureDBData is null for ObjectId {ObjectId}", databaseModificationsDBData.ObjectID);
                return;
            }
            // The parent is copied before the switch, so Delete entries carry it too.
            databaseModificationsDBData.ParentID = fixtureDBData.ParentID;
            databaseModificationsDBData.ParentType = fixtureDBData.ParentType;

            // Delete has no case, so a deleted fixture sends only its parent.
            switch (databaseModificationsDBData.DatabaseUpdateAction)
            {
                // A new fixture sends only load type and phase control, keyed by their
                // ConfigurationPropertyNumberEnum numbers, as the sync reads an insert's keys.
                // Update keys the same two by FixtureObjectProperties instead.
                case DatabaseUpdateActions.Insert:
                    // Load type and phase control go through Convert.ToInt32 in both cases, so the
                    // entry always receives them as Int32, whatever type FixtureDBData holds.
                    databaseModificationsDBData.AddProperty((uint)ConfigurationPropertyNumberEnum.LoadType, Convert.ToInt32(fixtureDBData.LoadType));
                    databaseModificationsDBData.AddProperty((uint)ConfigurationPropertyNumberEnum.PhaseControl, Convert.ToInt32(fixtureDBData.PhaseControl));
                    break;

                // Every tracked property is sent on each Update, whether or not it changed,
                // because the log row only says the fixture changed. An Insert that the change-log
                // reader found to be updated later also lands here. A property with no line here
                // is never synced.
                case DatabaseUpdateActions.Update:
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.LoadType, Convert.ToInt32(fixtureDBData.LoadType));
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.PhaseControl, Convert.ToInt32(fixtureDBData.PhaseControl));
                    // Apart from load type and phase control, every value goes in as read, with no
                    // conversion.
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.AbsoluteMaximumColorTemperature, fixtureDBData.AbsoluteMaximumColorTemperature);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.AbsoluteMinimumColorTemperature, fixtureDBData.AbsoluteMinimumColorTemperature);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.AbsoluteMinimumLevel, fixtureDBData.AbsoluteMinimumLevel);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.Etag, fixtureDBData.Etag);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.AssociatedFixtureGrpId, fixtureDBData.AssociatedFixtureGrpId);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.AvailableFanModes, fixtureDBData.AvailableFanModes);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.AvailableMiscFeatures, fixtureDBData.AvailableMiscFeatures);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.AvailableOperatingModes, fixtureDBData.AvailableOperatingModes);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.BallastFactor, fixtureDBData.BallastFactor);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.BallastInfoId, fixtureDBData.BallastInfoId);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.BallastInterfaceInfoId, fixtureDBData.BallastInterfaceInfoId);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.BlankingPulse, fixtureDBData.BlankingPulse);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.BlipTimeOffset, fixtureDBData.BlipTimeOffset);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.BlipWidth, fixtureDBData.BlipWidth);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.ChangeOverType, fixtureDBData.ChangeOverType);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.ContactClosureOutputType, fixtureDBData.ContactClosureOutputType);
                    // Cooling has two stages of on and off deltas, and heating, below, has three.
                    // Another stage needs another pair of lines here and matching
                    // FixtureObjectProperties members.
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.CoolDeltaStage1Off, fixtureDBData.CoolDeltaStage1Off);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.CoolDeltaStage1On, fixtureDBData.CoolDeltaStage1On);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.CoolDeltaStage2Off, fixtureDBData.CoolDeltaStage2Off);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.CoolDeltaStage2On, fixtureDBData.CoolDeltaStage2On);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.CurrentLoadTypePropertiesType, fixtureDBData.CurrentLoadTypePropertiesType);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.DefaultPulseTime, fixtureDBData.DefaultPulseTime);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.DimmingRange, fixtureDBData.DimmingRange);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.EcoOffset, fixtureDBData.EcoOffset);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.ElectronicBypassTime, fixtureDBData.ElectronicBypassTime);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.FanType, fixtureDBData.FanType);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.FilterChangeInterval, fixtureDBData.FilterChangeInterval);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.FixtureDescription, fixtureDBData.FixtureDescription);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.FixtureJogTime, fixtureDBData.FixtureJogTime);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.FixtureLampType, fixtureDBData.FixtureLampType);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.FixtureWattage, fixtureDBData.FixtureWattage);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.FrequencyFiltering, fixtureDBData.FrequencyFiltering);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.HardStart, fixtureDBData.HardStart);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.HeatDeltaStage1Off, fixtureDBData.HeatDeltaStage1Off);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.HeatDeltaStage1On, fixtureDBData.HeatDeltaStage1On);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.HeatDeltaStage2Off, fixtureDBData.HeatDeltaStage2Off);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.HeatDeltaStage2On, fixtureDBData.HeatDeltaStage2On);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.HeatDeltaStage3Off, fixtureDBData.HeatDeltaStage3Off);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.HeatDeltaStage3On, fixtureDBData.HeatDeltaStage3On);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.InterlockDelay, fixtureDBData.InterlockDelay);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.JogToLatchTime, fixtureDBData.JogToLatchTime);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.LampQuantity, fixtureDBData.LampQuantity);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.LampWattage, fixtureDBData.LampWattage);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.LoadInterfaceId, fixtureDBData.LoadInterfaceId);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.LoadInterfaceQuantity, fixtureDBData.LoadInterfaceQuantity);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.MaintenanceInterval, fixtureDBData.MaintenanceInterval);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.ManufacturerModel, fixtureDBData.ManufacturerModel);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.ManufacturerName, fixtureDBData.ManufacturerName);
                    // The four setpoint limits and the minimum heat-cool difference are sent
                    // independently, as stored.
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.MaxCoolSetpoint, fixtureDBData.MaxCoolSetpoint);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.MaxHeatSetpoint, fixtureDBData.MaxHeatSetpoint);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.MinCoolSetpoint, fixtureDBData.MinCoolSetpoint);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.MinHeatSetpoint, fixtureDBData.MinHeatSetpoint);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.MinimHeatCoolSetpointDifference, fixtureDBData.MinimHeatCoolSetpointDifference);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.MinimumOffTime, fixtureDBData.MinimumOffTime);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.MinimumRunTime, fixtureDBData.MinimumRunTime);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.NormalState, fixtureDBData.NormalState);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.Notes, fixtureDBData.Notes);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.NumberCoolStages, fixtureDBData.NumberCoolStages);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.NumberFanStages, fixtureDBData.NumberFanStages);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.NumberHeatStages, fixtureDBData.NumberHeatStages);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.OperatingTemperatureAnticipator, fixtureDBData.OperatingTemperatureAnticipator);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.OperatingTemperatureOffset, fixtureDBData.OperatingTemperatureOffset);
                    // Price currency and value are sent as separate properties.
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.PriceCurrency, fixtureDBData.PriceCurrency);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.PriceValue, fixtureDBData.PriceValue);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.Slushing, fixtureDBData.Slushing);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.SoftStart, fixtureDBData.SoftStart);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.SoftwarePll, fixtureDBData.SoftwarePll);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.SortOrder, fixtureDBData.SortOrder);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.SystemType, fixtureDBData.SystemType);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.TemperatureUnit, fixtureDBData.TemperatureUnit);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.TimeToOff, fixtureDBData.TimeToOff);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.Voltage, fixtureDBData.Voltage);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.VoltageCompensationAlgorithm, fixtureDBData.VoltageCompensationAlgorithm);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.VoltageCompensationDisabled, fixtureDBData.VoltageCompensationDisabled);
                    // ExtendedObjectID and Name are sent only on Update. A new fixture's name
                    // reaches the entry only through an Update or an upgraded Insert.
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.ExtendedObjectID, fixtureDBData.ExtendedObjectID);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.Name, fixtureDBData.Name);
                    // LowEnd and HighEnd are added last, also as stored.
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.LowEnd, fixtureDBData.LowEnd);
                    databaseModificationsDBData.AddProperty((uint)FixtureObjectProperties.HighEnd, fixtureDBData.HighEnd);
                    break;
            }
        }
        #endregion
    }
}
