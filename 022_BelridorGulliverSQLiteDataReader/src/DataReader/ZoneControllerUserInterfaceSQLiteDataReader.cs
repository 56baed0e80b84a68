/*
 * Reads ZoneControllerUserInterface table rows into ZoneControllerUserInterfaceDBData and fills
 * modification records for them. PopulatePropertyData looks the interface up by id and copies its
 * parent for any action. Only an update adds values: twenty-six columns keyed by
 * ZoneControllerUserInterfaceTableColumns, cast to uint. Additions and other actions carry the
 * parent alone, and nothing throws.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    /// <summary>
    /// Class to read from the Zone Controller User Interface Table.
    /// </summary>
    public class ZoneControllerUserInterfaceSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        #region Constructors

        public ZoneControllerUserInterfaceSQLiteDataReader(uint systemId)
            : base(systemId)
        {

        }
        #endregion

        #region Public Properties

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.ZoneControllerUserInterface; }
        }

        public override IList<string> TableColumns
        {
            // Names of the ZoneControllerUserInterfaceTableColumns enum members, built anew on
            // each call, so a new enum member shows up here without further changes.
            get { return typeof(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns).GetEnumNames(); }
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
            return new ZoneControllerUserInterfaceDBData(reader);
        }
        #endregion

        #region PopulatePropertyData
        /// <summary>
        /// Populates the processor DB data properties.
        /// </summary>
        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // A null result, whether from a missing row or a different data type, returns at once
            // and leaves the record's parent fields unset.
            ZoneControllerUserInterfaceDBData userInterfaceDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as ZoneControllerUserInterfaceDBData;
            if (userInterfaceDBData != null)
            {
                databaseModificationsDBData.ParentID = userInterfaceDBData.ParentID;
                databaseModificationsDBData.ParentType = userInterfaceDBData.ParentType;

                // An ADD record gets only ParentID and ParentType, with no property values.
                if (databaseModificationsDBData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Update)
                {
                    // Every value is copied as the data object holds it, with no conversion, and
                    // the whole row is re-sent on each update whether or not a value changed.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.CommMasterComponentNumber, userInterfaceDBData.CommMasterComponentNumber);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.CommMasterDeviceID, userInterfaceDBData.CommMasterDeviceID);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ControlNumber, userInterfaceDBData.ControlNumber);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.DeviceComponentNumber, userInterfaceDBData.DeviceComponentNumber);
                    // The Etag travels with the other columns, so the record carries the same Etag
                    // the object held when it was read.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.Etag, userInterfaceDBData.Etag);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.IsRemoteZone, userInterfaceDBData.IsRemoteZone);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.IsSpare, userInterfaceDBData.IsSpare);
                    // Each local-button fade action is sent as a pair made of a fade type and its
                    // time-or-rate value. Both halves are copied for double tap, press off and
                    // press on.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LocalButtonDoubleTapFadeTimeOrRateValue, userInterfaceDBData.LocalButtonDoubleTapFadeTimeOrRateValue);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LocalButtonDoubleTapFadeType, userInterfaceDBData.LocalButtonDoubleTapFadeType);
                    // The double-tap preset level and the single-press preset level are separate
                    // columns and are copied independently.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LocalButtonDoubleTapPresetLevel, userInterfaceDBData.LocalButtonDoubleTapPresetLevel);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LocalButtonPresetLevel, userInterfaceDBData.LocalButtonPresetLevel);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LocalButtonPressFadeOffTimeOrRateValue, userInterfaceDBData.LocalButtonPressFadeOffTimeOrRateValue);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LocalButtonPressFadeOffType, userInterfaceDBData.LocalButtonPressFadeOffType);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LocalButtonPressFadeOnTimeOrRateValue, userInterfaceDBData.LocalButtonPressFadeOnTimeOrRateValue);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LocalButtonPressFadeOnType, userInterfaceDBData.LocalButtonPressFadeOnType);
                    // The long fade-to-off settings are copied as three columns: fade type,
                    // prefade time, and time-or-rate value.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LongFadeToOffFadeType, userInterfaceDBData.LongFadeToOffFadeType);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LongFadeToOffPrefadeTime, userInterfaceDBData.LongFadeToOffPrefadeTime);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LongFadeToOffTimeOrRateValue, userInterfaceDBData.LongFadeToOffTimeOrRateValue);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.RaiseLowerRate, userInterfaceDBData.RaiseLowerRate);
                    // The switch-leg controller and zone references are copied as stored ids.
                    // Nothing here checks that the referenced objects exist.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.RefSwitchLegController, userInterfaceDBData.RefSwitchLegController);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.RefZoneID, userInterfaceDBData.RefZoneID);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.SaveAlways, userInterfaceDBData.SaveAlways);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.SortOrder, userInterfaceDBData.SortOrder);
                    // The off and on indicator intensities are separate columns and are sent
                    // together with the rest of the row.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ZoneOffIndicatorIntensity, userInterfaceDBData.ZoneOffIndicatorIntensity);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ZoneOnIndicatorIntensity, userInterfaceDBData.ZoneOnIndicatorIntensity);
                    // The extended object id is written last, after the twenty-five other columns.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ExtendedObjectID, userInterfaceDBData.ExtendedObjectID);
                }
            }
        }
        #endregion
    }
}
