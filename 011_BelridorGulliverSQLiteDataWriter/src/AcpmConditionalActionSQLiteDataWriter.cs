/*
 * Builds the column-to-value map for the AcpmConditionalAction table from an
 * AcpmConditionalActionData object, and hands out one shared writer to do it. Instance creates
 * that writer lazily and thread-safely. SQLiteTable names the target table. GetDataDictionary
 * copies six properties, each under the text of its table-column member, so the map lines up with
 * that table's columns.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.SQLiteDataWriters
{
	/// <summary>
	/// Summary description for <see cref="AcpmConditionalActionSQLiteDataWriter" />.
	/// </summary>
	public class AcpmConditionalActionSQLiteDataWriter : SQLiteDataWriterBase
	{   
		#region Private Properties
		/// <summary>
		/// One static lock object serves every caller of Instance, so at most one thread at a time
		/// can be inside the creation block.
		/// </summary>
		private static Object objectLock = new Object();
		private static AcpmConditionalActionSQLiteDataWriter instance = null;
		#endregion Private Properties	
		#region Public Properties
		public static AcpmConditionalActionSQLiteDataWriter Instance {
			get {
				// The outer check lets every call after the first skip the lock. The inner check
				// stops a thread that was waiting on the lock from building a second writer once
				// the first thread has set instance.
				if (instance == null) {
					lock (objectLock) {
						if (instance == null) {
							instance = new AcpmConditionalActionSQLiteDataWriter ();
						}
					}
				}
				return instance;
			}
		}
		
		public override SQLiteDBInfo.SQLiteTables SQLiteTable {
			get {
				return SQLiteDBInfo.SQLiteTables.AcpmConditionalAction;
			}
		}
		#endregion Public Properties
		#region Protected Method(s)
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			// The as cast gives null for a null argument or for any other data type, so such input
			// yields an empty dictionary rather than an exception.
			AcpmConditionalActionData dataObj = dataObject as AcpmConditionalActionData;			
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (dataObj != null)
			{
				dictionary.Add(SQLiteDBInfo.AcpmConditionalActionTableColumns.ObjectID.ToString(), dataObj.ObjectID);
				dictionary.Add(SQLiteDBInfo.AcpmConditionalActionTableColumns.ParentID.ToString(), dataObj.ParentID);
				dictionary.Add(SQLiteDBInfo.AcpmConditionalActionTableColumns.ParentType.ToString(), dataObj.ParentType);
				dictionary.Add(SQLiteDBInfo.AcpmConditionalActionTableColumns.Etag.ToString(), dataObj.Etag);
				dictionary.Add(SQLiteDBInfo.AcpmConditionalActionTableColumns.SortOrder.ToString(), dataObj.SortOrder);
				dictionary.Add(SQLiteDBInfo.AcpmConditionalActionTableColumns.Notes.ToString(), dataObj.Notes);
			}
			return dictionary;
		}
		#endregion Protected Method(s)		
	}
}
