/*
 * Holds the column mapping shared by port writers: a PortData record becomes a map from
 * PortTableColumns member names to values. The class is abstract and sets neither a table nor a
 * shared instance, so a derived writer has to provide both while reusing this map. The many
 * monitoring values are copied one per column, without checks or conversion.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public abstract class PortSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Returns an empty map when dataObject is null or is not a PortData, so a derived writer
        /// given the wrong record type writes no port columns. Keys come from enum member names, so
        /// the map holds one entry for each PortTableColumns member used here. Adding a second
        /// entry for any of them would make Add throw.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            PortData data = dataObject as PortData;
            var dict = new Dictionary<string, object>();
            if (data != null)
            {
                // ObjectID, ParentID, ParentType, Etag and SortOrder are the same five leading
                // columns that the other full-record writers here map from their records.
                dict.Add(SQLiteDBInfo.PortTableColumns.ObjectID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.PortTableColumns.ParentID.ToString(), data.ParentID);
                dict.Add(SQLiteDBInfo.PortTableColumns.ParentType.ToString(), data.ParentType);
                dict.Add(SQLiteDBInfo.PortTableColumns.Etag.ToString(), data.Etag);
                dict.Add(SQLiteDBInfo.PortTableColumns.SortOrder.ToString(), data.SortOrder);
                dict.Add(SQLiteDBInfo.PortTableColumns.ReplyState.ToString(), data.ReplyState);
                dict.Add(SQLiteDBInfo.PortTableColumns.PromptState.ToString(), data.PromptState);
                dict.Add(SQLiteDBInfo.PortTableColumns.DiagMonitoring.ToString(), data.DiagMonitoring);
                dict.Add(SQLiteDBInfo.PortTableColumns.EventMonitoring.ToString(), data.EventMonitoring);
                dict.Add(SQLiteDBInfo.PortTableColumns.ButtonMon.ToString(), data.ButtonMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.LedMon.ToString(), data.LedMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.ZoneMon.ToString(), data.ZoneMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.OccMon.ToString(), data.OccMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.PhotoMon.ToString(), data.PhotoMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.SceneMon.ToString(), data.SceneMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.TimeclockMon.ToString(), data.TimeclockMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.SysVarMon.ToString(), data.SysVarMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.DeviceMon.ToString(), data.DeviceMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.AddressMon.ToString(), data.AddressMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.SequenceMon.ToString(), data.SequenceMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.HvacMon.ToString(), data.HvacMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.ModeMon.ToString(), data.ModeMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.PresetXferMon.ToString(), data.PresetXferMon);
                // L1RuntimePropMon and L2RuntimePropMon are separate columns, each taken from its
                // matching property.
                dict.Add(SQLiteDBInfo.PortTableColumns.L1RuntimePropMon.ToString(), data.L1RuntimePropMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.L2RuntimePropMon.ToString(), data.L2RuntimePropMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.DiagErrorMon.ToString(), data.DiagErrorMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.ShadegrpMon.ToString(), data.ShadegrpMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.PartiWallMon.ToString(), data.PartiWallMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.SystemMon.ToString(), data.SystemMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.HyperionSensorGrpMon.ToString(), data.HyperionSensorGrpMon);
                dict.Add(SQLiteDBInfo.PortTableColumns.TemperatureSensorMon.ToString(), data.TemperatureSensorMon);
                // The trailing flags and counts are stored as the record holds them.
                // ActualNumberOfCommandProcessors is written independently of CommandProcessors,
                // so nothing here keeps the two in agreement.
                dict.Add(SQLiteDBInfo.PortTableColumns.ValidDataFlag.ToString(), data.ValidDataFlag);
                dict.Add(SQLiteDBInfo.PortTableColumns.IsMultiAreaIntegration.ToString(), data.IsMultiAreaIntegration);
                dict.Add(SQLiteDBInfo.PortTableColumns.CommandProcessors.ToString(), data.CommandProcessors);
                dict.Add(SQLiteDBInfo.PortTableColumns.ActualNumberOfCommandProcessors.ToString(), data.ActualNumberOfCommandProcessors);
                dict.Add(SQLiteDBInfo.PortTableColumns.NumberOfMonitoringObjects.ToString(), data.NumberOfMonitoringObjects);
            }
            return dict;
        }
    }
}
