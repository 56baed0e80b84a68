/*
 * Keeps a single shared map from each preference info type to the model info ids that carry it,
 * built from one query on first access. The property creates the empty dictionary and then calls
 * DBFetch, whose reader InitializeFromDatabase walks to group model ids under their preference
 * type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class UnlockDeviceData : Singleton<UnlockDeviceData>
    {
        /// <summary>
        /// Defines a mapping beetween a Preference info type and a list of ModelInfoIds
        /// </summary>
        Dictionary<PreferenceInfoType, List<uint>> preferenceInfoModelInfoMap;
        private readonly object preferenceInfoModelInfoMapLock = new object();
        #region Ctor
        private UnlockDeviceData()
        {

        }
        #endregion Ctor

        #region Properties

        public IDictionary<PreferenceInfoType, List<uint>> PreferenceInfoModelInfoMap
        {
            get
            {
                // The dictionary must exist before DBFetch, because InitializeFromDatabase adds
                // into it; after a successful first load the map is never reloaded.
                lock (this.preferenceInfoModelInfoMapLock)
                {
                    if (this.preferenceInfoModelInfoMap is null)
                    {
                        this.preferenceInfoModelInfoMap = new Dictionary<PreferenceInfoType, List<uint>>();
                        try
                        {
                            DBFetch();
                        }
                        catch
                        {
                            this.preferenceInfoModelInfoMap = null;
                            throw;
                        }
                    }
                    // The dictionary and its lists are returned as they are, so a caller's edits
                    // change the shared data.
                    return this.preferenceInfoModelInfoMap;
                }
            }
        }

        #endregion Properties

        #region Database Methods
        private void DBFetch()
        {
            using (IDBProvider providerPref = DataAccessManager.NewModelInfoProvider("Fetch_ModelInfoToPreferenceInfoMap"))
            {
                IBelridorDataReader reader = providerPref.ExecuteReader();
                InitializeFromDatabase(reader);
            }
        }
        #endregion Database Methods

        #region Helper Methods
        /// <summary>
        /// Reads the contents of a data reader in order to populate the 
        /// mapping between preference info types and model info ids.
        /// </summary>
        /// <param name="reader">The database reader from which the mapping 
        /// will be populated.</param>
        private void InitializeFromDatabase(IBelridorDataReader reader)
        {

            while (reader.Read())
            {
                uint modelInfoId = reader.GetNotNullUInt32("ModelInfoId");
                PreferenceInfoType preferenceInfoId = (PreferenceInfoType)reader.GetNotNullInt32("PreferenceInfoId");

                // The list is created the first time a preference type appears; rows (model 10,
                // type A), (11, A) and (10, B) leave the map as A: [10, 11] and B: [10].
                if (!preferenceInfoModelInfoMap.ContainsKey(preferenceInfoId))
                {
                    List<uint> newList = new List<uint>();
                    preferenceInfoModelInfoMap.Add(preferenceInfoId, newList);
                }
                // Duplicates are not filtered, so a repeated row adds the same model id twice.
                preferenceInfoModelInfoMap[preferenceInfoId].Add(modelInfoId);
            }
        }
        #endregion Helper Methods
    }

}
