/*
 * Holds dual-CCT settings from the catalogue: the channel numbers for the high and low ends of the
 * CCT gradient, and a mixing strategy. A single config can be fetched by ID through the shared
 * ModelInfoObjectCache, or the whole table can be read once into a static list through
 * DualCCTConfigInfoList. The two paths are separate: entries in the static list are built by
 * CreateNew and never added to the cache, so Fetch for the same ID yields a different instance.
 */
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class DualCCTConfigInfo : ModelInfoObjectBase
    {
        /// <summary>
        /// Null until DualCCTConfigInfoList is first read; after that it holds every row and, in
        /// this class, is never reloaded.
        /// </summary>
        private static List<DualCCTConfigInfo> dualCCTConfigInfoList = null;

        private DualCCTConfigInfo() : base(ModelInfoObjectType.DualCCTConfigInfo) { /* Nothing additional */ }

        //Higher end of the gradient - cct courant channel for which cct should be set to high
        public uint CCTHighEnd { get; private set; }

        //Lower end of the gradient - cct courant channel for which cct should be set to low
        public uint CCTLowEnd { get; private set; }

        public CctMixingStrategy CctMixingStrategy { get; private set; }

        public static ReadOnlyCollection<DualCCTConfigInfo> DualCCTConfigInfoList
        {
            get
            {
                if (dualCCTConfigInfoList == null)
                {
                    List<DualCCTConfigInfo> loadedList = new List<DualCCTConfigInfo>();
                    // SEL_DualCCTConfigInfoAll takes no parameters; every returned row becomes one
                    // entry, in the order the query returns them.
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_DualCCTConfigInfoAll", true))
                    {
                        IBelridorDataReader reader = provider.ExecuteReader();

                        while (reader.Read())
                        {
                            loadedList.Add(DualCCTConfigInfo.CreateNew(reader));
                        }
                    }
                    dualCCTConfigInfoList = loadedList;
                }

                // Returned as a read-only view so callers cannot add or remove entries, though the
                // config objects themselves are shared.
                return dualCCTConfigInfoList.AsReadOnly();
            }
        }

        #region CreateNew
        internal static DualCCTConfigInfo CreateNew(IBelridorDataReader reader)
        {
            // Neither the cache nor HasValidId is checked here, and the reader must already be on
            // a row.
            DualCCTConfigInfo newInfo = new DualCCTConfigInfo();
            newInfo.InitializeFromDatabase(reader);

            return newInfo;
        }
        #endregion

        #region Fetch

        public static DualCCTConfigInfo Fetch(uint id)
        {
            DualCCTConfigInfo info = (DualCCTConfigInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.DualCCTConfigInfo, id);

            if (info == null)
            {
                info = new DualCCTConfigInfo();
                info.DBFetch(id);

                // When no valid Id was read, null is returned and nothing is cached.
                if (!info.HasValidId)
                {
                    info = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
                }
            }
            return info;
        }

        #endregion

        #region DBFetch
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_DualCCTConfigInfo", true))
            {
                provider.Add("@CCTConfigInfoID", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("DualCCTConfigInfoID");
            CCTHighEnd = reader.GetNotNullUInt32("CCTChannelHigh");
            CCTLowEnd = reader.GetNotNullUInt32("CCTChannelLow");
            CctMixingStrategy = (CctMixingStrategy)reader.GetNotNullUInt32("CctMixingStrategy");
        }
    }
}
