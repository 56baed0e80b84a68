/*
 * Extends the switch-leg column mapping with shade-specific columns and serves it through one
 * shared writer bound to the ShadeSwitchLeg table. GetDataDictionary first lets the parent class
 * build its dictionary, then appends seven shade fields when the record is ShadeSwitchLegData.
 */
using System.Collections.Generic;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using DataProviderObjects = Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ShadeSwitchLegSQLiteDataWriter: SwitchLegSQLiteDataWriter
    {
        #region Properties

        private static object objectLock = new object();

        private static ShadeSwitchLegSQLiteDataWriter instance;

        public static ShadeSwitchLegSQLiteDataWriter Instance
        {
            get
            {
                // The outer test avoids locking after creation; the inner test keeps a racing
                // second thread from creating another writer.
                if (instance == null)
                {
                    // Ensure thread safety
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ShadeSwitchLegSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        { get { return InfoObjects.SQLiteDBInfo.SQLiteTables.ShadeSwitchLeg; } }

        #endregion

        #region Private Methods

        protected override Dictionary<string, object> GetDataDictionary(DataProviderObjects.IDataObject dataObject)
        {
            // Parent entries come first, so the seven keys added below must not already be
            // present; Dictionary.Add would throw on any duplicate.
            Dictionary<string, object> keyValuePairs = base.GetDataDictionary(dataObject);
            DataProviderObjects.ShadeSwitchLegData shadeSwitchLegDataObject = dataObject as DataProviderObjects.ShadeSwitchLegData;

            // For anything that is not ShadeSwitchLegData, the parent's entries are returned with
            // nothing added.
            if (shadeSwitchLegDataObject != null)
            {
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeSwitchLegTableColumns.ShadeType.ToString(), shadeSwitchLegDataObject.ShadeType);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeSwitchLegTableColumns.Fabric.ToString(), shadeSwitchLegDataObject.Fabric);
                // The three RefPoint distances are copied as stored, with no ordering or range
                // check between closed limit, calibration point and open limit.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeSwitchLegTableColumns.RefPointToClosedLimitDistance.ToString(), shadeSwitchLegDataObject.RefPointToClosedLimitDistance);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeSwitchLegTableColumns.RefPointToCalibrationPointDistance.ToString(), shadeSwitchLegDataObject.RefPointToCalibrationPointDistance);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeSwitchLegTableColumns.RefPointToOpenLimitDistance.ToString(), shadeSwitchLegDataObject.RefPointToOpenLimitDistance);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeSwitchLegTableColumns.MyProjectsGUID.ToString(), shadeSwitchLegDataObject.MyProjectsGUID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeSwitchLegTableColumns.FacadeID.ToString(), shadeSwitchLegDataObject.FacadeID);
            }
            // For a matching record the result size is the parent's count plus seven.
            return keyValuePairs;
        }

        #endregion
    }
}
