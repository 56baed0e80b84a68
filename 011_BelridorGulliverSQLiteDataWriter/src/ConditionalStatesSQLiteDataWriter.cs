/*
 * Converts a conditional-states record into a column-name/value dictionary for the
 * conditional-states table, using one shared writer that Instance builds on first use. After the
 * common identity, parent, Etag and sort-order columns, the row holds the referenced state and the
 * LED states for the active and inactive condition. It also holds the programming model ID and a
 * name.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
	public class ConditionalStatesSQLiteDataWriter : SQLiteDataWriterBase
	{
		private static ConditionalStatesSQLiteDataWriter instance;
		public static ConditionalStatesSQLiteDataWriter Instance
		{
			get
			{
				if(instance == null)
				{
					lock(objectLock)
					{
						if(instance == null)
						{
							instance = new ConditionalStatesSQLiteDataWriter();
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
				return SQLiteDBInfo.SQLiteTables.ConditionalStates;
			}
		}

		protected override Dictionary<string, object>? GetDataDictionary(IDataObject dataObject)
		{
			ConditionalStatesData? conditionalStatesObject = dataObject as ConditionalStatesData;
			Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

			// Without this check, every property read below would throw on null or mismatched
			// input; with it, the method returns an empty dictionary instead.
			if(conditionalStatesObject != null)
			{
				dataDictionary.Add(SQLiteDBInfo.ConditionalStatesTableColumns.ObjectID.ToString(), conditionalStatesObject.ObjectID);
				dataDictionary.Add(SQLiteDBInfo.ConditionalStatesTableColumns.ParentID.ToString(), conditionalStatesObject.ParentID);
				dataDictionary.Add(SQLiteDBInfo.ConditionalStatesTableColumns.ParentType.ToString(), conditionalStatesObject.ParentType);
				dataDictionary.Add(SQLiteDBInfo.ConditionalStatesTableColumns.Etag.ToString(), conditionalStatesObject.Etag);
				dataDictionary.Add(SQLiteDBInfo.ConditionalStatesTableColumns.SortOrder.ToString(), conditionalStatesObject.SortOrder);
				// RefState, ActiveLedState and InactiveLedState are written as the record holds
				// them, with no mapping between them in this method.
				dataDictionary.Add(SQLiteDBInfo.ConditionalStatesTableColumns.RefState.ToString(), conditionalStatesObject.RefState);
				dataDictionary.Add(SQLiteDBInfo.ConditionalStatesTableColumns.ActiveLedState.ToString(), conditionalStatesObject.ActiveLedState);
				dataDictionary.Add(SQLiteDBInfo.ConditionalStatesTableColumns.InactiveLedState.ToString(), conditionalStatesObject.InactiveLedState);
				dataDictionary.Add(SQLiteDBInfo.ConditionalStatesTableColumns.ProgrammingModelID.ToString(), conditionalStatesObject.ProgrammingModelID);
				dataDictionary.Add(SQLiteDBInfo.ConditionalStatesTableColumns.Name.ToString(), conditionalStatesObject.Name);
			}
			return dataDictionary;
		}

		/// <summary>
		/// The field is static readonly and initialised before Instance can first use it, so every
		/// thread locks on the same object.
		/// </summary>
		private static readonly object objectLock = new object();
	}
}
