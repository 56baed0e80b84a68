/*
 * Maps one advanced toggle programming object into a column-name/value record for the
 * AdvancedToggleProgrammingModel table. Callers reach the shared writer through Instance, and
 * SQLiteTable names the table the record belongs to. GetDataDictionary builds the record, with
 * keys that are the names of AdvancedToggleProgrammingModelTableColumns members. Any object that
 * is not an AdvancedToggleProgrammingModelData yields an empty record rather than an error.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class AdvancedToggleProgrammingModelSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Lock object that guards the first creation of the shared instance; it is static, so
        /// every caller of Instance contends on the same monitor.
        /// </summary>
        private static readonly object objectLock = new object();
        private static AdvancedToggleProgrammingModelSQLiteDataWriter? instance;
        public static AdvancedToggleProgrammingModelSQLiteDataWriter Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists, so later reads need no
                // synchronisation.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Checked again under the lock because another thread may have created the
                        // instance while this one waited; without this check two writers could be
                        // built.
                        if (instance == null)
                        {
                            instance = new AdvancedToggleProgrammingModelSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteTables SQLiteTable => SQLiteTables.AdvancedToggleProgrammingModel;
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
           // The as cast gives null both for a null argument and for another data type, and the
           // guard below turns either case into an empty dictionary.
           AdvancedToggleProgrammingModelData? advancedToggleProgrammingModelData = dataObject as AdvancedToggleProgrammingModelData;
            Dictionary<string, object> record = new();
            if (advancedToggleProgrammingModelData != null)
            {
				// Each key is the enum member name from ToString, so ObjectID is stored under
				// "ObjectID", and renaming a member renames the column key. Add throws on a
				// repeated key, so each column must appear once.
				record.Add(AdvancedToggleProgrammingModelTableColumns.ObjectID.ToString(),advancedToggleProgrammingModelData.ObjectID);
				record.Add(AdvancedToggleProgrammingModelTableColumns.ParentID.ToString(),advancedToggleProgrammingModelData.ParentID);
				record.Add(AdvancedToggleProgrammingModelTableColumns.ParentType.ToString(),advancedToggleProgrammingModelData.ParentType);
				record.Add(AdvancedToggleProgrammingModelTableColumns.Etag.ToString(),advancedToggleProgrammingModelData.Etag);
				record.Add(AdvancedToggleProgrammingModelTableColumns.SortOrder.ToString(),advancedToggleProgrammingModelData.SortOrder);
				record.Add(AdvancedToggleProgrammingModelTableColumns.LedLogic.ToString(),advancedToggleProgrammingModelData.LedLogic);
				record.Add(AdvancedToggleProgrammingModelTableColumns.UseReverseLedLogic.ToString(),advancedToggleProgrammingModelData.UseReverseLedLogic);
				record.Add(AdvancedToggleProgrammingModelTableColumns.Notes.ToString(),advancedToggleProgrammingModelData.Notes);
				record.Add(AdvancedToggleProgrammingModelTableColumns.LightingControlType.ToString(),advancedToggleProgrammingModelData.LightingControlType);
				record.Add(AdvancedToggleProgrammingModelTableColumns.ReferencePresetForLed.ToString(),advancedToggleProgrammingModelData.ReferencePresetForLed);
				record.Add(AdvancedToggleProgrammingModelTableColumns.AllowDoubleTap.ToString(),advancedToggleProgrammingModelData.AllowDoubleTap);
				record.Add(AdvancedToggleProgrammingModelTableColumns.HeldButtonAction.ToString(),advancedToggleProgrammingModelData.HeldButtonAction);
				record.Add(AdvancedToggleProgrammingModelTableColumns.HoldTime.ToString(),advancedToggleProgrammingModelData.HoldTime);
				record.Add(AdvancedToggleProgrammingModelTableColumns.StopQedShadesIfMoving.ToString(),advancedToggleProgrammingModelData.StopQedShadesIfMoving);
				// The four Ref...PresetID values are stored as given, with no check here that the
				// referenced presets exist.
				record.Add(AdvancedToggleProgrammingModelTableColumns.RefPressOnPresetID.ToString(),advancedToggleProgrammingModelData.RefPressOnPresetID);
				record.Add(AdvancedToggleProgrammingModelTableColumns.RefPressOffPresetID.ToString(),advancedToggleProgrammingModelData.RefPressOffPresetID);
				record.Add(AdvancedToggleProgrammingModelTableColumns.RefDoubleTapPresetID.ToString(),advancedToggleProgrammingModelData.RefDoubleTapPresetID);
				record.Add(AdvancedToggleProgrammingModelTableColumns.RefHoldPresetID.ToString(),advancedToggleProgrammingModelData.RefHoldPresetID);
				record.Add(AdvancedToggleProgrammingModelTableColumns.NoLastButtonPressRaiseLower.ToString(),advancedToggleProgrammingModelData.NoLastButtonPressRaiseLower);
				record.Add(AdvancedToggleProgrammingModelTableColumns.Xid.ToString(),advancedToggleProgrammingModelData.Xid);
            }
            return record;
        }
    }
}
