/*
 * Reads SwitchLegController table rows into SwitchLegControllerDBData and fills modification
 * records for them. PopulatePropertyData looks the controller up by id and copies its parent for
 * any action. Only an update adds property values: fifteen columns keyed by
 * SwitchLegControllerTableColumns, cast to uint. No action throws.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    /// <summary>
    /// Class to read from the Switchleg Controller Table.
    /// </summary>
    public class SwitchLegControllerSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {

        #region Constructors

        public SwitchLegControllerSQLiteDataReader(uint systemId)
                   : base(systemId)
        {
        }

        #endregion

        #region Public Properties

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.SwitchLegController; }
        }

        public override IList<string> TableColumns
        {
            // Names of the SwitchLegControllerTableColumns enum members, built anew on each call.
            get { return typeof(SQLiteDBInfo.SwitchLegControllerTableColumns).GetEnumNames(); }
        }

        #endregion

        #region Overridable Functions
        /// <summary>
        /// Gets the processor DB data.
        /// </summary>
        /// <param name="reader">The reader in use.</param>
        /// <returns></returns>
        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            // The base class calls this factory to build a data object from the reader's current
            // row.
            return new SwitchLegControllerDBData(reader);
        }
        #endregion

        #region PopulatePropertyData
        /// <summary>
        /// Populates the processor DB data properties.
        /// </summary>
        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // A null result, from a missing row or a different data type, leaves the record
            // untouched.
            SwitchLegControllerDBData switchLegControllerDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as SwitchLegControllerDBData;
            if (switchLegControllerDBData != null)
            {
                databaseModificationsDBData.ParentID = switchLegControllerDBData.ParentID;
                databaseModificationsDBData.ParentType = switchLegControllerDBData.ParentType;
                // Additions and other actions get the parent fields only, with no values and no
                // exception.
                if (databaseModificationsDBData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Update)
                {
                    // Each value is passed as the data object holds it, with no conversion, under
                    // the enum member's numeric value as its id.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.AccessoryControlType, switchLegControllerDBData.AccessoryControlType);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.CommMasterComponentNumber, switchLegControllerDBData.CommMasterComponentNumber);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.CommMasterDeviceID, switchLegControllerDBData.CommMasterDeviceId);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.DaylightingDesignType, switchLegControllerDBData.DaylightingDesignType);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.DeviceComponentNumber, switchLegControllerDBData.DeviceComponentNumber);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.DimmingCurveType, switchLegControllerDBData.DimmingCurveType);
                    // The Etag is re-sent with the rest of the row on every update.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.Etag, switchLegControllerDBData.Etag);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.IsInvalidLoadInterfaceSolution, switchLegControllerDBData.IsInvalidLoadInterfaceSolution);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.IsSpare, switchLegControllerDBData.IsSpare);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.OutputNumber, switchLegControllerDBData.OutputNumber);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.PowerBoosterChainCount, switchLegControllerDBData.PowerBoosterChainCount);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.PowerBoosterModelInfoID, switchLegControllerDBData.PowerBoosterModelInfoId);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.RaiseLowerConfiguration, switchLegControllerDBData.RaiseLowerConfiguration);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.SortOrder, switchLegControllerDBData.SortOrder);
                    // The extended object id is written last, after the fourteen other columns.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SwitchLegControllerTableColumns.ExtendedObjectID, switchLegControllerDBData.ExtendedObjectID);
                }
            }
        }
        #endregion
    }
}
