/*
 * Builds the column-to-value map for the AcpmDelayAction table from an AcpmDelayActionData object,
 * using a single shared writer created on first use. SQLiteTable names the table.
 * GetDataDictionary writes the same six columns as the conditional-action writer, then adds
 * DelayTime, seven entries in all.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.SQLiteDataWriters
{
	/// <summary>
	/// Summary description for <see cref="AcpmDelayActionSQLiteDataWriter" />.
	/// </summary>
	public class AcpmDelayActionSQLiteDataWriter : SQLiteDataWriterBase
	{   
		#region Private Properties
		private static Object objectLock = new Object();
		/// <summary>
		/// Null until Instance is first read, then fixed to one writer for every later caller.
		/// </summary>
		private static AcpmDelayActionSQLiteDataWriter instance = null;
		#endregion Private Properties	
		#region Public Properties
		public static AcpmDelayActionSQLiteDataWriter Instance {
			get {
				// The outer check keeps reads after creation lock-free. The inner check makes sure
				// only the first thread to take the lock constructs the writer.
				if (instance == null) {
					lock (objectLock) {
						if (instance == null) {
							instance = new AcpmDelayActionSQLiteDataWriter ();
						}
					}
				}
				return instance;
			}
		}
		
		public override SQLiteDBInfo.SQLiteTables SQLiteTable {
			get {
				return SQLiteDBInfo.SQLiteTables.AcpmDelayAction;
			}
		}
		#endregion Public Properties
		#region Protected Method(s)
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			// A null argument or a non-delay data object makes dataObj null, so an empty
			// dictionary comes back.
			AcpmDelayActionData dataObj = dataObject as AcpmDelayActionData;			
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (dataObj != null)
			{
				dictionary.Add(SQLiteDBInfo.AcpmDelayActionTableColumns.ObjectID.ToString(), dataObj.ObjectID);
				dictionary.Add(SQLiteDBInfo.AcpmDelayActionTableColumns.ParentID.ToString(), dataObj.ParentID);
				dictionary.Add(SQLiteDBInfo.AcpmDelayActionTableColumns.ParentType.ToString(), dataObj.ParentType);
				dictionary.Add(SQLiteDBInfo.AcpmDelayActionTableColumns.Etag.ToString(), dataObj.Etag);
				dictionary.Add(SQLiteDBInfo.AcpmDelayActionTableColumns.SortOrder.ToString(), dataObj.SortOrder);
				dictionary.Add(SQLiteDBInfo.AcpmDelayActionTableColumns.Notes.ToString(), dataObj.Notes);
				// DelayTime is the only column here beyond the six shared ones. It is copied as
				// the object holds it, with no range check.
				dictionary.Add(SQLiteDBInfo.AcpmDelayActionTableColumns.DelayTime.ToString(), dataObj.DelayTime);
			}
			return dictionary;
		}
		#endregion Protected Method(s)		
	}
}
