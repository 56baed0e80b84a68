/*
 * Builds the column-name/value dictionary for a composite emitter controller record, bound for the
 * CompositeEmitterController table, through one shared writer that Instance creates lazily.
 * Besides the common identity, parent, Etag and ordering columns, it records the component numbers
 * and comm-master device that locate the controller, and its aggregate emitter state.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
	public class CompositeEmitterControllerSQLiteDataWriter : SQLiteDataWriterBase
	{
		private static CompositeEmitterControllerSQLiteDataWriter instance;
		public static CompositeEmitterControllerSQLiteDataWriter Instance
		{
			get
			{
				if(instance == null)
				{
					lock(objectLock)
					{
						if(instance == null)
						{
							// The writer is created only inside the lock after the second null
							// check, so at most one writer of this type is built.
							instance = new CompositeEmitterControllerSQLiteDataWriter();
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
				return SQLiteDBInfo.SQLiteTables.CompositeEmitterController;
			}
		}

		protected override Dictionary<string, object>? GetDataDictionary(IDataObject dataObject)
		{
			CompositeEmitterControllerData? compositeEmitController = dataObject as CompositeEmitterControllerData;
			Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

			// When the cast fails, none of the nine columns are added and the caller receives an
			// empty dictionary.
			if(compositeEmitController != null)
			{
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterControllerTableColumns.ObjectID.ToString(), compositeEmitController.ObjectID);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterControllerTableColumns.ParentID.ToString(), compositeEmitController.ParentID);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterControllerTableColumns.ParentType.ToString(), compositeEmitController.ParentType);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterControllerTableColumns.Etag.ToString(), compositeEmitController.Etag);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterControllerTableColumns.SortOrder.ToString(), compositeEmitController.SortOrder);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterControllerTableColumns.DeviceComponentNumber.ToString(), compositeEmitController.DeviceComponentNumber);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterControllerTableColumns.CommMasterComponentNumber.ToString(), compositeEmitController.CommMasterComponentNumber);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterControllerTableColumns.CommMasterDeviceID.ToString(), compositeEmitController.CommMasterDeviceID);
				// AggregateEmitterState is passed through as the record holds it. This writer does
				// not combine it with or derive it from other values.
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterControllerTableColumns.AggregateEmitterState.ToString(), compositeEmitController.AggregateEmitterState);

			}
			return dataDictionary;
		}

		private static readonly object objectLock = new object();
	}
}
