/*
 * Maps a preset assignment object to column values and hands out one lazily created writer. Unlike
 * the group writers, the dictionary is created before the cast, but the result is the same: null
 * or a mismatched object returns an empty, non-null dictionary. Apart from identity and ordering,
 * it records which object is assigned and of what type, plus a command group and a command, all
 * copied without checks.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DataProviderObjects.DataObject;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PresetAssignmentSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static object objectLock = new object();
        private static PresetAssignmentSQLiteDataWriter instance = null;

        public static PresetAssignmentSQLiteDataWriter Instance
        {
            get
            {
                // The outer check avoids locking after first use, and the inner check keeps two
                // racing threads to one writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PresetAssignmentSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }
        public override SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteTables.PresetAssignment;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            PresetAssignmentData presetAssignmentData = dataObject as PresetAssignmentData;
            if (presetAssignmentData != null)
            {
                // ObjectID through SortOrder are the same five columns the preset and processor
                // writers emit, and each key is the enum member's name.
                dictionary.Add(PresetAssignmentTableColumns.ObjectID.ToString(), presetAssignmentData.ObjectID);
                dictionary.Add(PresetAssignmentTableColumns.ParentID.ToString(), presetAssignmentData.ParentID);
                dictionary.Add(PresetAssignmentTableColumns.ParentType.ToString(), presetAssignmentData.ParentType);
                dictionary.Add(PresetAssignmentTableColumns.Etag.ToString(), presetAssignmentData.Etag);
                dictionary.Add(PresetAssignmentTableColumns.SortOrder.ToString(), presetAssignmentData.SortOrder);
                dictionary.Add(PresetAssignmentTableColumns.AssignableObjectID.ToString(), presetAssignmentData.AssignableObjectID);
                dictionary.Add(PresetAssignmentTableColumns.AssignableObjectType.ToString(), presetAssignmentData.AssignableObjectType);
                // AssignmentCommandGroup and AssignmentCommand are two independent columns, and
                // nothing here checks that they agree.
                dictionary.Add(PresetAssignmentTableColumns.AssignmentCommandGroup.ToString(), presetAssignmentData.AssignmentCommandGroup);
                dictionary.Add(PresetAssignmentTableColumns.AssignmentCommand.ToString(), presetAssignmentData.AssignmentCommand);
                // Dictionary.Add accepts a null value, so a missing GUIDataForExtraction still
                // produces its key. Only a repeated key throws.
                dictionary.Add(PresetAssignmentTableColumns.GUIDataForExtraction.ToString(), presetAssignmentData.GUIDataForExtraction);
                dictionary.Add(PresetAssignmentTableColumns.Xid.ToString(), presetAssignmentData.Xid);
            }

            return dictionary;
        }
    }
}
