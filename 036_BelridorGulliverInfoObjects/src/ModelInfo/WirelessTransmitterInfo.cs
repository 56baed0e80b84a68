/*
 * Represents a wireless transmitter model entry and the button lists it owns. Transmitters come
 * from CreateNew, which uses a row that is already open, or from Fetch, which queries by id. Both
 * look in the shared model info cache first and add new objects to it.
 * GetWirelessTransmitterButtonInfosForModelInfo queries this transmitter's buttons for a given
 * model info id once, builds each one with WirelessTransmitterButtonInfo.CreateNew, and keeps the
 * read-only list per model info id on the instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// Represents a WirelessTransmitter
	/// </summary>
	public class WirelessTransmitterInfo : ModelInfoComponentObjectBase
	{
		/// <summary>
		/// Keyed by model info id and created on first use. Entries are only ever added, so a list
		/// loaded once is returned on every later call for that id.
		/// </summary>
		private Dictionary<uint, ReadOnlyCollection<WirelessTransmitterButtonInfo>> wirelessTransmitterButtonInfos;
        /// <summary>
        /// Passes modelInfo.Id to the uint overload, so a null modelInfo throws before any query
        /// runs.
        /// </summary>
        public ReadOnlyCollection<WirelessTransmitterButtonInfo> GetWirelessTransmitterButtonInfosForModelInfo(ModelInfo modelInfo)
        {
            return GetWirelessTransmitterButtonInfosForModelInfo(modelInfo.Id);
        }

        /// <summary>
        /// The first call for a model info id runs the query. Later calls return the same
        /// ReadOnlyCollection instance. A query with no rows still stores an empty collection, so
        /// that id is not queried again.
        /// </summary>
        public ReadOnlyCollection<WirelessTransmitterButtonInfo> GetWirelessTransmitterButtonInfosForModelInfo(uint modelInfoId)
        {
            if (wirelessTransmitterButtonInfos == null)
            {
                wirelessTransmitterButtonInfos = new Dictionary<uint, ReadOnlyCollection<WirelessTransmitterButtonInfo>>();
            }
            if (!wirelessTransmitterButtonInfos.ContainsKey(modelInfoId))
            {
                List<WirelessTransmitterButtonInfo> wirelessTransmitterButtonInfosList = new List<WirelessTransmitterButtonInfo>();
                // The provider is disposed at the end of the using block, so every row must be
                // read inside it.
                using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_BtnPosInfoForWrlsTransInfo", true))
                {
                    provider.Add("@ModelInfoId", modelInfoId);
                    // The query is narrowed by both the model info id and this transmitter's own
                    // Id, so Id must already be set by InitializeFromDatabase.
                    provider.Add("@WirelessTransmitterInfoID", Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        wirelessTransmitterButtonInfosList.Add(WirelessTransmitterButtonInfo.CreateNew(reader));
                    }
                }
                // The list is stored only after every row has been read. If CreateNew throws part
                // way through, nothing is stored for this id and the next call queries again.
                wirelessTransmitterButtonInfos.Add(modelInfoId, wirelessTransmitterButtonInfosList.AsReadOnly());
            }

            return wirelessTransmitterButtonInfos[modelInfoId];
        }
			
		#region Factory Methods
		/// <summary>
		/// Private, so instances come only from CreateNew and Fetch, which keep the cache in step.
		/// </summary>
		private WirelessTransmitterInfo()
			: base(ModelInfoObjectType.WirelessTransmitterInfo)
		{
		}

		/// <summary>
		/// Creates a new instance of WirelessTransmitterInfo, loads the data from
		/// disk and adds it to the in-memory cache.
		/// </summary>
		/// <param name="reader">A data reader positioned on the current row</param>
		/// <returns>A new WirelessTransmitterInfo</returns>
		internal static WirelessTransmitterInfo CreateNew(IBelridorDataReader reader)
		{
			//	 First check to see if the object is already in the cache
			WirelessTransmitterInfo newObject = (WirelessTransmitterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.WirelessTransmitterInfo, reader.GetNotNullUInt32("WirelessTransmitterInfoID"));

			
			// if not in the cache
			if(newObject == null)
			{
			 // Reached only when the cache had no entry for the row's WirelessTransmitterInfoID.
			 // When a cached object exists, the rest of the row is not read.
			 newObject = new WirelessTransmitterInfo();
			 newObject.InitializeFromDatabase(reader);

			 // Add the in-memory object to the App-Level Cache
			 ModelInfoController.GetController().ModelInfoObjectCache.Add(newObject);
			}

			// return the reference.
			return newObject;
		}
		
		
		/// <summary>
		/// Fetches an existing WirelessTransmitterInfo object from the database store
		/// </summary>
		/// <returns>The object if it was found in cache or in the database; null otherwise.</returns>
		public static WirelessTransmitterInfo Fetch(uint id)
		{
			// First check to see if the object is already in the cache
			WirelessTransmitterInfo newObject = (WirelessTransmitterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.WirelessTransmitterInfo, id);

			// If it was not in the cache, attempt to find the object on disk
			if (newObject == null)
			{
				newObject = new WirelessTransmitterInfo();
				// Fills the object only if the query returns a row. Otherwise Id keeps its initial
				// value and the HasValidId check below rejects it.
				newObject.DBFetch(id);

				// If the object id is still zero after the fetch, then null is returned
				if (!newObject.HasValidId)
				{
					newObject = null;
				}
				else
				{
					// Add the object to the cache
					ModelInfoController.GetController().ModelInfoObjectCache.Add(newObject);
				}
			}

			// return the reference.
			return newObject;
		}

        /// <summary>
        /// Reads only the first row the query returns; any further rows are ignored.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_WirelessTransmitterInfo", true))
            {
                provider.Add("@WirelessTransmitterInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        /// <summary>
		/// Initializes the object from the database
		/// </summary>
		/// <param name="reader">A data reader positioned on the current row</param>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Id must be set before SetModelInfo and before any button query, because
			// GetWirelessTransmitterButtonInfosForModelInfo passes it as a parameter.
			this.Id = reader.GetNotNullUInt32("WirelessTransmitterInfoID");
			SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        }
        
		#endregion  // Factory Methods
    }
}
