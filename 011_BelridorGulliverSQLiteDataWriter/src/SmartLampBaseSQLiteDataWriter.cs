/*
 * Turns a smart-lamp data object into one table row, a dictionary from column name to value, which
 * the shared writer base turns into an insert-or-replace statement. The column names are the
 * SmartLampBaseTableColumns member names as text. Subclasses call this method first and then add
 * their own columns, as SmartLampSQLiteDataWriter does with Xid.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public abstract class SmartLampBaseSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Any object that is not SmartLampBaseData yields an empty dictionary.
        /// SQLiteDataWriterBase.Write drops such rows, so objects of other types in the same system
        /// are skipped rather than written.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            SmartLampBaseData data = dataObject as SmartLampBaseData;
            Dictionary<string, object> tableRow = new Dictionary<string, object>();

            if (data != null)
            {
                // Keys must stay unique within the row because Dictionary.Add throws
                // ArgumentException on a repeated key, so a subclass that adds a column already
                // listed here would fail. The statement's column list is taken from the first
                // row's keys, so every row must carry this same set of columns.
                tableRow.Add(SmartLampBaseTableColumns.ObjectID.ToString(), data.ObjectID);
                tableRow.Add(SmartLampBaseTableColumns.ParentID.ToString(), data.ParentID);
                tableRow.Add(SmartLampBaseTableColumns.ParentType.ToString(), data.ParentType);
                tableRow.Add(SmartLampBaseTableColumns.Etag.ToString(), data.Etag);
                tableRow.Add(SmartLampBaseTableColumns.SortOrder.ToString(), data.SortOrder);
                tableRow.Add(SmartLampBaseTableColumns.IntegrationID.ToString(), data.IntegrationID);
                tableRow.Add(SmartLampBaseTableColumns.Name.ToString(), data.Name);
                tableRow.Add(SmartLampBaseTableColumns.ModelInfoID.ToString(), data.ModelInfoId);
                tableRow.Add(SmartLampBaseTableColumns.SerialNumber.ToString(), data.SerialNumber);
                tableRow.Add(SmartLampBaseTableColumns.ProgrammingID.ToString(), data.ProgrammingID);
                tableRow.Add(SmartLampBaseTableColumns.System.ToString(), data.System);
                tableRow.Add(SmartLampBaseTableColumns.ProcessorNumberOnSystem.ToString(), data.ProcessorNumberOnSystem);
                tableRow.Add(SmartLampBaseTableColumns.LinkNumberOnProc.ToString(), data.LinkNumberOnProc);
                tableRow.Add(SmartLampBaseTableColumns.RfDeviceSlot.ToString(), data.RFDeviceSlot);
                tableRow.Add(SmartLampBaseTableColumns.SerialNumberState.ToString(), data.SerialNumberState);
                tableRow.Add(SmartLampBaseTableColumns.HardwareRevision.ToString(), data.HardwareRevision);
                tableRow.Add(SmartLampBaseTableColumns.ModelIsLocked.ToString(), data.ModelIsLocked);
                tableRow.Add(SmartLampBaseTableColumns.CommunicationsMasterDeviceID.ToString(), data.CommunicationsMasterDeviceId);
                tableRow.Add(SmartLampBaseTableColumns.CommunicationsMasterDeviceType.ToString(), data.CommunicationsMasterDeviceType);
                tableRow.Add(SmartLampBaseTableColumns.NumComponents.ToString(), data.NumComponents);
                tableRow.Add(SmartLampBaseTableColumns.DeviceType.ToString(), data.DeviceType);
                tableRow.Add(SmartLampBaseTableColumns.FormFactor.ToString(), data.FormFactor);
                tableRow.Add(SmartLampBaseTableColumns.DeviceClass.ToString(), data.DeviceClass);
                // The column enum member and the data property have different names here and on
                // the ProgrammingId line. The key written is always the enum member's text.
                tableRow.Add(SmartLampBaseTableColumns.IsManualProgrammed.ToString(), data.ManualProgrammed);
                tableRow.Add(SmartLampBaseTableColumns.BACnetID.ToString(), data.BACnetID);
                tableRow.Add(SmartLampBaseTableColumns.Notes.ToString(), data.Notes);
            }
            return tableRow;
        }
    }
}
