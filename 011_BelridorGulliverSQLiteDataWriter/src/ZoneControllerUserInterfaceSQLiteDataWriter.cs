/*
 * Turns a zone controller user interface record into a dictionary of column names and values for
 * the ZONE_CONTROLLER_USER_INTERFACE table, using one shared writer. Callers get the writer from
 * Instance. The class supplies two overrides: SQLiteTable names the target table and
 * GetDataDictionary builds the row. Each dictionary key is the ToString text of a column enum
 * member, so it matches that member's name exactly. An object of any other type gives an empty
 * dictionary rather than an error.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Logging;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ZoneControllerUserInterfaceSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Guards creation of the single instance. Unlike the lock in the sibling writers, this one
        /// is protected, so a derived class can lock on the same object.
        /// </summary>
        protected static readonly object objectLock = new object();
        private static ZoneControllerUserInterfaceSQLiteDataWriter instance;

        /// <summary>
        /// Double-checked creation: the outer null test skips the lock once the writer exists. The
        /// test repeated inside the lock stops two threads that both saw null from each building a
        /// writer. Every caller after the first gets the same object.
        /// </summary>
        public static ZoneControllerUserInterfaceSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ZoneControllerUserInterfaceSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Names the table whose columns the keys built below refer to.
        /// </summary>
        override public SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.ZONE_CONTROLLER_USER_INTERFACE;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            var dataDictionary = new Dictionary<string, object>();
            // The as cast gives null instead of throwing when null or a different data object type
            // is passed in, and the null check below then leaves the dictionary empty.
            ZoneControllerUserInterfaceData oData = dataObject as ZoneControllerUserInterfaceData;

            if (oData != null)
            {
                // Dictionary.Add throws ArgumentException on a repeated key, so each column enum
                // member may appear only once in this list. Lookups by key do not depend on the
                // order of these Add calls.
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.OBJECT_ID.ToString(), oData.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.PARENT_ID.ToString(), oData.ParentID);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.PARENT_TYPE.ToString(), oData.ParentType);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ETAG.ToString(), oData.Etag);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.SORT_ORDER.ToString(), oData.SortOrder);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.DEVICE_COMPONENT_NUMBER.ToString(), oData.DeviceComponentNumber);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.COMM_MASTER_COMPONENT_NUMBER.ToString(), oData.CommMasterComponentNumber);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.COMM_MASTER_DEVICE_ID.ToString(), oData.CommMasterDeviceID);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.CONTROL_NUMBER.ToString(), oData.ControlNumber);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.IS_SPARE.ToString(), oData.IsSpare);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_DOUBLE_TAP_PRESET_LEVEL.ToString(), oData.LocalButtonDoubleTapPresetLevel);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_DOUBLE_TAP_FADE_TIME_OR_RATE_VAULE.ToString(), oData.LocalButtonDoubleTapFadeTimeOrRateValue);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_DOUBLE_TAP_FADE_TYPE.ToString(), oData.LocalButtonDoubleTapFadeType);
                // Here the property and column names differ: LocalButtonPresetLevel fills
                // LOCAL_BUTTON_PRESSED_PRESET_LEVEL. The same happens below, where
                // RefSwitchLegController fills REF_SWITCHLEG_CONTROLLER_ID, so a search by one
                // name will not find the other.
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_PRESSED_PRESET_LEVEL.ToString(), oData.LocalButtonPresetLevel);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_PRESSED_FADE_OFF_TIME_OR_RATE_VALUE.ToString(), oData.LocalButtonPressFadeOffTimeOrRateValue);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_PRESSED_FADE_OFF_TYPE.ToString(), oData.LocalButtonPressFadeOffType);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_PRESSED_FADE_ON_TIME_OR_RATE_VALUE.ToString(), oData.LocalButtonPressFadeOnTimeOrRateValue);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_PRESSED_FADE_ON_TYPE.ToString(), oData.LocalButtonPressFadeOnType);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LONG_FADE_TO_OFF_PREFADE_TIME.ToString(), oData.LongFadeToOffPrefadeTime);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LONG_FADE_TO_OFF_TIME_OR_RATE_VALUE.ToString(), oData.LongFadeToOffTimeOrRateValue);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LONG_FADE_TO_OFF_FADE_TYPE.ToString(), oData.LongFadeToOffFadeType);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.RAISE_LOWER_RATE.ToString(), oData.RaiseLowerRate);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.SAVE_ALWAYS.ToString(), oData.SaveAlways);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.REF_ZONE_ID.ToString(), oData.RefZoneID);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.IS_REMOTE_ZONE.ToString(), oData.IsRemoteZone);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.REF_SWITCHLEG_CONTROLLER_ID.ToString(), oData.RefSwitchLegController);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ZONE_ON_INDICATOR_INTENSITY.ToString(), oData.ZoneOnIndicatorIntensity);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ZONE_OFF_INDICATOR_INTENSITY.ToString(), oData.ZoneOffIndicatorIntensity);
                // Xid is stored alongside ObjectID, and both are passed through as the record
                // holds them.
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.XID.ToString(), oData.Xid);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_CONTROL_ENABLED.ToString(), oData.LocalButtonControlEnabled);
            }

            // Returned even when empty, so callers always receive a dictionary and never null.
            return dataDictionary;
        }

    }
}
