/*
 * Builds the column-to-value map for the AcpmTrigger table from an AcpmTriggerData object through
 * one shared writer created on first use. SQLiteTable names the table. GetDataDictionary copies
 * the identity, parent, Etag and sort-order columns and TriggerType, six entries.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.SQLiteDataWriters
{
	/// <summary>
	/// Summary description for <see cref="AcpmTriggerSQLiteDataWriter" />.
	/// </summary>
	public class AcpmTriggerSQLiteDataWriter : SQLiteDataWriterBase
	{   
		#region Private Properties
		private static Object objectLock = new Object();
		/// <summary>
		/// Null until the first read of Instance, then the single writer for all callers.
		/// </summary>
		private static AcpmTriggerSQLiteDataWriter instance = null;
		#endregion Private Properties	
		#region Public Properties
		public static AcpmTriggerSQLiteDataWriter Instance {
			get {
				// The outer check lets later reads skip the lock. The inner check makes sure a
				// thread that waited on the lock does not build another writer.
				if (instance == null) {
					lock (objectLock) {
						if (instance == null) {
							instance = new AcpmTriggerSQLiteDataWriter ();
						}
					}
				}
				return instance;
			}
		}
		
		public override SQLiteDBInfo.SQLiteTables SQLiteTable {
			get {
				return SQLiteDBInfo.SQLiteTables.AcpmTrigger;
			}
		}
		#endregion Public Properties
		#region Protected Method(s)
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			// The as cast yields null for a null argument or another data type, and that case
			// returns an empty dictionary.
			AcpmTriggerData dataObj = dataObject as AcpmTriggerData;			
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (dataObj != null)
			{
				dictionary.Add(SQLiteDBInfo.AcpmTriggerTableColumns.ObjectID.ToString(), dataObj.ObjectID);
				dictionary.Add(SQLiteDBInfo.AcpmTriggerTableColumns.ParentID.ToString(), dataObj.ParentID);
				dictionary.Add(SQLiteDBInfo.AcpmTriggerTableColumns.ParentType.ToString(), dataObj.ParentType);
				dictionary.Add(SQLiteDBInfo.AcpmTriggerTableColumns.Etag.ToString(), dataObj.Etag);
				dictionary.Add(SQLiteDBInfo.AcpmTriggerTableColumns.SortOrder.ToString(), dataObj.SortOrder);
				dictionary.Add(SQLiteDBInfo.AcpmTriggerTableColumns.TriggerType.ToString(), dataObj.TriggerType);
			}
			return dictionary;
		}
		#endregion Protected Method(s)		
	}
}
