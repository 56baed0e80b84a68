/*
 * Gives callers one shared project preference manager and caches the project's preference values
 * for reuse. GetManager asks the settable resolver; its default holds a single implementation
 * instance, so every caller sees the same cached list unless the resolver is replaced. The
 * implementation loads all project preferences once on first use and keeps them until
 * ClearPreferences. It builds group views by matching each global preference in a group to a
 * project value, falling back to a new one made from the global value.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public static class ProjectPreferenceManager
    {
        public static IProjectPreferenceManager GetManager() => ProjectPreferenceManagerResolver.ResolveProjectPreferenceManager();

        /// <summary>
        /// Replacing this resolver changes what every later GetManager call returns; an instance
        /// obtained before the swap keeps its own cache.
        /// </summary>
        public static IProjectPreferenceManagerResolver ProjectPreferenceManagerResolver { get; set; } = new SingletonProjectPreferenceManagerResolver();
    }

    public class SingletonProjectPreferenceManagerResolver : IProjectPreferenceManagerResolver
    {
        private readonly ProjectPreferenceManagerImplementation projectPreferenceManagerImplementation = new ProjectPreferenceManagerImplementation();

        public IProjectPreferenceManager ResolveProjectPreferenceManager() => projectPreferenceManagerImplementation;
    }

    /// <summary>
    /// Manager class for project preferences.
    /// </summary>
    public class ProjectPreferenceManagerImplementation : IProjectPreferenceManager
    {
        /// <summary>
        /// Null means not loaded yet; an empty list means loaded with no matching rows.
        /// </summary>
        private List<ProjectPreference> allProjectPrefs;

        public void ClearPreferences()
        {
            if (this.allProjectPrefs != null)
            {
                this.allProjectPrefs.Clear();
                // Setting the field to null, not just emptying it, makes the next
                // GetAllProjectPreferenceValues call query the database again.
                this.allProjectPrefs = null;
            }
        }

        /// <summary>
        /// Fetch all project preference values from the DB.  The result is cached locally until ClearPreferences() is called.
        /// </summary>
        /// <returns>List of all preferences.</returns>
        public List<ProjectPreference> GetAllProjectPreferenceValues()
        {
            if (this.allProjectPrefs == null)
            {
                List<ProjectPreference> loadedPrefs = new List<ProjectPreference>();
                using (IDBProvider prefDat = DataAccessManager.NewProjectProvider("SEL_PROJPREFERENCEALL"))
                {
                    IBelridorDataReader dataReader = prefDat.ExecuteReader();
                    while (dataReader.Read())
                    {
                        uint preferenceInfoID = dataReader.GetNotNullUInt32("PreferenceID");
                        PreferenceInfo projPrefInfo = PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.FirstOrDefault(p => p.Id == preferenceInfoID);
                        if (projPrefInfo != null)
                        {
                            // Fetch reads from the reader's current row, so each object is built
                            // without a second query; a preference already in the
                            // PreferenceManager cache is reused instead.
                            loadedPrefs.Add(ProjectPreference.Fetch(projPrefInfo, dataReader));
                        }
                    }
                }

                this.allProjectPrefs = loadedPrefs;
            }

            return this.allProjectPrefs;
        }

        public List<ProjectPreference> GetProjectPreferenceListForGroup(uint groupId)
        {
            List<ProjectPreference> prefList = new List<ProjectPreference>();

            // First, fetch and cache the preferences from the DB.
            this.GetAllProjectPreferenceValues();

            // For every global preference in the given group, find the associated project preference
            // (or make a new project preference if it doesn't exist).
            List<GlobalPreference> globalPreference = GlobalPreferenceManager.GetManager().GetGlobalPreferenceListForGroup(groupId);
            foreach (GlobalPreference globalPref in globalPreference)
            {
                // SingleOrDefault throws if the list holds two entries with the same preference
                // id.
                ProjectPreference newPref = allProjectPrefs.Where(pref => pref.PreferenceInfo.Id == globalPref.Id).SingleOrDefault();
                if (newPref == null)
                {
                    newPref = (ProjectPreference)Singleton<PreferenceManager>.Instance.GetPreference(Infrastructure.DomainObjectFramework.ObjectType.ProjectPreference, globalPref.Id);
                    if (newPref == null)
                    {
                        // Built from the global preference's info and value; this new object is
                        // returned but not added to allProjectPrefs.
                        newPref = ProjectPreference.Create(globalPref.PreferenceInfo, globalPref.PreferenceValue);
                    }
                }

                prefList.Add(newPref);
            }

            return prefList;
        }
    }
}
