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
                return SQLiteDBInfo.SQLiteTables.ZoneControllerUserInterface;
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
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ObjectID.ToString(), oData.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ParentID.ToString(), oData.ParentID);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ParentType.ToString(), oData.ParentType);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.Etag.ToString(), oData.Etag);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.SortOrder.ToString(), oData.SortOrder);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.DeviceComponentNumber.ToString(), oData.DeviceComponentNumber);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.CommMasterComponentNumber.ToString(), oData.CommMasterComponentNumber);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.CommMasterDeviceID.ToString(), oData.CommMasterDeviceID);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ControlNumber.ToString(), oData.ControlNumber);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.IsSpare.ToString(), oData.IsSpare);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LocalButtonDoubleTapPresetLevel.ToString(), oData.LocalButtonDoubleTapPresetLevel);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_DOUBLE_TAP_FADE_TIME_OR_RATE_VAULE.ToString(), oData.LocalButtonDoubleTapFadeTimeOrRateValue);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LocalButtonDoubleTapFadeType.ToString(), oData.LocalButtonDoubleTapFadeType);
                // Here the property and column names differ: LocalButtonPresetLevel fills
                // LOCAL_BUTTON_PRESSED_PRESET_LEVEL. The same happens below, where
                // RefSwitchLegController fills REF_SWITCHLEG_CONTROLLER_ID, so a search by one
                // name will not find the other.
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_PRESSED_PRESET_LEVEL.ToString(), oData.LocalButtonPresetLevel);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_PRESSED_FADE_OFF_TIME_OR_RATE_VALUE.ToString(), oData.LocalButtonPressFadeOffTimeOrRateValue);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_PRESSED_FADE_OFF_TYPE.ToString(), oData.LocalButtonPressFadeOffType);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_PRESSED_FADE_ON_TIME_OR_RATE_VALUE.ToString(), oData.LocalButtonPressFadeOnTimeOrRateValue);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LOCAL_BUTTON_PRESSED_FADE_ON_TYPE.ToString(), oData.LocalButtonPressFadeOnType);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LongFadeToOffPrefadeTime.ToString(), oData.LongFadeToOffPrefadeTime);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LongFadeToOffTimeOrRateValue.ToString(), oData.LongFadeToOffTimeOrRateValue);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LongFadeToOffFadeType.ToString(), oData.LongFadeToOffFadeType);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.RaiseLowerRate.ToString(), oData.RaiseLowerRate);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.SaveAlways.ToString(), oData.SaveAlways);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.RefZoneID.ToString(), oData.RefZoneID);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.IsRemoteZone.ToString(), oData.IsRemoteZone);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.REF_SWITCHLEG_CONTROLLER_ID.ToString(), oData.RefSwitchLegController);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ZoneOnIndicatorIntensity.ToString(), oData.ZoneOnIndicatorIntensity);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.ZoneOffIndicatorIntensity.ToString(), oData.ZoneOffIndicatorIntensity);
                // Xid is stored alongside ObjectID, and both are passed through as the record
                // holds them.
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.XID.ToString(), oData.Xid);
                dataDictionary.Add(SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns.LocalButtonControlEnabled.ToString(), oData.LocalButtonControlEnabled);
            }

            // Returned even when empty, so callers always receive a dictionary and never null.
            return dataDictionary;
        }

    }
}
