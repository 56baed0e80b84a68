/*
 * Builds the column-to-value map for the AdjustRuntimeHighEndTrimWithGoToLevelParameter table from
 * the matching data object through one lazily created writer. SQLiteTable names the table.
 * GetDataDictionary writes only ObjectID, HexTrimPercent, Level and Fade. There are no parent,
 * Etag or sort-order columns, so a valid object gives four entries.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.SQLiteDataWriters
{
	/// <summary>
	/// Summary description for <see cref="AdjustRuntimeHighEndTrimWithGoToLevelParameterSQLiteDataWriter" />.
	/// </summary>
	public class AdjustRuntimeHighEndTrimWithGoToLevelParameterSQLiteDataWriter : SQLiteDataWriterBase
	{   
		#region Private Properties
		private static Object objectLock = new Object();
		/// <summary>
		/// Null until Instance is first read, after which the same writer is always returned.
		/// </summary>
		private static AdjustRuntimeHighEndTrimWithGoToLevelParameterSQLiteDataWriter instance = null;
		#endregion Private Properties	
		#region Public Properties
		public static AdjustRuntimeHighEndTrimWithGoToLevelParameterSQLiteDataWriter Instance {
			get {
				// Reads after creation skip the lock through the outer check. The inner check
				// ensures only one thread constructs the writer.
				if (instance == null) {
					lock (objectLock) {
						if (instance == null) {
							instance = new AdjustRuntimeHighEndTrimWithGoToLevelParameterSQLiteDataWriter ();
						}
					}
				}
				return instance;
			}
		}
		
		public override SQLiteDBInfo.SQLiteTables SQLiteTable {
			get {
				return SQLiteDBInfo.SQLiteTables.AssignmentCommandAdjustRuntimeHighEndTrimWithGoToLevelParameter;
			}
		}
		#endregion Public Properties
		#region Protected Method(s)
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			// For a null argument or any other data type the cast gives null, and an empty
			// dictionary is returned.
			AdjustRuntimeHighEndTrimWithGoToLevelParameterData dataObj = dataObject as AdjustRuntimeHighEndTrimWithGoToLevelParameterData;			
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (dataObj != null)
			{
				dictionary.Add(SQLiteDBInfo.AdjustRuntimeHighEndTrimWithGoToLevelParameterTableColumns.ObjectID.ToString(), dataObj.ObjectID);
				// HexTrimPercent, Level and Fade are copied as the object holds them. No
				// conversion or range check is applied here.
				dictionary.Add(SQLiteDBInfo.AdjustRuntimeHighEndTrimWithGoToLevelParameterTableColumns.HexTrimPercent.ToString(), dataObj.HexTrimPercent);
				dictionary.Add(SQLiteDBInfo.AdjustRuntimeHighEndTrimWithGoToLevelParameterTableColumns.Level.ToString(), dataObj.Level);
				dictionary.Add(SQLiteDBInfo.AdjustRuntimeHighEndTrimWithGoToLevelParameterTableColumns.Fade.ToString(), dataObj.Fade);
			}
			return dictionary;
		}
		#endregion Protected Method(s)		
	}
}
