/*
 * Loads a provider's records on first use and owns them afterwards. The first read of
 * DBDataObjects calls GetData, which takes a reader from the subclass, has the subclass build one
 * record per row, closes the reader and caches the list. Dispose disposes every cached record.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public abstract class DBDataProviderBase
		: IDBDataProvider
	{
		protected bool isDisposed;
		List<DBDataBase> dbDataObjects;
		public IEnumerable<DBDataBase> DBDataObjects
		{
			get
			{
				// An empty result gives an empty list, not null, so the query still runs only
				// once.
				if (dbDataObjects == null)
				{
					dbDataObjects = GetData();
				}

				return dbDataObjects;
			}
		}

		protected DBDataProviderBase()
		{
		}

		protected List<DBDataBase> GetData()
		{
			List<DBDataBase> result = new List<DBDataBase>();
			using (IBelridorDataReader dataReader = GetBelridorDataReader())
			{
				while (dataReader.Read())
				{
					result.Add(GetDBDataObject(dataReader));
				}
			}

			return result;
		}

		protected abstract IBelridorDataReader GetBelridorDataReader();

		protected abstract DBDataBase GetDBDataObject(IBelridorDataReader dataReader);

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// isDisposed makes repeated Dispose calls do nothing.
			if (!isDisposed)
			{
				if (disposing)
				{
					if (dbDataObjects != null)
					{
						foreach (DBDataBase item in dbDataObjects)
						{
							item.Dispose();
						}
					}

					dbDataObjects = null;
				}

				isDisposed = true;
			}
		}
	}
}
