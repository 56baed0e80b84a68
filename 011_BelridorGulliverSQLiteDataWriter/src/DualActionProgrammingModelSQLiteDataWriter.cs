/*
 * Maps a dual-action programming model record to its table. The columns cover the header fields,
 * LED logic settings, notes, lighting control type, double-tap and shade options, and the press,
 * release and double-tap preset references. The writer is a lazily created singleton, and
 * GetDataDictionary returns either all 17 columns or an empty map.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
	public class DualActionProgrammingModelSQLiteDataWriter : SQLiteDataWriterBase
	{
        /// <summary>
        /// One lock object per writer class, used only while the instance is still null.
        /// </summary>
        private static readonly object objectLock = new object();

        private static DualActionProgrammingModelSQLiteDataWriter instance;
        public static DualActionProgrammingModelSQLiteDataWriter Instance
        {
            get
            {
                // Checked twice: outside the lock to avoid locking on every read, and inside to
                // stop a waiting thread from replacing the first instance.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DualActionProgrammingModelSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.DualActionProgrammingModel;
            }
        }

		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			// The cast comes first. A null input or any other IDataObject type skips every Add,
			// and the empty map is returned.
			DualActionProgrammingModelData dataObjectConverted = dataObject as DualActionProgrammingModelData;
			Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

			if(dataObjectConverted != null)
				{
				dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.ObjectID.ToString(), dataObjectConverted.ObjectID);
				dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.ParentID.ToString(), dataObjectConverted.ParentID);
				dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.ParentType.ToString(), dataObjectConverted.ParentType);
				dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.Etag.ToString(), dataObjectConverted.Etag);
				dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.SortOrder.ToString(), dataObjectConverted.SortOrder);
				// LedLogic and UseReverseLedLogic are written as separate columns. This method
				// does not apply the reverse flag to the logic value.
				dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.LedLogic.ToString(), dataObjectConverted.LedLogic);
				dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.UseReverseLedLogic.ToString(), dataObjectConverted.UseReverseLedLogic);
                // If Notes is null, it is stored as a null dictionary value rather than skipped.
                dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.Notes.ToString(), dataObjectConverted.Notes);
                dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.LightingControlType.ToString(), dataObjectConverted.LightingControlType);
                dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.ReferencePresetForLed.ToString(), dataObjectConverted.ReferencePresetForLed);
                // AllowDoubleTap and RefDoubleTapPresetID are copied independently. A double-tap
                // preset reference is written whatever the flag holds.
                dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.AllowDoubleTap.ToString(), dataObjectConverted.AllowDoubleTap);
                dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.StopQedShadesIfMoving.ToString(), dataObjectConverted.StopQedShadesIfMoving);
                // Press, release and double-tap presets each get their own reference column, so
                // one model row can point to three presets.
                dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.RefPressPresetID.ToString(), dataObjectConverted.RefPressPresetID);
                dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.RefReleasePresetID.ToString(), dataObjectConverted.RefReleasePresetID);
                dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.RefDoubleTapPresetID.ToString(), dataObjectConverted.RefDoubleTapPresetID);
                dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.NoLastButtonPressRaiseLower.ToString(), dataObjectConverted.NoLastButtonPressRaiseLower);
                // Adding any key twice throws ArgumentException, so a new column needs a name
                // distinct from these 17.
                dataDictionary.Add(SQLiteDBInfo.DualActionProgrammingModelTableColumns.Xid.ToString(), dataObjectConverted.Xid);
			}
			return dataDictionary;
		}
	}
}
