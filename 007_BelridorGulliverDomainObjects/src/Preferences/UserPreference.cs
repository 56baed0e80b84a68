/*
 * Loads a user's preference from the project database, keeps it in the shared object cache, lets
 * its value be edited and writes it back through an IWriter. Fetch looks in the cache first and
 * reads the database only on a miss. InitializeFromDatabase fills the fields, marks the object old
 * and adds it to the cache, so later fetches of the same id return that instance.
 * LoadAllObjectsFromDB fills the cache from a multi-result reader in one pass. Edits go through
 * SetPropertyInternal, whose dirty marking also flags the whole project unless events are
 * suppressed, and the association list is loaded lazily without leaving either object dirty.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public class UserPreference : PreferenceDomainObjectBase
    {
        /// <summary>
        /// Stays null until UserPreferenceAssociations is first read; go through that property
        /// rather than this field.
        /// </summary>
        private AssociationList<UserPreferenceAssociation, UserPreference> associatedUserPreferenceAssociations;

        /// <summary>
        /// Used only when loading; the fields are filled afterwards by DBFetch or
        /// InitializeFromDatabase.
        /// </summary>
        private UserPreference()
        {
            this.ObjectType = ObjectType.UserPreference;
        }

        private UserPreference(PreferenceInfo prefInfo, object preferenceValue)
            : base(ObjectType.UserPreference, prefInfo, preferenceValue)
        {
        }
    
        internal static UserPreference Create(PreferenceInfo preferenceInfo, object preferenceValue)
        {
            return new UserPreference(preferenceInfo, preferenceValue);
        }

        /// <summary>
        /// Looks in the cache first, then either queries by id (when reader is null) or reads the
        /// reader's current row. Both cached and newly loaded objects pass the HasValidId check,
        /// and one that fails it is returned as null rather than handed out.
        /// </summary>
        private static UserPreference Fetch(uint preferenceId, IBelridorDataReader reader)
        {
            UserPreference result = (UserPreference)Cache.GetCache().Get(ObjectType.UserPreference, preferenceId);

            if (result == null)
            {
                result = new UserPreference();
                if (reader == null)
                {
                    result.DBFetch(preferenceId);
                }
                else
                {
                    result.InitializeFromDatabase(reader);
                }
            }

            if (!result.HasValidId)
            {
                result = null;
            }

            return result;
        }

        internal static UserPreference Fetch(uint userPreferenceID)
        {
            return Fetch(userPreferenceID, null);
        }

        /// <summary>
        /// Reads every row of every result set, since the do/while moves on with NextResult after
        /// each set is drained. The fetched objects are not returned; each one lands in the cache
        /// through InitializeFromDatabase, and a row whose id is already cached is not read again.
        /// Rows whose PreferenceInfo cannot be fetched are skipped.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Miscellaneous_N00003356_MissingRequiredArgument, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    uint preferenceId = reader.GetNotNullUInt32("PreferenceID");
                    PreferenceInfo preferenceInfo = PreferenceInfo.Fetch(reader.GetNotNullUInt32("PreferenceInfoID"));
                    if (preferenceInfo != null)
                    {
                        Fetch(preferenceId, reader);
                    }
                }
            }
            while (reader.NextResult());
        }

        protected override uint GenerateId()
        {
            return IdFetcherWrapper.NextId();
        }

        /// <summary>
        /// The id is always written, and a deleted preference writes nothing else. The value goes
        /// out as its ToString text and is parsed back by type when InitializeFromDatabase loads
        /// it.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write(PropertyNames.Id, this.Id);

            if (!this.IsDeleted)
            {
                writer.Write(PropertyNames.ObjectType, (ushort)this.ObjectType);

                writer.Write("PreferenceInfoID", this.PreferenceInfo.Id);
                writer.Write("PreferenceGroup", this.PreferenceInfo.PreferenceGroup);
                writer.Write("PreferenceName", this.PreferenceInfo.PreferenceName);
                writer.Write("PreferenceValue", PreferenceValue.ToString());
            }
        }

        protected override void DBFetch(PreferenceInfo prefInfo)
        {
        }

        /// <summary>
        /// Queries one row by id; when no row comes back the object is left uninitialized and is
        /// not added to the cache.
        /// </summary>
        protected void DBFetch(uint preferenceId)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("SEL_USERPREFERENCE"))
            {
                dbProvider.Add("PreferenceID", preferenceId);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Name and group are overwritten only when the row holds a non-empty string. The raw value
        /// text is parsed with the value type and enumeration type of the PreferenceInfo named by
        /// the row, so that info must be fetchable. SuppressEvent stays set until MarkOld has run,
        /// so nothing done while loading flags the project as changed.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Set this flag, so as to prevent true marking of the object as dirty while doing object initialization. MarkDirty checks for this flag
            this.SuppressEvent = true;
            this.id = reader.GetNotNullUInt32("PreferenceID");
            string rawPreferenceValue = reader.GetNotNullString("PreferenceValue");
            string name = reader.GetString("PreferenceName");
            if (!string.IsNullOrEmpty(name))
            {
                this.name = name;
            }
            string group = reader.GetString("PreferenceGroup");
            if (!string.IsNullOrEmpty(group))
            {
                this.group = group;

            }
            PreferenceInfo prefInfo = PreferenceInfo.Fetch(reader.GetNotNullUInt32("PreferenceInfoID"));
            this.preferenceValue = PreferenceUtilities.ParsePreferenceValue(rawPreferenceValue, prefInfo.PreferenceValueType, prefInfo.FullEnumerationTypeString, false);
            this.preferenceInfo = prefInfo;
            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Business-rule pre-validation runs before any change, for every property name. The value
        /// held before the change is returned, and names other than PreferenceValue are handled by
        /// the base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object origValue = null;
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case PropertyNames.PreferenceValue:
                    origValue = this.preferenceValue;
                    this.preferenceValue = (string)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(PropertyNames.PreferenceValue);
                    break;
                default:
                    origValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return origValue;
        }

        /// <summary>
        /// Sealed so subclasses cannot skip the project flag. The base dirty marking always runs;
        /// ProjectStatusFlags is marked only when SuppressEvent is false, which keeps database
        /// loads from reporting unsaved changes.
        /// </summary>
        protected sealed override void MarkDirty(bool suppressEvent)
        {
            base.MarkDirty(suppressEvent);

            if (!this.SuppressEvent)
            {
                ProjectStatusFlags.GetInstance.MarkDirty();
            }
        }

        /// <summary>
        /// The argument must be a UserPreferenceAssociation; any other type throws
        /// InvalidCastException at the cast.
        /// </summary>
        internal void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            this.UserPreferenceAssociations.AddItem((UserPreferenceAssociation)itemToAssign);
        }

        internal void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            this.UserPreferenceAssociations.RemoveItem((UserPreferenceAssociation)itemToUnassign);
        }

        internal override void OnBelridorListChanged<C>(ReadOnlyCollection<C> sender, string listName, BelridorListChangedType belridorListChangedType, int index, IDomainObject objectAffected)
        {
        }

        protected override void DeleteInternal()
        {
            this.MarkDeleted();
        }

        /// <summary>
        /// The first read fills the list; later reads return the same list.
        /// </summary>
        private AssociationList<UserPreferenceAssociation, UserPreference> UserPreferenceAssociations
        {
            get
            {
                if (this.associatedUserPreferenceAssociations == null)
                {
                    this.FetchUserPreferenceAssociations();
                }

                return this.associatedUserPreferenceAssociations;
            }
        }

        /// <summary>
        /// Records the dirty and suppression state first, so that building the list, which adds
        /// items, leaves this preference as clean as it was.
        /// </summary>
        private void FetchUserPreferenceAssociations()
        {
            var isDirty = this.IsDirty;
            var suppressEvent = this.SuppressEvent;

            this.SuppressEvent = true;
            this.associatedUserPreferenceAssociations = new AssociationList<UserPreferenceAssociation, UserPreference>(this, "UserPreferenceAssociations");
            // A new preference has nothing saved yet, so it gets only the empty list.
            if (!this.IsNew)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_UserPreferenceAssociationsByUserPreference"))
                {
                    dataProvider.Add("@InpUserPreferenceID", this.Id);
                    IBelridorDataReader reader = dataProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        UserPreferenceAssociation upa = UserPreferenceAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Adding the association may dirty it; its prior state is captured so that
                        // a clean association from the database is set clean again after
                        // AssignItemInternal.
                        var associationisDirty = upa.IsDirty;
                        this.AssignItemInternal(upa);
                        if (!associationisDirty)
                        {
                            upa.MarkClean();
                        }

                        upa.MarkOld();
                    }
                }
            }

            if (!isDirty)
            {
                this.MarkClean();
            }

            // Restores the previous flag instead of clearing it, so a caller that had already
            // suppressed events keeps them suppressed.
            this.SuppressEvent = suppressEvent;
        }

        public ReadOnlyCollection<UserPreferenceAssociation> GetUserPreferenceAssociations()
        {
            return this.UserPreferenceAssociations.GetContents();
        }
    }
}
