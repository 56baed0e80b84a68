/*
 * Builds the column-to-value map for the AdvancedConditionalProgrammingModel table from an
 * AdvancedConditionalProgrammingModelData object through one shared writer created on first use.
 * SQLiteTable names the table. GetDataDictionary copies thirteen properties: the identity, parent,
 * Etag and sort-order columns, LED settings, notes, LightingControlType, the LED reference preset,
 * HoldTime, MasterProcID and Xid. The result is one flat row keyed by the text of each column
 * member.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.SQLiteDataWriters
{
	/// <summary>
	/// Summary description for <see cref="AdvancedConditionalProgrammingModelSQLiteDataWriter" />.
	/// </summary>
	public class AdvancedConditionalProgrammingModelSQLiteDataWriter : SQLiteDataWriterBase
	{   
		#region Private Properties
		private static Object objectLock = new Object();
		/// <summary>
		/// Holds the single shared writer. It is null only until the first read of Instance.
		/// </summary>
		private static AdvancedConditionalProgrammingModelSQLiteDataWriter instance = null;
		#endregion Private Properties	
		#region Public Properties
		public static AdvancedConditionalProgrammingModelSQLiteDataWriter Instance {
			get {
				// The outer check keeps later reads lock-free. The inner check stops a thread that
				// queued on the lock from building a second writer after the first has been
				// stored.
				if (instance == null) {
					lock (objectLock) {
						if (instance == null) {
							instance = new AdvancedConditionalProgrammingModelSQLiteDataWriter ();
						}
					}
				}
				return instance;
			}
		}
		
		public override SQLiteDBInfo.SQLiteTables SQLiteTable {
			get {
				return SQLiteDBInfo.SQLiteTables.AdvancedConditionalProgrammingModel;
			}
		}
		#endregion Public Properties
		#region Protected Method(s)
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			// A null argument or an object of another data type makes dataObj null, so an empty
			// dictionary is returned without an exception.
			AdvancedConditionalProgrammingModelData dataObj = dataObject as AdvancedConditionalProgrammingModelData;			
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (dataObj != null)
			{
				// Keys must be distinct because Dictionary.Add throws on a repeat. The thirteen
				// column members used here, from ObjectID through Xid, are all different.
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.ObjectID.ToString(), dataObj.ObjectID);
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.ParentID.ToString(), dataObj.ParentID);
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.ParentType.ToString(), dataObj.ParentType);
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.Etag.ToString(), dataObj.Etag);
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.SortOrder.ToString(), dataObj.SortOrder);
				// LedLogic and UseReverseLedLogic go into separate columns, so both values are
				// stored as given and neither is applied to the other here.
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.LedLogic.ToString(), dataObj.LedLogic);
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.UseReverseLedLogic.ToString(), dataObj.UseReverseLedLogic);
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.Notes.ToString(), dataObj.Notes);
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.LightingControlType.ToString(), dataObj.LightingControlType);
				// ReferencePresetForLed is copied as given. Nothing here checks that it matches a
				// stored preset.
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.ReferencePresetForLed.ToString(), dataObj.ReferencePresetForLed);
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.HoldTime.ToString(), dataObj.HoldTime);
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.MasterProcID.ToString(), dataObj.MasterProcID);
				dictionary.Add(SQLiteDBInfo.AdvancedConditionalProgrammingModelTableColumns.Xid.ToString(), dataObj.Xid);
			}
			return dictionary;
		}
		#endregion Protected Method(s)		
	}
}
