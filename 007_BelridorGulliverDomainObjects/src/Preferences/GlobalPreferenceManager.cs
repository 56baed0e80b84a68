/*
 * Keeps a lazily loaded list of global preferences and answers per-group queries from it.
 * GetManager goes through a static resolver, which by default shares one instance. The list is
 * read from the database on first use. Group queries fill in preferences missing from the
 * database, using product-overridden or default values, and add them to the same list.
 * ClearPreferences drops the list so that the next read reloads it.
 */
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public class GlobalPreferenceManager : IGlobalPreferenceManager
    {
        #region Properties

        /// <summary>
        /// This property is settable, so replacing the resolver changes which manager GetManager
        /// returns from then on.
        /// </summary>
        public static IGlobalPreferenceManagerResolver GlobalPreferenceManagerResolver { get; set; } = new 
        SingletonGlobalPreferenceManagerResolver();

        #endregion

        #region Local variables

        private List<GlobalPreference> allGlobalPrefs;

        #endregion

        #region Methods

        public static IGlobalPreferenceManager GetManager()
        {
            return GlobalPreferenceManagerResolver.ResolveGlobalPreferenceManager();
        }

        public void ClearPreferences()
        {
            if (allGlobalPrefs != null)
            {
                // The list is emptied before the field is dropped. GetAllGlobalPreferenceValues
                // hands out this same instance, so any list a caller still holds becomes empty as
                // well.
                allGlobalPrefs.Clear();
                allGlobalPrefs = null;
            }
        }

        public List<GlobalPreference> GetAllGlobalPreferenceValues()
        {
            if (allGlobalPrefs == null)
            {
                allGlobalPrefs = GlobalPreference.GetAllGlobalPreferenceValuesInternal();
            }
            return allGlobalPrefs;
        }

        public List<GlobalPreference> GetGlobalPreferenceListForGroup(uint groupId)
        {
            List<GlobalPreference> globalPreferenceList = new List<GlobalPreference>();
            // Called only to make sure allGlobalPrefs is loaded, because the loop below reads the
            // field directly.
            GetAllGlobalPreferenceValues();

            foreach (PreferenceInfo prefInfo in PreferenceInfo.GetGroupPreferenceInfo(groupId))
            {
                // SingleOrDefault throws if the list holds two preferences with the same id.
                GlobalPreference pref = allGlobalPrefs.SingleOrDefault(pref => pref.PreferenceInfo.Id == prefInfo.Id);
                if (pref == null)
                {
                    pref = (GlobalPreference)Singleton<PreferenceManager>.Instance.GetPreference(ObjectType.Preference, prefInfo.Id);
                    if (pref == null && GlobalPreference.IsGlobalPreference(prefInfo))
                    {
                        // A product-overridden value takes precedence over the info's default.
                        // Only preferences created here are added to the cached list.
                        object value = Singleton<PreferenceManager>.Instance.ProductOverridenPreferenceValues.ContainsKey(prefInfo.Id) ? 
                                       Singleton<PreferenceManager>.Instance.ProductOverridenPreferenceValues[prefInfo.Id] :
                                          prefInfo.DefaultValue;
                        pref = GlobalPreference.Create(prefInfo,value);
                        allGlobalPrefs.Add(pref);
                    }
                }
                if (pref != null)
                {
                    globalPreferenceList.Add(pref);
                }
            }
            return globalPreferenceList;
        }
        #endregion
    }
}
