/*
 * Maps a composite emitter record into a column-name/value dictionary for the CompositeEmitter
 * table, using a single lazily created writer reached through Instance. The row links the emitter
 * to its controller by CompositeEmitterControllerID. It also stores the emitter's integration ID,
 * name, chroma zone, output number on link and gain group.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
	public class CompositeEmitterSQLiteDataWriter : SQLiteDataWriterBase
	{
		private static CompositeEmitterSQLiteDataWriter instance;
		public static CompositeEmitterSQLiteDataWriter Instance
		{
			get
			{
				if(instance == null)
				{
					lock(objectLock)
					{
						if(instance == null)
						{
							instance = new CompositeEmitterSQLiteDataWriter();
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
				return SQLiteDBInfo.SQLiteTables.CompositeEmitter;
			}
		}

		protected override Dictionary<string, object>? GetDataDictionary(IDataObject dataObject)
		{
			CompositeEmitterData? compositeEmitter = dataObject as CompositeEmitterData;
			Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

			// Null or differently typed input leaves the dictionary empty, and the method returns
			// that empty dictionary, not null.
			if(compositeEmitter != null)
			{
				// Dictionary.Add throws ArgumentException on a repeated key, so each column name
				// may be added only once per call.
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterTableColumns.ObjectID.ToString(), compositeEmitter.ObjectID);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterTableColumns.ParentID.ToString(), compositeEmitter.ParentID);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterTableColumns.ParentType.ToString(), compositeEmitter.ParentType);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterTableColumns.Etag.ToString(), compositeEmitter.Etag);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterTableColumns.SortOrder.ToString(), compositeEmitter.SortOrder);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterTableColumns.IntegrationID.ToString(), compositeEmitter.IntegrationID);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterTableColumns.Name.ToString(), compositeEmitter.Name);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterTableColumns.ChromaZoneID.ToString(), compositeEmitter.ChromaZoneID);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterTableColumns.OutputNumberOnLink.ToString(), compositeEmitter.OutputNumberOnLink);
				// The controller link is stored as the ID value only. This writer neither looks up
				// nor checks for a controller record with that ID.
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterTableColumns.CompositeEmitterControllerID.ToString(), compositeEmitter.CompositeEmitterControllerID);
				dataDictionary.Add(SQLiteDBInfo.CompositeEmitterTableColumns.GainGroupID.ToString(), compositeEmitter.GainGroupID);
				
			}
			return dataDictionary;
		}

		private static readonly object objectLock = new object();
	}
}
