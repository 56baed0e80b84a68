/*
 * Builds the column-to-value map for the AcpmCondition table from an AcpmConditionData object
 * through one lazily created, shared writer. SQLiteTable names the table that the map belongs to.
 * GetDataDictionary records the comparison as one EvaluationOperator, a first operand split into
 * object, object type and property, a single SecondOperand, and a ConditionType. These sit beside
 * the identity, parent, Etag and sort-order columns, eleven entries in all.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.SQLiteDataWriters
{
	/// <summary>
	/// Summary description for <see cref="AcpmConditionSQLiteDataWriter" />.
	/// </summary>
	public class AcpmConditionSQLiteDataWriter : SQLiteDataWriterBase
	{   
		#region Private Properties
		private static Object objectLock = new Object();
		/// <summary>
		/// Stays null until the first read of Instance. From then on, every read returns this same
		/// writer.
		/// </summary>
		private static AcpmConditionSQLiteDataWriter instance = null;
		#endregion Private Properties	
		#region Public Properties
		public static AcpmConditionSQLiteDataWriter Instance {
			get {
				// The outer check avoids the lock once the writer exists. The check repeated
				// inside the lock keeps two threads that raced past the first check from each
				// building one.
				if (instance == null) {
					lock (objectLock) {
						if (instance == null) {
							instance = new AcpmConditionSQLiteDataWriter ();
						}
					}
				}
				return instance;
			}
		}
		
		public override SQLiteDBInfo.SQLiteTables SQLiteTable {
			get {
				return SQLiteDBInfo.SQLiteTables.AcpmCondition;
			}
		}
		#endregion Public Properties
		#region Protected Method(s)
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			// The as cast gives null for a null argument or for another data type. In that case
			// the empty dictionary below is returned and nothing throws.
			AcpmConditionData dataObj = dataObject as AcpmConditionData;			
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (dataObj != null)
			{
				// Dictionary.Add throws on a key that is already present, so each column member
				// may be added only once. A valid object yields eleven entries, from ObjectID
				// through ConditionType.
				dictionary.Add(SQLiteDBInfo.AcpmConditionTableColumns.ObjectID.ToString(), dataObj.ObjectID);
				dictionary.Add(SQLiteDBInfo.AcpmConditionTableColumns.ParentID.ToString(), dataObj.ParentID);
				dictionary.Add(SQLiteDBInfo.AcpmConditionTableColumns.ParentType.ToString(), dataObj.ParentType);
				dictionary.Add(SQLiteDBInfo.AcpmConditionTableColumns.Etag.ToString(), dataObj.Etag);
				dictionary.Add(SQLiteDBInfo.AcpmConditionTableColumns.SortOrder.ToString(), dataObj.SortOrder);
				dictionary.Add(SQLiteDBInfo.AcpmConditionTableColumns.EvaluationOperator.ToString(), dataObj.EvaluationOperator);
				// The first operand is stored as three separate columns, its object, that object's
				// type and the property read from it, while the second operand is one value.
				dictionary.Add(SQLiteDBInfo.AcpmConditionTableColumns.FirstOperandDatabaseObject.ToString(), dataObj.FirstOperandDatabaseObject);
				dictionary.Add(SQLiteDBInfo.AcpmConditionTableColumns.FirstOperandDatabaseObjectType.ToString(), dataObj.FirstOperandDatabaseObjectType);
				dictionary.Add(SQLiteDBInfo.AcpmConditionTableColumns.FirstOperandProperty.ToString(), dataObj.FirstOperandProperty);
				dictionary.Add(SQLiteDBInfo.AcpmConditionTableColumns.SecondOperand.ToString(), dataObj.SecondOperand);
				dictionary.Add(SQLiteDBInfo.AcpmConditionTableColumns.ConditionType.ToString(), dataObj.ConditionType);
			}
			return dictionary;
		}
		#endregion Protected Method(s)		
	}
}
