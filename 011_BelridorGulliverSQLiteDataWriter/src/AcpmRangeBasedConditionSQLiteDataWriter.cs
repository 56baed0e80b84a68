/*
 * Builds the column-to-value map for the AcpmRangeBasedCondition table from an
 * AcpmRangeBasedConditionData object through one shared writer built on first use. SQLiteTable
 * names the table. GetDataDictionary writes the same eleven columns as the AcpmCondition writer:
 * identity, parent, Etag, sort order, operator, the three-part first operand, SecondOperand and
 * ConditionType. It then adds ThirdOperand, so a valid object yields twelve entries.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.SQLiteDataWriters
{
	/// <summary>
	/// Summary description for <see cref="AcpmRangeBasedConditionSQLiteDataWriter" />.
	/// </summary>
	public class AcpmRangeBasedConditionSQLiteDataWriter : SQLiteDataWriterBase
	{   
		#region Private Properties
		private static Object objectLock = new Object();
		/// <summary>
		/// Null until the first read of Instance, after which every read returns the same writer.
		/// </summary>
		private static AcpmRangeBasedConditionSQLiteDataWriter instance = null;
		#endregion Private Properties	
		#region Public Properties
		public static AcpmRangeBasedConditionSQLiteDataWriter Instance {
			get {
				// Only the first thread through the lock sees null on the inner check and creates
				// the writer. Later calls pass the outer check without locking.
				if (instance == null) {
					lock (objectLock) {
						if (instance == null) {
							instance = new AcpmRangeBasedConditionSQLiteDataWriter ();
						}
					}
				}
				return instance;
			}
		}
		
		public override SQLiteDBInfo.SQLiteTables SQLiteTable {
			get {
				return SQLiteDBInfo.SQLiteTables.AcpmRangeBasedCondition;
			}
		}
		#endregion Public Properties
		#region Protected Method(s)
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			// A null argument or another data type leaves dataObj null, and the method returns an
			// empty dictionary.
			AcpmRangeBasedConditionData dataObj = dataObject as AcpmRangeBasedConditionData;			
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (dataObj != null)
			{
				// Each key comes from a distinct column member. Dictionary.Add would throw if one
				// were listed twice.
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.ObjectID.ToString(), dataObj.ObjectID);
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.ParentID.ToString(), dataObj.ParentID);
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.ParentType.ToString(), dataObj.ParentType);
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.Etag.ToString(), dataObj.Etag);
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.SortOrder.ToString(), dataObj.SortOrder);
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.EvaluationOperator.ToString(), dataObj.EvaluationOperator);
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.FirstOperandDatabaseObject.ToString(), dataObj.FirstOperandDatabaseObject);
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.FirstOperandDatabaseObjectType.ToString(), dataObj.FirstOperandDatabaseObjectType);
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.FirstOperandProperty.ToString(), dataObj.FirstOperandProperty);
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.SecondOperand.ToString(), dataObj.SecondOperand);
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.ConditionType.ToString(), dataObj.ConditionType);
				// ThirdOperand is the one column that sets this table apart from the plain
				// condition table, giving a third value beside the first and second operands.
				dictionary.Add(SQLiteDBInfo.AcpmRangeBasedConditionTableColumns.ThirdOperand.ToString(), dataObj.ThirdOperand);
			}
			return dictionary;
		}
		#endregion Protected Method(s)		
	}
}
