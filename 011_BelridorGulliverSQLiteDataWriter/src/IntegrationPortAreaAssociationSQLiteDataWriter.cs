/*
 * Flattens the link between an integration port and an area into a map from column name to value
 * for the IntegrationPortAreaAssociation table, using one writer created on first use. It holds
 * the same five identity, parent and ordering columns as the other writers, plus the ID of the
 * associated area. It returns an empty map when given any other type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters { public class IntegrationPortAreaAssociationSQLiteDataWriter : SQLiteDataWriterBase { private static IntegrationPortAreaAssociationSQLiteDataWriter instance;
	
	/// <summary>
	/// Static readonly lock that is used only during the first creation of the instance.
	/// </summary>
	private static readonly object objectLock = new object();
	/// <summary>
	/// Singleton instance
	/// </summary>
	public static IntegrationPortAreaAssociationSQLiteDataWriter Instance
	{
		get
		{
			// The outer check avoids locking once the writer exists, and the inner check under the
			// lock keeps two racing first callers from each constructing a writer.
			if (instance == null)
			{
				lock(objectLock)
				{
					if (instance == null)
					{
						instance = new IntegrationPortAreaAssociationSQLiteDataWriter();
					}
				}
			}
			return instance;
		}
	}

	public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.IntegrationPortAreaAssociation; } }

	protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
	{
		Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

		// A null or differently typed argument leaves data null, and the method then returns an
		// empty map.
		IntegrationPortAreaAssociationData data = dataObject as IntegrationPortAreaAssociationData;
		if (data != null)
		{
			dataDictionary.Add(IntegrationPortAreaAssociationTableColumns.Id.ToString(), data.ObjectID);
			dataDictionary.Add(IntegrationPortAreaAssociationTableColumns.ParentID.ToString(), data.ParentID);
			dataDictionary.Add(IntegrationPortAreaAssociationTableColumns.ParentType.ToString(), data.ParentType);
			dataDictionary.Add(IntegrationPortAreaAssociationTableColumns.Etag.ToString(), data.Etag);
			dataDictionary.Add(IntegrationPortAreaAssociationTableColumns.SortOrder.ToString(), data.SortOrder);
			// The AreaAssociatedTo column receives AreaAssociatedToID, so a filled map has exactly
			// six entries.
			dataDictionary.Add(IntegrationPortAreaAssociationTableColumns.AreaAssociatedTo.ToString(), data.AreaAssociatedToID);			
		}

		return dataDictionary;
	}



}
}
