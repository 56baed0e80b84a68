/*
 * Represents one preference group read from the reference database and keeps each loaded group in
 * the shared reference-object cache, so repeated lookups by id return the same instance. Groups
 * are created only through the static Fetch methods. The public Fetch queries by id and returns
 * null when no row exists. The private Fetch is fed rows by GetPreferenceCategoryGroups, which
 * lists a category's groups and keeps only those valid for the current product.
 * InitializeFromDatabase fills the fields from a reader row and fetches the parent category at
 * once, while the global and project preference lists are loaded from their managers only on first
 * access.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public class PreferenceGroup : ReferenceInfoObjectBase
    {

        /// <summary>
        /// Null until ChildGlobalPreference is first read; after that it holds whatever list the
        /// global preference manager returned for this group's Id, and ChildProjectPreference
        /// caches its list the same way.
        /// </summary>
        private List<GlobalPreference> childGlobalPreference = null;

        private List<ProjectPreference> childProjectPreference = null;

        private PreferenceCategory parentPreferenceCategory = null;

        private string name;

        /// <summary>
        /// Private so that callers go through Fetch, which checks the cache before building a new
        /// instance.
        /// </summary>
        private PreferenceGroup()
            : base(ReferenceInfoObjectType.PreferenceGroup)
        {
        }

        public List<GlobalPreference> ChildGlobalPreference
        {
            get
            {
                // If the manager returns null, the field stays null and the manager is queried
                // again on every read.
                if (this.childGlobalPreference == null)
                {
                    this.childGlobalPreference = GlobalPreferenceManager.GetManager().GetGlobalPreferenceListForGroup(this.Id);
                }
                return this.childGlobalPreference;
            }
        }

        public List<ProjectPreference> ChildProjectPreference
        {
            get
            {
                if (this.childProjectPreference == null)
                {
                    this.childProjectPreference = ProjectPreferenceManager.GetManager().GetProjectPreferenceListForGroup(this.Id);
                }
                return this.childProjectPreference;
            }
        }

        /// <summary>
        /// Starts from the group type's feature flag. For the GrafikTHybridKeypads type that flag
        /// is ignored, and the answer depends only on whether any model info for the given
        /// preference type is a hybrid keypad.
        /// </summary>
        public bool IsGroupRequired(PreferenceTypes preferenceType)
        {
            bool isGroupRequired = this.Type.IsFeatureFlagEnabled;

            if (this.Type == PreferenceEnumerations.PreferenceGroupType.GrafikTHybridKeypads)
            {
                isGroupRequired = Project.GetAllModelInfoAsPerPreferenceType(preferenceType).Any(modelInfo => modelInfo.IsGrafikTHybridKeypad() == true);
            }

            return isGroupRequired;
        }

        public PreferenceCategory ParentPreferenceCategory
        {
            get { return this.parentPreferenceCategory; }
        }

        public PreferenceEnumerations.PreferenceGroupType Type
        {
            get
            {
                // Recomputed from Id on every read rather than stored, so it changes only when
                // InitializeFromDatabase sets Id.
                return PreferenceEnumerations.PreferenceGroupType.FromCode(this.Id);
            }
        }

        public LoadType PreferenceLoadType
        {
            get
            {
                return PreferenceEnumerations.PreferenceGroupType.PreferenceGroupLoadType(this.Type);
            }
        }

        public string Name
        {
            get { return this.name; }
        }
        private uint sortOrder;

        public uint SortOrder
        {
            get { return this.sortOrder; }
        }

        protected void DBFetch(uint id)
        {
            // Reads at most the first row. If the query returns no row, the object keeps its
            // initial Id, and Fetch detects this through HasValidId.
            using (IDBProvider selProvider = DataAccessManager.NewReferenceInfoProvider("sel_PreferenceGroup", true))
            {
                selProvider.Add("@InpPreferenceGroupID", new uint?(id));
                IBelridorDataReader dataReader = selProvider.ExecuteReader();
                if (dataReader.Read())
                {
                    this.InitializeFromDatabase(dataReader);
                }
            }
        }

        public static PreferenceGroup Fetch(uint id)
        {
            PreferenceGroup preferenceGroup = (PreferenceGroup)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.PreferenceGroup, id);

            if (preferenceGroup == null)
            {
                preferenceGroup = new PreferenceGroup();
                preferenceGroup.DBFetch(id);
                // A missing row leaves the Id invalid, and returning null here keeps such unfilled
                // objects out of the cache.
                if (!preferenceGroup.HasValidId)
                {
                    preferenceGroup = null;
                }
                else
                {
                    ReferenceInfoObjectCache.GetCache().Cache.Add(preferenceGroup);
                }
            }

            return preferenceGroup;
        }

        /// <summary>
        /// Lets GetPreferenceCategoryGroups build a group from the row its own reader is already
        /// on, which avoids a second query per group; a null reader falls back to DBFetch.
        /// </summary>
        private static PreferenceGroup Fetch(uint id, IBelridorDataReader reader)
        {
            PreferenceGroup preferenceGroup = (PreferenceGroup)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.PreferenceGroup, id);

            if (preferenceGroup == null)
            {
                preferenceGroup = new PreferenceGroup();

                if (reader == null)
                {
                    preferenceGroup.DBFetch(id);
                }
                else
                {
                    preferenceGroup.InitializeFromDatabase(reader);
                }

                ReferenceInfoObjectCache.GetCache().Cache.Add(preferenceGroup);
            }

            return preferenceGroup;
        }

        internal static List<PreferenceGroup> GetPreferenceCategoryGroups(uint categoryId)
        {
            List<PreferenceGroup> preferenceGroupsForCategory = new List<PreferenceGroup>();

            try
            {
                using (IDBProvider selProvider = DataAccessManager.NewReferenceInfoProvider("sel_PreferenceCategoryGroups", true))
                {
                    selProvider.Add("@InpPreferenceCategoryID", new uint?(categoryId));
                    IBelridorDataReader dataReader = selProvider.ExecuteReader();
                    while (dataReader.Read())
                    {
                        PreferenceGroup preferenceGroup = PreferenceGroup.Fetch(dataReader.GetNotNullUInt32("PreferenceGroupID"), dataReader);
                        // Compares only against groups already kept, so a repeated group raises
                        // the duplicate error only when its first occurrence passed the product
                        // filter below.
                        if (preferenceGroupsForCategory.Contains(preferenceGroup))
                        {
                            throw new BelridorException(I18NStringKey.GRAFIKEYE_DUPLICATE_RECORD_ERROR);
                        }

                        // Groups whose type is not valid for the current product are still fetched
                        // and cached, but they are left out of the returned list.
                        if (preferenceGroup.Type.IsValidForCurrentProduct)
                        {
                            preferenceGroupsForCategory.Add(preferenceGroup);
                        }
                    }
                }
                return preferenceGroupsForCategory;
            }
            catch (NonBelridorException e)
            {
                // Wraps failures of this exception type in a preferences exception that carries
                // the fetch-error message key.
                throw new BelridorPreferencesException(I18NStringKey.PREFERENCE_FETCH_ERROR_MESSAGE, e);
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("PreferenceGroupID");
            this.name = reader.GetString("PreferenceGroupName");

            // Nullable read: a row with no category leaves ParentPreferenceCategory null instead
            // of failing.
            uint? parentCategoryId = reader.GetUInt32("PreferenceCategoryID");

            if (parentCategoryId != null)
            {
                this.parentPreferenceCategory = PreferenceCategory.Fetch(parentCategoryId.Value);
            }
            this.sortOrder = reader.GetNotNullUInt32("SortOrder");
        }
    }
}
