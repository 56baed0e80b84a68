/*
 * Builds the ButtonGroup table's column map from a ButtonGroupData object, the widest row among
 * these writers at twenty-one columns. It covers identity and parent link, Etag and sort order,
 * and device and communications-master numbers. It also covers the info, programming and
 * engraving-kit IDs, notes, group type and number, raise/lower settings, validity and object type.
 * The shared writer is reached through Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ButtonGroupSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static ButtonGroupSQLiteDataWriter instance = null;

        /// <summary>
        /// Creates the writer once. The second null check inside objectLock keeps two racing first
        /// callers from building two.
        /// </summary>
        public static ButtonGroupSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ButtonGroupSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.ButtonGroup; } }

        protected override System.Collections.Generic.Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            var data = new Dictionary<string, object>();

            // Null or any other data type casts to null, and an empty dictionary is returned.
            var buttonGroupData = dataObject as ButtonGroupData;

            if (buttonGroupData != null)
            {
                // Every key is a ButtonGroupTableColumns member name, so adding a column here
                // needs a matching enum member.
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.ClientDeviceId.ToString(), buttonGroupData.ObjectID);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.ParentID.ToString(), buttonGroupData.ParentID);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.ParentType.ToString(), buttonGroupData.ParentType);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.Etag.ToString(), buttonGroupData.Etag);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.SortOrder.ToString(), buttonGroupData.SortOrder);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.DeviceComponentNumber.ToString(), buttonGroupData.DeviceComponentNumber);
                // This column is named ComponentNumberInCommunicationsMaster, while
                // ButtonController uses CommunicationsMasterComponentNumber; each writer uses its
                // own table's enum.
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.ComponentNumberInCommunicationsMaster.ToString(), buttonGroupData.ComponentNumberInCommunicationsMaster);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.CommunicationsMasterDeviceId.ToString(), buttonGroupData.CommunicationsMasterDeviceID);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.ButtonGroupInfoId.ToString(), buttonGroupData.ButtonGroupInfoID);
                // If Notes is null, the entry is still added with a null value.
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.Notes.ToString(), buttonGroupData.Notes);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.ButtonGroupProgrammingType.ToString(), buttonGroupData.ButtonGroupProgrammingType);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.GroupType.ToString(), buttonGroupData.GroupType);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.ProgrammingModelId.ToString(), buttonGroupData.ProgrammingModelID);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.ButtonGroupNumber.ToString(), buttonGroupData.ButtonGroupNumber);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.LastButtonPressRaiseLowerType.ToString(), buttonGroupData.LastButtonPressRaiseLowerType);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.AllowRaiseLowerEvent.ToString(), buttonGroupData.AllowRaiseLowerEvent);
                // IsValid is copied as is; this writer does no validation of its own.
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.IsValid.ToString(), buttonGroupData.IsValid);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.ButtonGroupObjectType.ToString(), buttonGroupData.ButtonGroupObjectType);
                // These two IDs are written unchanged alongside ButtonGroupInfoID, and no link
                // between them is checked here.
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.StandaloneQSTemplateButtonGroupInfoId.ToString(), buttonGroupData.StandaloneQSTemplateButtonGroupInfoId);
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.ButtonGroupEngravingKitID.ToString(), buttonGroupData.ButtonGroupEngravingKitID);
                // Xid fills the XId column, the last of the twenty-one entries.
                data.Add(SQLiteDBInfo.ButtonGroupTableColumns.XId.ToString(), buttonGroupData.Xid);
            }

            return data;
        }
    }
}
