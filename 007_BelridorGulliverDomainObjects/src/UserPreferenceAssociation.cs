/*
 * Represents one link from a user to a user preference, either loaded from project-database rows
 * or created in memory for a user. Every load goes through FetchInternal, which returns null for
 * ids pending deletion, reuses a cached instance, or builds a new one from a reader row or a fetch
 * by id. InitializeFromDatabase fills it with events suppressed, resolves the preference by id,
 * marks it old and caches it. The preference sits in a lazy reference that the association
 * framework reaches through the callbacks registered in SetAssociationCallback.
 */
using System;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public class UserPreferenceAssociation: ProjectDomainObjectBase, IAssociationObject<UserPreferenceAssociation, UserPreference>
    {
        #region Constructors

        private UserPreferenceAssociation()
        {
            ObjectType = ObjectType.UserPreferenceAssociation;
        }

        /// <summary>
        /// Reached only through Create; the new association is handed to the preference's
        /// AssignItemInternal, and the user is passed to the base constructor.
        /// </summary>
        private UserPreferenceAssociation(UserPreference userPreference, User user)
            : base(ObjectType.UserPreferenceAssociation, DefaultName, user)
        {
            userPreference.AssignItemInternal(this);
        }

        #endregion
        /// <summary>
        /// Casts the parent directly to User, so a parent of another type throws
        /// InvalidCastException.
        /// </summary>
        public User UserBase
        {
            get { return (User)BelridorParent; }
        }

  #region Properties

  /// <summary>
  /// Null until a preference is first assigned; the first assignment creates the lazy reference and
  /// later ones replace its value.
  /// </summary>
  public UserPreference LazyLoadedAssociatedUserPreference
{
    get
    {
        if (associatedUserPreference != null)
        {
            return associatedUserPreference.Value; ;
        }
        else
            return null;
    }
    set
    {
        if (associatedUserPreference == null)
        {
            associatedUserPreference = new ReferenceLazyLoad<uint, ObjectType, UserPreference>(value);
        }
        else
        {
            associatedUserPreference.Value = value;
        }
    }
}

public UserPreference AssociatedUserPreference
{
    get { return GetAssociatedUserPreference(); }
}

  #endregion

        #region Methods

  internal static UserPreferenceAssociation Create(UserPreference userPreference, User user)
{
    return new UserPreferenceAssociation(userPreference, user);
}
         /// <summary>
         /// Walks every result set in the reader, not just the first, turning each row into a
         /// cached association; a null reader throws.
         /// </summary>
         public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18N.I18NStringKey.BUSINESS_OBJECT_CONSTRUCTOR_NULL_READER, "reader");
            }

            while (true)
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }

                if (!reader.NextResult())
                    break;
            }
        }

  internal static UserPreferenceAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
  {           

      return FetchInternal(GetUserPreferenceAssociationIdFromReader(reader), reader);           
  }

  /// <summary>
  /// Takes .Value of a nullable column read, so a row with a null UserPreferenceAssociationID
  /// throws.
  /// </summary>
  public static uint GetUserPreferenceAssociationIdFromReader(IBelridorDataReader reader) 
        {
            return reader.GetUInt32("UserPreferenceAssociationID").Value;
        }
        
        /// <summary>
        /// Looks up by id alone: the cache first, then a database query when the id is not cached.
        /// </summary>
        public static UserPreferenceAssociation Fetch(uint id)
        {            
            return FetchInternal(id, null);           
        }

  public override object SetPropertyInternal(string propertyName, object propertyValue)
{
    // Business rules run before the Name check, so they also see Name assignments, which then
    // always throw because the name stays DefaultName.
    BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

    if (propertyName == "Name")
    {
        throw new BelridorException(stringManager.GetExceptionString(I18N.I18NStringKey.ATTEMPT_TO_SET_PROPERTY_ON_OBJECT_NO_EFFECT, "Name", "UserPreferenceAssociation"));
    }
    else
    {
        return base.SetPropertyInternal(propertyName, propertyValue);
    }

}

        private void SetAssociatedUserPreference(uint userPreferenceId)
        {
            UserPreference userPreference = UserPreference.Fetch(userPreferenceId);
            SetAssociatedUserPreference(userPreference);
        }

  private void SetAssociatedUserPreference(UserPreference userPreference)
{            

    // Only a different preference, compared with Object.Equals so nulls are handled, replaces the
    // value, raises a change for AssociatedUserPreference and marks the object dirty.
    if (!Object.Equals(this.LazyLoadedAssociatedUserPreference, userPreference))
    {
        this.LazyLoadedAssociatedUserPreference = userPreference;
        RaisePropertyChangeAndMarkDirty("AssociatedUserPreference");
    }
}

        private UserPreference GetAssociatedUserPreference()
        {           
            return LazyLoadedAssociatedUserPreference;
        }

        /// <summary>
        /// Sets the preference without the change event or dirty marking; this is the loader
        /// registered with the association framework.
        /// </summary>
        private void LoadAssociatedUserPreference(UserPreference userPreference)
        { 
            LazyLoadedAssociatedUserPreference = userPreference;            
        }

  protected override void InitializeFromDatabase(IBelridorDataReader reader)
  {
      // Events stay suppressed until every field is set and the object is cached.
      this.SuppressEvent = true;

      id = GetUserPreferenceAssociationIdFromReader(reader);

      this.name = DefaultName;

      SetParent(ObjectType.User, reader.GetUInt32("ParentId"));

      // SortOrder may be null in the row, in which case the field keeps its current value.
      if (reader.GetInt32("SortOrder").HasValue)
      {
          this.sortOrder = reader.GetInt32("SortOrder").Value;
      }

      uint? userPreferenceId = reader.GetUInt32("UserPreferenceId");
      // WhereUsedId is read with GetNotNullUInt32, while UserPreferenceId may be null, leaving the
      // association without a preference.
      uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
      SetWhereUsed(whereUsedId);

      if (userPreferenceId != null)
          SetAssociatedUserPreference(userPreferenceId.Value);

      // Runs after SetAssociatedUserPreference, which marks the object dirty when the preference
      // changes.
      this.MarkOld();

      // Added to the cache only after all fields are set, so a lookup by id returns a fully
      // initialized instance.
      Cache.GetCache().Add(this);

      this.SuppressEvent = false;

  }
        
        public override void CompileProcessorsToTransferTo()
        {
            // Only an association that has a preference adds its id to ObjectToProcessorMap.
            if (AssociatedUserPreference != null)
                ObjectToProcessorMap.Add(this.Id);
        }

        #endregion

        #region Private methods

  private static UserPreferenceAssociation FetchInternal(uint id, IBelridorDataReader reader)
  {
      // An id pending deletion yields null rather than a new object.
      if (DeleteManager.IsContained(ObjectType.UserPreferenceAssociation, id))
      {
          return null;
      }

      UserPreferenceAssociation userPreferenceAssociation = (UserPreferenceAssociation)Cache.GetCache().Get(ObjectType.UserPreferenceAssociation, id);

      if (userPreferenceAssociation == null)
      {
          userPreferenceAssociation = new UserPreferenceAssociation();

          // With no reader the row is queried by id; if the query returns no row, the object is
          // left uninitialized and still passed to ValidateAndReturn.
          if (reader == null)
              userPreferenceAssociation.DBFetch(id);
          else
              userPreferenceAssociation.InitializeFromDatabase(reader);
      }
     
      return ValidateAndReturn<UserPreferenceAssociation>(userPreferenceAssociation);
  }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_UserPreferenceAssociation"))
            {
                provider.Add("@InpUserPreferenceAssociationID", id);
                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            // A deleted association writes only its Id.
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ObjectType", this.ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                if (AssociatedUserPreference != null)
                {
                    writer.Write("UserPreferenceId", AssociatedUserPreference.Id);
                }
                else
                {
                    // A missing preference is written as a null int?.
                    writer.Write("UserPreferenceId", default(int?));
                }
                writer.Write("SortOrder", SortOrder);
            }
        }

    /// <summary>
    /// Overridden to do nothing when this association is deleted.
    /// </summary>
    protected override void DeleteDescendants()
    {
    }     


    #region IDeleteAssociation Members

    /// <summary>
    /// Registers the getter, the setter that raises change events, the framework's null unassign
    /// delegate and the event-free loader with the association framework.
    /// </summary>
    void IAssociationObject<UserPreferenceAssociation, UserPreference>.SetAssociationCallback(AssociationCallbackMethods<UserPreferenceAssociation, UserPreference> callbackMethods)
    {
        callbackMethods.SetCallbackMethods(
            new AssociationBase<UserPreferenceAssociation, UserPreference>.GetAssignedObjectMethod(GetAssociatedUserPreference),
            new AssociationBase<UserPreferenceAssociation, UserPreference>.SetAssignedObjectMethod(SetAssociatedUserPreference),
            callbackMethods.NullUnassignDelegate,
            new AssociationBase<UserPreferenceAssociation, UserPreference>.LoadAssignedObjectMethod(LoadAssociatedUserPreference));
    }

    #endregion

    protected override void SetParent(ObjectType parentObjectType, uint? parentID)
    {            
        // Ignores parentObjectType and always resolves the parent lazily through User.Fetch.
        SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, User.Fetch));
    }
    #endregion

  #region Data Members

  /// <summary>
  /// Lazy reference to the preference; stays null until the first assignment.
  /// </summary>
  private ReferenceLazyLoad<uint, ObjectType, UserPreference> associatedUserPreference;

  /// <summary>
  /// Fixed name for every association; SetPropertyInternal rejects any change to Name.
  /// </summary>
  private const string DefaultName = "DefaultName";
  #endregion
}

}
