/*
 * Reads SwitchLeg table rows into SwitchLegDBData and fills modification records for switch legs.
 * PopulatePropertyData looks the leg up by id and copies its parent. An addition records only the
 * low and high ends under two fixed ids. An update records thirty values keyed by
 * SwitchLegTableColumns. The switch has no default branch, so any other action gets the parent
 * alone and does not throw.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    internal class SwitchLegSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        #region Constants
        /// <summary>
        /// Fixed property ids used only by the ADD case, in place of the LOWEND and HIGHEND column
        /// ids that the UPDATE case uses.
        /// </summary>
        private const uint LowEndPropertyId = 45221;
        private const uint HighEndPropertyId = 45220;
        #endregion

        #region Public Properties
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.SwitchLeg; }
        }

        public override IList<string> TableColumns
        {
            // Names of the SwitchLegTableColumns enum members, built anew on each call.
            get { return typeof(SQLiteDBInfo.SwitchLegTableColumns).GetEnumNames(); }
        } 
        #endregion

        #region Constructors
        public SwitchLegSQLiteDataReader(uint systemId)
                : base(systemId)
        {
        }
        #endregion

        #region Overridable Functions
        /// <summary>
        /// Method to get processor DB data from the reader
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            // The base class calls this factory to build a data object from the reader's current
            // row.
            return new SwitchLegDBData(reader);
        } 
        #endregion

        #region PopulatePropertyData
        /// <summary>
        /// Populates the processor DB data properties.
        /// </summary>
        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // The as cast yields null for a missing row or another data type, and the record is
            // then left untouched.
            SwitchLegDBData switchLegDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as SwitchLegDBData;
            if (switchLegDBData != null)
            {
                databaseModificationsDBData.ParentID = switchLegDBData.ParentID;
                databaseModificationsDBData.ParentType = switchLegDBData.ParentType;

                switch (databaseModificationsDBData.DatabaseUpdateAction)
                {
                    // An addition sends just the two trim ends. The remaining row values are not
                    // copied on this path.
                    case SQLiteDBInfo.DatabaseUpdateActions.Insert:
                        {
                            // We need to add because we are not able to remove a row from an attached database. This thing will not be seen in the schema
                            // But StoreLoader and TableLookUp relies on this value. Once we have a way to delete a row, we can remove this as well
                            databaseModificationsDBData.AddProperty(LowEndPropertyId, switchLegDBData.LowEnd.GetProcessorLevelAs32BitUnsignedInteger());
                            // The high end goes through the same conversion as the low end, so
                            // both are stored as 32-bit unsigned processor levels.
                            databaseModificationsDBData.AddProperty(HighEndPropertyId, switchLegDBData.HighEnd.GetProcessorLevelAs32BitUnsignedInteger());
                        }
                        break;
                    // An update re-sends the whole row as the object currently holds it, whether
                    // or not each value changed.
                    case SQLiteDBInfo.DatabaseUpdateActions.Update:
                        {
                            // The ends use the same conversion as in the ADD case, so both paths
                            // store the same value format, only under different ids.
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.LowEnd, switchLegDBData.LowEnd.GetProcessorLevelAs32BitUnsignedInteger());
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.HighEnd, switchLegDBData.HighEnd.GetProcessorLevelAs32BitUnsignedInteger());
                            // Convert.ToInt32 turns LoadType into an int before storing. The other
                            // values are passed as they are.
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.LoadType, Convert.ToInt32(switchLegDBData.LoadType));
                            // The absolute maximum and minimum levels are stored without the
                            // processor-level conversion applied to the low and high ends.
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.AbsoluteMaximumLevel, switchLegDBData.AbsoluteMaximumLevel);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.AbsoluteMinimumLevel, switchLegDBData.AbsoluteMinimumLevel);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.AFCI, switchLegDBData.AFCI);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.BallastInterfaceID, switchLegDBData.BallastInterfaceID);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.BurnInTime, switchLegDBData.BurnInTime);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.ControllableOutputNumber, switchLegDBData.ControllableOutputNumber);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.ControllerId, switchLegDBData.ControllerID);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.ElectronicBypassLevel, switchLegDBData.ElectronicBypassLevel);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.EmergencyLevel, switchLegDBData.EmergencyLevel);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.EmergencyModeType, switchLegDBData.EmergencyModeType);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.EndOfLifeWarningTime, switchLegDBData.EndOfLifeWarningTime);
                            // The Etag is included in every update together with the other
                            // columns.
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.Etag, switchLegDBData.Etag);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.Feed, switchLegDBData.Feed);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.InrushDelay, switchLegDBData.InrushDelay);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.IntegrationID, switchLegDBData.IntegrationID);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.IsNightLight, switchLegDBData.IsNightLight);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.IsTuningSettingsSupported, switchLegDBData.IsTuningSettingsSupported);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.LampRunHoursThreshold, switchLegDBData.LampRunHoursThreshold);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.LifeExpectancy, switchLegDBData.LifeExpectancy);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.ManualOverrideLevel, switchLegDBData.ManualOverrideLevel);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.NightlightLevel, switchLegDBData.NightlightLevel);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.OutputNumberOnLink, switchLegDBData.OutputNumberOnLink);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.ProcLoadType, switchLegDBData.ProcessorLoadType);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.SortOrder, switchLegDBData.SortOrder);
                            // The name is copied on update only. An addition does not send it.
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.Name, switchLegDBData.Name);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.ExtendedObjectID, switchLegDBData.ExtendedObjectID);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.RefZoneID, switchLegDBData.AssociatedZoneId);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegTableColumns.RefGainGroupID, switchLegDBData.GainGroupAssignedToID);
                            break;
                        }
                }
            }
        } 
        #endregion
    }
}
