/*
 * Builds the column-to-value map for the AcpmExecutionAction table from an AcpmExecutionActionData
 * object through one lazily created, shared writer. SQLiteTable names the table. GetDataDictionary
 * writes the six shared identity, parent, Etag, sort-order and notes columns, then ExecutionType
 * and RefPresetID, eight entries for a valid object.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.SQLiteDataWriters
{
	/// <summary>
	/// Summary description for <see cref="AcpmExecutionActionSQLiteDataWriter" />.
	/// </summary>
	public class AcpmExecutionActionSQLiteDataWriter : SQLiteDataWriterBase
	{   
		#region Private Properties
		private static Object objectLock = new Object();
		/// <summary>
		/// Holds the single writer. It stays null until the first read of Instance.
		/// </summary>
		private static AcpmExecutionActionSQLiteDataWriter instance = null;
		#endregion Private Properties	
		#region Public Properties
		public static AcpmExecutionActionSQLiteDataWriter Instance {
			get {
				// The outer check spares later calls the lock. The repeated check inside the lock
				// stops a waiting thread from replacing a writer another thread has just created.
				if (instance == null) {
					lock (objectLock) {
						if (instance == null) {
							instance = new AcpmExecutionActionSQLiteDataWriter ();
						}
					}
				}
				return instance;
			}
		}
		
		public override SQLiteDBInfo.SQLiteTables SQLiteTable {
			get {
				return SQLiteDBInfo.SQLiteTables.AcpmExecutionAction;
			}
		}
		#endregion Public Properties
		#region Protected Method(s)
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			// The as cast turns a null or wrongly typed argument into null, and that path returns
			// an empty dictionary.
			AcpmExecutionActionData dataObj = dataObject as AcpmExecutionActionData;			
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (dataObj != null)
			{
				dictionary.Add(SQLiteDBInfo.AcpmExecutionActionTableColumns.ObjectID.ToString(), dataObj.ObjectID);
				dictionary.Add(SQLiteDBInfo.AcpmExecutionActionTableColumns.ParentID.ToString(), dataObj.ParentID);
				dictionary.Add(SQLiteDBInfo.AcpmExecutionActionTableColumns.ParentType.ToString(), dataObj.ParentType);
				dictionary.Add(SQLiteDBInfo.AcpmExecutionActionTableColumns.Etag.ToString(), dataObj.Etag);
				dictionary.Add(SQLiteDBInfo.AcpmExecutionActionTableColumns.SortOrder.ToString(), dataObj.SortOrder);
				dictionary.Add(SQLiteDBInfo.AcpmExecutionActionTableColumns.Notes.ToString(), dataObj.Notes);
				dictionary.Add(SQLiteDBInfo.AcpmExecutionActionTableColumns.ExecutionType.ToString(), dataObj.ExecutionType);
				// RefPresetID is copied as given. Nothing here checks that it refers to a stored
				// preset.
				dictionary.Add(SQLiteDBInfo.AcpmExecutionActionTableColumns.RefPresetID.ToString(), dataObj.RefPresetID);
			}
			return dictionary;
		}
		#endregion Protected Method(s)		
	}
}
