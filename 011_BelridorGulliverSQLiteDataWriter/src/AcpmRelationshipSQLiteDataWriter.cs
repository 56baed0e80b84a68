/*
 * Builds the column-to-value map for the AcpmRelationship table from an AcpmRelationshipData
 * object through a single lazily created writer. SQLiteTable names the table. GetDataDictionary
 * copies the identity, parent, Etag and sort-order columns plus EvaluationOperator, six entries in
 * all, and has no notes column.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.SQLiteDataWriters
{
	/// <summary>
	/// Summary description for <see cref="AcpmRelationshipSQLiteDataWriter" />.
	/// </summary>
	public class AcpmRelationshipSQLiteDataWriter : SQLiteDataWriterBase
	{   
		#region Private Properties
		private static Object objectLock = new Object();
		/// <summary>
		/// Stays null until Instance is first read, then holds the one writer that every caller
		/// shares.
		/// </summary>
		private static AcpmRelationshipSQLiteDataWriter instance = null;
		#endregion Private Properties	
		#region Public Properties
		public static AcpmRelationshipSQLiteDataWriter Instance {
			get {
				// The outer check avoids locking after creation. The inner check prevents a second
				// construction by a thread that was blocked on the lock.
				if (instance == null) {
					lock (objectLock) {
						if (instance == null) {
							instance = new AcpmRelationshipSQLiteDataWriter ();
						}
					}
				}
				return instance;
			}
		}
		
		public override SQLiteDBInfo.SQLiteTables SQLiteTable {
			get {
				return SQLiteDBInfo.SQLiteTables.AcpmRelationship;
			}
		}
		#endregion Public Properties
		#region Protected Method(s)
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			// A null or non-relationship argument becomes null here, so the result is an empty
			// dictionary.
			AcpmRelationshipData dataObj = dataObject as AcpmRelationshipData;			
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (dataObj != null)
			{
				dictionary.Add(SQLiteDBInfo.AcpmRelationshipTableColumns.ObjectID.ToString(), dataObj.ObjectID);
				dictionary.Add(SQLiteDBInfo.AcpmRelationshipTableColumns.ParentID.ToString(), dataObj.ParentID);
				dictionary.Add(SQLiteDBInfo.AcpmRelationshipTableColumns.ParentType.ToString(), dataObj.ParentType);
				dictionary.Add(SQLiteDBInfo.AcpmRelationshipTableColumns.Etag.ToString(), dataObj.Etag);
				dictionary.Add(SQLiteDBInfo.AcpmRelationshipTableColumns.SortOrder.ToString(), dataObj.SortOrder);
				dictionary.Add(SQLiteDBInfo.AcpmRelationshipTableColumns.EvaluationOperator.ToString(), dataObj.EvaluationOperator);
			}
			return dictionary;
		}
		#endregion Protected Method(s)		
	}
}
