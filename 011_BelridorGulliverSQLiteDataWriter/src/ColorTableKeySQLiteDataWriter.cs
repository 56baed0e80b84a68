/*
 * Turns a colour table key record into a column-name/value dictionary for the colour reference
 * table-key table. It exposes one shared writer, which the Instance getter creates on first read,
 * and SQLiteTable names the destination table.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
	public class ColorTableKeySQLiteDataWriter : SQLiteDataWriterBase
	{
		/// <summary>
		/// Stays null until Instance is first read, and only the Instance getter assigns it.
		/// </summary>
		private static ColorTableKeySQLiteDataWriter instance;
		public static ColorTableKeySQLiteDataWriter Instance
		{
			get
			{
				// The first check runs without the lock so later reads skip locking. The second
				// check, inside the lock, ensures that two threads racing on first use create only
				// one writer.
				if(instance == null)
				{
					lock(objectLock)
					{
						if(instance == null)
						{
							instance = new ColorTableKeySQLiteDataWriter();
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
				return SQLiteDBInfo.SQLiteTables.ColorTableKey;
			}
		}

		protected override Dictionary<string, object>? GetDataDictionary(IDataObject dataObject)
		{
			ColorTableKeyData? colorTableKeyObject = dataObject as ColorTableKeyData;
			Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

			// Null input, or a record of another type, yields an empty dictionary rather than
			// null.
			if(colorTableKeyObject != null)
			{
				dataDictionary.Add(SQLiteDBInfo.ColorTableKeyTableColumns.ObjectID.ToString(), colorTableKeyObject.ObjectID);
				dataDictionary.Add(SQLiteDBInfo.ColorTableKeyTableColumns.ParentID.ToString(), colorTableKeyObject.ParentID);
				dataDictionary.Add(SQLiteDBInfo.ColorTableKeyTableColumns.ParentType.ToString(), colorTableKeyObject.ParentType);
				dataDictionary.Add(SQLiteDBInfo.ColorTableKeyTableColumns.Etag.ToString(), colorTableKeyObject.Etag);
				dataDictionary.Add(SQLiteDBInfo.ColorTableKeyTableColumns.SortOrder.ToString(), colorTableKeyObject.SortOrder);
				dataDictionary.Add(SQLiteDBInfo.ColorTableKeyTableColumns.TableNumber.ToString(), colorTableKeyObject.TableNumber);
				dataDictionary.Add(SQLiteDBInfo.ColorTableKeyTableColumns.RowNumber.ToString(), colorTableKeyObject.RowNumber);

			}
			return dataDictionary;
		}

		private static readonly object objectLock = new object();
	}
}
