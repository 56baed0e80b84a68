// =====================================================================================
//  File
//   ProjectPreference.cs
// 
//  Description
//   Contains the ProjectPreference class.
// =====================================================================================

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    /// <summary>
    /// Project Preference
    /// </summary>
    public class ProjectPreference : PreferenceDomainObjectBase
    {
        /// <summary>
        /// Used on the Fetch path, which fills the object afterwards from a data row; the
        /// ObjectType is set here because this path passes no type to the base.
        /// </summary>
        private ProjectPreference() : base()
        {
            ObjectType = Infrastructure.DomainObjectFramework.ObjectType.ProjectPreference;
        }

        private ProjectPreference(PreferenceInfo prefInfo, object preferenceValue)
            : base(Infrastructure.DomainObjectFramework.ObjectType.ProjectPreference, prefInfo, preferenceValue)
        {
        }

        /// <summary>
        /// Save the preferences.
        /// </summary>
        internal static void SavePreferences()
        {
            // Writes project preferences into the project database. The visitor's GetItemList
            // returns the ProjectPreference objects held in the PreferenceManager cache, so only
            // preferences present in that cache are saved.
            PreferenceVisitor preferenceVisitor = new PreferenceVisitor(new DBWriter(DatabaseName.Project));
            preferenceVisitor.Visit(PreferenceTypes.Project);
        }

        /// <summary>
        /// Internal factory method for ProjectPreference class
        /// </summary>
        internal static ProjectPreference Create(PreferenceInfo prefInfo, object preferenceValue)
        {
            return new ProjectPreference(prefInfo, preferenceValue);
        }

        /// <summary>
        /// Factory to fetch Project preference from server.
        /// </summary>
        /// <param name="preferenceInfo">Project PreferenceInfo object.</param>
        /// <param name="reader">If reader is null then get the project preference from SQL; else initialize the object.</param>
        /// <returns>Object of type ProjectPreference.</returns>
        internal static ProjectPreference Fetch(PreferenceInfo preferenceInfo, IBelridorDataReader reader)
        {
            // The cache is checked first; a cached instance is returned as it is, and the reader,
            // if any, is left unused.
            ProjectPreference prefObj = (ProjectPreference)Singleton<PreferenceManager>.Instance.GetPreference(Infrastructure.DomainObjectFramework.ObjectType.ProjectPreference, preferenceInfo.Id);

            if (prefObj == null)
            {
                prefObj = new ProjectPreference();

                if (reader == null)
                {
                    prefObj.DBFetch(preferenceInfo);
                }
                else
                {
                    // The reader must already be positioned on the row for this preference; the
                    // object reads its values from that current row instead of running a query.
                    prefObj.InitializeFromDatabase(reader, preferenceInfo);
                }
            }

            // Applies to cached and newly built objects alike; a query with no row leaves the id
            // invalid, and the caller gets null.
            if (!prefObj.HasValidId)
            {
                prefObj = null;
            }

            return prefObj;
        }

        /// <summary>
        /// Factory to fetch Project Preference from the server.
        /// </summary>
        /// <param name="prefInfo">PreferenceInfo object.</param>
        /// <returns>Object of type ProjectPreference.</returns>
        internal static ProjectPreference Fetch(PreferenceInfo prefInfo)
        {
            return Fetch(prefInfo, reader: null);
        }

        /// <summary>
        /// Reads every row of the project preference table and keeps only ids that also appear in
        /// ProductSpecificPreferenceInfos; ids with no matching info are skipped silently. No
        /// preference objects are built.
        /// </summary>
        public static List<uint> GetAllProjectPreferenceIds()
        {
            List<uint> allPreferenceIds = new List<uint>();
            using (IDBProvider prefDat = DataAccessManager.NewProjectProvider("SEL_PROJPREFERENCEALL"))
            {
                IBelridorDataReader dataReader = prefDat.ExecuteReader();
                while (dataReader.Read())
                {
                    uint preferenceInfoID = dataReader.GetNotNullUInt32("PreferenceID");
                    PreferenceInfo projPrefInfo = PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.FirstOrDefault(p => p.Id == preferenceInfoID);
                    if (projPrefInfo != null)
                    {
                        allPreferenceIds.Add(preferenceInfoID);
                    }
                }
            }

            return allPreferenceIds;
        }

        /// <summary>
        /// Builds objects for all project preferences from one query: each row is handed to Fetch
        /// with the open reader, so no per-preference query runs. The objects returned are not kept
        /// here.
        /// </summary>
        public static void LoadAllProjectPreferenceValues()
        {
            using (IDBProvider prefDat = DataAccessManager.NewProjectProvider("SEL_PROJPREFERENCEALL"))
            {
                IBelridorDataReader dataReader = prefDat.ExecuteReader();
                while (dataReader.Read())
                {
                    uint preferenceInfoID = dataReader.GetNotNullUInt32("PreferenceID");
                    PreferenceInfo projPrefInfo = PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.FirstOrDefault(p => p.Id == preferenceInfoID);
                    if (projPrefInfo != null)
                    {
                        ProjectPreference.Fetch(projPrefInfo, dataReader);
                    }
                }
            }
        }

        /// <summary>
        /// Helper method to get the project preference value.
        /// </summary>
        /// <param name="prefInfo">Project PreferenceInfo object.</param>
        protected override void DBFetch(PreferenceInfo prefInfo)
        {
            uint preferenceInfoId = prefInfo.Id;

            using (var GDRdr = DataAccessManager.NewProjectProvider("sel_ProjPreference"))
            {
                // Queries by PreferenceID on the project database; if no row comes back, the
                // object is left as constructed and Fetch turns it into null.
                GDRdr.Add("PreferenceID", preferenceInfoId);

                IBelridorDataReader dataReader = GDRdr.ExecuteReader();
                if (dataReader.Read())
                {
                    InitializeFromDatabase(dataReader, prefInfo);
                }
            }
        }

        /// <summary>
        /// Virtual method to be extended from DomainObjectBase.
        /// </summary>
        protected sealed override void MarkDirty(bool suppressEvent)
        {
            // The base call runs first. Then, unless SuppressEvent is set, the project-wide status
            // flag is also marked dirty, so an edited preference counts as an unsaved project
            // change.
            base.MarkDirty(suppressEvent);

            if (!SuppressEvent)
            {
                Infrastructure.ProjectStatusFlags.GetInstance.MarkDirty();
            }
        }

        /// <summary>
        /// Virtual method to add object to the PreferenceManager cache
        /// </summary>
        protected override void AddInCache()
        {
            // Registers this instance in the shared PreferenceManager cache, the same cache that
            // Fetch looks in first.
            Singleton<PreferenceManager>.Instance.AddPreference(this);
        }
    }
}
