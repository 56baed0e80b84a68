/*
 * Links one alert configuration to one area and, optionally, to one user area alert configuration,
 * and reads and writes that link as a database row. Instances come from Create for new links, or
 * from FetchInternal. FetchInternal checks the pending-delete set and the cache first, and only
 * then fills a bare instance from DBFetch or from a reader it is given. InitializeFromDatabase
 * fills the fields, caches the instance, and then has the area and any user configuration load
 * their association lists. Both ends are kept as lazy references and handed to the association
 * framework as delegates, while the Add, Replace and Remove methods move the link between user
 * configurations that UserAreaAlertConfigurationFlyweightFactory returns.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.AlertFramework;
namespace Belridor.Gulliver.DomainObjects.Alerts
{
    /// <summary>
    /// A class relating the Alert Configuration and Area Object. 
    /// This class is used to assign a configuration to a area and establish an Area AlertConfiguration.
    /// </summary>
    public class AreaAlertConfigurationAssociation: ProjectDomainObjectBase, IAssociationObject<AreaAlertConfigurationAssociation, Area>,
                                                                     IAssociationObject<AreaAlertConfigurationAssociation, UserAreaAlertConfiguration>
    {
        /// <summary>
        /// Name given to every instance, used by the association list as its default item base name
        /// and quoted in the error when a caller tries to set Name.
        /// </summary>
        internal const string AreaAlertConfigurationName = "AreaAlertConfigurationAssociation";
        /// <summary>
        /// Lazy reference to the area. It stays null until the first assignment through
        /// LazyLoadedAssociatedArea, and the getters return null while it is null.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, ProjectDomainObjectBase> associatedArea;
        /// <summary>
        /// Lazy reference to the user area alert configuration. It stays null when the row's
        /// UAAlConfigAssignedToID column is null and nothing has been assigned since.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, ProjectDomainObjectBase> userAreaAlertConfigAssignedTo;

        #region Constants expressing arguments for calls to generic get
        /// <summary>
        /// Column and parameter names shared by InitializeFromDatabase and WriteProperties, so a
        /// row written by one is read back by the other under the same names.
        /// </summary>
        private const string IdPropertyName = "Id";
        private const string ObjectTypePropertyName = "ObjectType";
        private const string DatabaseRevisionPropertyName = "DatabaseRevision";
        private const string ParentTypePropertyName = "ParentType";
        private const string SortOrderPropertyName = "SortOrder";
        private const string AreaAssignedToPropertyName = "AreaAssignedToID";
        private const string UAAlConfigAssignedToIDPropertyName = "UAAlConfigAssignedToID";
        private const string ParentAlertConfigIDPropertyName = "ParentAlertConfigID";
        #endregion Constants

        #region Private Constructor

        // CloneInternalForTemplate constructor
        private AreaAlertConfigurationAssociation(Area areaAssigned, AlertConfiguration parent)
            : base(ObjectType.AreaAlertConfigurationAssociation, AreaAlertConfigurationName, parent)
        {
            // A null area throws here, so the registration below always has an area to register
            // with.
            if (areaAssigned == null)
                throw (new BelridorInvalidArgumentException(I18NStringKey.ObjException_InvalidArg_Null));

            // Adds this new association to the area's own association list, which makes the link
            // visible from the area side.
            areaAssigned.AssignItemInternal(this);
        }

        /// <summary>
        /// Bare constructor used only by FetchInternal; all fields stay unset until
        /// InitializeFromDatabase runs on the instance.
        /// </summary>
        private AreaAlertConfigurationAssociation()
        {
            ObjectType = ObjectType.AreaAlertConfigurationAssociation;
        }
        #endregion

        #region Database Operations

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Change events are off for the whole load, so assigning fields and resolving
            // relations raises no property-change notifications; they are turned back on at the
            // end.
            SuppressEvent = true;

            name = AreaAlertConfigurationName;
            id = GetAreaAlertCongurationAssociationIdFromReader(reader);
            // WhereUsedId is read as a required value, while the template columns below are read
            // with the nullable reader call.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            // Fetch Template Fields
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);

            databaseRevision = reader.GetNotNullUInt16(DatabaseRevisionPropertyName);
            sortOrder = reader.GetNotNullInt32(SortOrderPropertyName);
            // The parent is stored as an id plus AlertConfiguration.Fetch, so the alert
            // configuration is loaded only when the parent is first used.
            SetParent(
                    new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                         reader.GetUInt32(ParentAlertConfigIDPropertyName),
                             AlertConfiguration.Fetch
                        )
                );
            // The instance is marked old and cached before the relation calls below, so any fetch
            // of this id made during those calls finds this instance instead of building a second
            // one.
            MarkOld();
            Cache.GetCache().Add(this);

            // The area column is required; every stored association has an area.
            SetAssignedArea(reader.GetNotNullUInt32(AreaAssignedToPropertyName));
            // A null user configuration id means the association is not assigned to any user, and
            // the user side is not loaded.
            uint? userAlertConfigId = reader.GetUInt32(UAAlConfigAssignedToIDPropertyName);
            if (userAlertConfigId != null)
                SetAssignedUserAreaAlertConfiguration(userAlertConfigId.Value);
            // MarkOld is repeated after the relation calls because those calls work on this
            // already cached instance while it is still being loaded.
            MarkOld();
            SuppressEvent = false;
        }

        /// <summary>
        /// Fetches the user area alert configuration by id and asks it for its association list;
        /// the returned list is not used, so the call is made only for what it does on the fetched
        /// object.
        /// </summary>
        private void SetAssignedUserAreaAlertConfiguration(uint uaacId)
        {
            UserAreaAlertConfiguration userAlertConfiguration = UserAreaAlertConfiguration.Fetch(uaacId);
            userAlertConfiguration.GetAssignedAreaAlertConfigurationAssociations();
        }

        /// <summary>
        /// Same step for the area: fetch it by id and request its association list, discarding the
        /// list itself.
        /// </summary>
        private void SetAssignedArea(uint areaId)
        {
            Area area = Area.Fetch(areaId);
            area.GetAssignedAreaAlertConfigurationAssociations();
        }

        /// <summary>
        /// Left empty: the association owns no child objects that need deleting.
        /// </summary>
        protected override void DeleteDescendants()
        {

        }

        /// <summary>
        /// Deletes this association, and also deletes its user area alert configuration when this
        /// association is the last one that configuration holds.
        /// </summary>
        protected override void DeleteInternal()
        {
            bool isUnassignUserAlertConfig = false;
            UserAreaAlertConfiguration userAreaAlertConfigAssignedTo = null;
            // The count is checked, and the reference saved, before base.DeleteInternal, so the
            // decision reflects the state while this association is still counted. For example, a
            // configuration holding exactly this one association (count 1) is deleted afterwards,
            // while one holding 3 is left alone.
            if (UserAreaAlertConfigAssignedTo != null && UserAreaAlertConfigAssignedTo.GetAssignedAreaAlertConfigurationAssociations().Count == 1)
            {
                isUnassignUserAlertConfig = true;
                userAreaAlertConfigAssignedTo = UserAreaAlertConfigAssignedTo;
            }

            base.DeleteInternal();

            if (isUnassignUserAlertConfig)
            {
                userAreaAlertConfigAssignedTo.Delete(false);
            }
        }

        internal override void WriteProperties(IWriter writer)
        {
            // The Id is written in every state; for a deleted object it is the only value written.
            writer.Write(IdPropertyName, Id);

            if (IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", GetWhereUsedId());
            // Template ids are recalculated from the parent just before they are written, so the
            // written values follow the current parent.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            writer.Write(ObjectTypePropertyName, (ushort)ObjectType);
            writer.Write(DatabaseRevisionPropertyName, DatabaseRevision);
            writer.Write(SortOrderPropertyName, SortOrder);
            // AssociatedArea must be set at this point; associations built through the constructor
            // or loaded from a row always have one.
            writer.Write(AreaAssignedToPropertyName, this.AssociatedArea.Id);
            if (this.UserAreaAlertConfigAssignedTo == null)
            {
                // With no user configuration, the column is written as a null value.
                writer.Write(UAAlConfigAssignedToIDPropertyName, (int?)null);
            }
            else
            {
                writer.Write(UAAlConfigAssignedToIDPropertyName, this.UserAreaAlertConfigAssignedTo.Id);
            }

            // The parent id and parent type both come from BelridorParent, which is the owning
            // alert configuration.
            writer.Write(ParentAlertConfigIDPropertyName, BelridorParent.Id);
            writer.Write(ParentTypePropertyName, (ushort)BelridorParent.ObjectType);
        }

        #endregion
       
        #region Create, Fetch(from cache or db) Methods

        /// <summary>
        /// Internal method to create a new Area Alert configuration Association
        /// </summary>
        /// <param name="area"></param>
        /// <param name="parent"></param>
        internal static AreaAlertConfigurationAssociation Create(Area area, AlertConfiguration parent)
        {
            AreaAlertConfigurationAssociation aracInstance = new AreaAlertConfigurationAssociation(area, parent);
            return aracInstance;
        }

        internal static AreaAlertConfigurationAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        private static AreaAlertConfigurationAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids queued for deletion return null even when the object is still in the cache, so
            // callers must handle a null result.
            if (DeleteManager.IsContained(ObjectType.AreaAlertConfigurationAssociation, id))
            {
                return null;
            }

            // A cache hit is returned as it is, and the reader is not read again for it.
            AreaAlertConfigurationAssociation aracInstance =
                    Cache.GetCache().Get(ObjectType.AreaAlertConfigurationAssociation, id)
                                     as AreaAlertConfigurationAssociation;

            //Not in cache then create a new instance
            if (aracInstance == null)
            {
                aracInstance = new AreaAlertConfigurationAssociation();

                // If no reader was set then create a new one from the database
                if (reader == null)
                {
                    // With no reader, the row is loaded by id. If no row exists, the bare instance
                    // is passed on uninitialized.
                    aracInstance.DBFetch(id);
                }
                else
                {
                    // Create an aracInstance from the reader and initialize it
                    aracInstance.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(aracInstance);
        }

        /// <summary>
        /// Runs the stored procedure for one association id and initializes this instance from the
        /// first row only.
        /// </summary>
        private void DBFetch(uint id)
        {
            using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_AreaAlertConfigAssn"))
            {
                dBProvider.Add("@InpAreaAlertConfigAssnID", id);
                IBelridorDataReader reader = dBProvider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        private static uint GetAreaAlertCongurationAssociationIdFromReader(IBelridorDataReader reader)
        {
            return (uint)(reader.GetUInt32("AreaAlertConfigAssnID"));
        }

        /// <summary>
        /// Load all areaAlertConfigAssn objects in database
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader throws before anything is read.
            if (null == reader)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ObjException_RequiredArg, "reader");
            }

            // The do-while walks every result set in the reader. The first set is read before
            // NextResult is called, so a single-set reader is fully handled too.
            do
            {
                while (reader.Read())
                {
                    //fetch from cache, if not found, initialize from db.
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        /// <summary>
        /// Create a new Area Alert configuration Association
        /// Check if the Association is cached based on the
        /// AreaAlertConfigAssnID , Otherwise create a new Association from 
        /// data base on the reader.
        /// </summary>
        /// <param name="reader"></param>  
        internal static AreaAlertConfigurationAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // id Column name AreaAlertConfigAssnID
            uint id = GetAreaAlertCongurationAssociationIdFromReader(reader);

            return FetchInternal(id, reader);
        }
        #endregion

        #region Lazy Loaded AssociatedArea Property

        /// <summary>
        /// Gets the area assigned to this alert configuration
        /// </summary>
        public Area AssociatedArea
        {
            get
            {
                return LazyLoadedAssociatedArea;
            }
        }

        /// <summary>
        /// Going for Lazy load associated project object because of the following reason
        /// Initializing the object from database increases the time of opening the project.
        /// If we initialize object from DB every user and project object will be created in memory.
        /// However in any instance we would need only one user and project(rate of probability of needing more than one is negligible).        
        /// </summary>
        private Area LazyLoadedAssociatedArea
        {
            // Returns null when no area reference exists, and never creates one on a read.
            get
            {
                // This would help return early instead of creating a new project
                if (associatedArea != null)
                {
                    return associatedArea.Value as Area;
                }

                return null;
            }
            set
            {
                // The first assignment wraps the value in a new reference; later assignments
                // replace its Value and keep the same reference object.
                if (associatedArea == null)
                {
                    associatedArea = new ReferenceLazyLoad<uint, ObjectType, ProjectDomainObjectBase>(value);
                }
                else
                {
                    associatedArea.Value = value;
                }
            }
        }

        /// <summary>
        /// Set the callbacks for the Assosciation Object
        /// </summary>
        /// <param name="callbackMethods">An associationcallback fucntion category object to which the callbacks have to be set</param>
        public void SetAssociationCallback(AssociationCallbackMethods<AreaAlertConfigurationAssociation, Area> callbackMethods)
        {
            // Gives the association framework delegates for reading, setting and loading the area.
            // The unassign delegate is bound to the area present at this call, or to the callbacks
            // object's null delegate when there is no area.
            callbackMethods.SetCallbackMethods(
                    new AssociationBase<AreaAlertConfigurationAssociation, Area>.GetAssignedObjectMethod(GetAssociatedArea),
                    new AssociationBase<AreaAlertConfigurationAssociation, Area>.SetAssignedObjectMethod(SetAssociatedArea),
                    LazyLoadedAssociatedArea != null ? new AssociationBase<AreaAlertConfigurationAssociation, Area>.UnassignObjectMethod(LazyLoadedAssociatedArea.UnassignItemInternal)
                    : callbackMethods.NullUnassignDelegate,
                    new AssociationBase<AreaAlertConfigurationAssociation, Area>.LoadAssignedObjectMethod(LoadAssociatedArea));
        }

        /// <summary>
        /// Gets the associated area
        /// </summary>
        /// <returns>An area</returns>
        private Area GetAssociatedArea()
        {
            return AssociatedArea;
        }

        /// <summary>
        /// Sets the associated Area
        /// </summary>
        /// <param name="area">An area instance to be assigned</param>
        private void SetAssociatedArea(Area area)
        {
            // Assigning the same area again does nothing: no event is raised and the object is not
            // marked dirty.
            if (LazyLoadedAssociatedArea != area)
            {
                LazyLoadedAssociatedArea = area;

                //Raise Event
                RaisePropertyChangeAndMarkDirty("AssociatedArea");
            }
        }

        /// <summary>
        /// Loads the associated area
        /// </summary>
        /// <param name="area">The assigned area</param>
        private void LoadAssociatedArea(Area area)
        {
            // Unlike SetAssociatedArea, this raises no event and leaves the dirty state alone, so
            // it suits restoring an existing link during loading.
            if (LazyLoadedAssociatedArea != area)
            {
                LazyLoadedAssociatedArea = area;
            }
        }
        #endregion

        #region SetPropertyInternal
        /// <summary>
        /// Validates and sets the value passed to the propertyname passed
        /// </summary>
        /// <param name="propertyName">A name of the property of the object being changed</param>
        /// <param name="propertyValue">A value of type object to be assigned to the property</param>    
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // PreValidate runs before the Name check, so business rules see every attempted
            // change, including a rejected Name.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            if (propertyName == "Name")
            {
                // Name is fixed to AreaAlertConfigurationName and can never be changed through the
                // property mechanism; all other properties go to the base class.
                throw new BelridorException(stringManager.GetExceptionString(I18NStringKey.DomainObjectException_InvalidPropertySet, "Name", AreaAlertConfigurationName));
            }
            return base.SetPropertyInternal(propertyName, propertyValue);
        }
        #endregion
          
          #region Lazy Loaded UserAreaAlertConfigAssignedTo Property

        /// <summary>
        /// Gets the User Area Alert configuration assigned to this Association.
        /// </summary>
        public UserAreaAlertConfiguration UserAreaAlertConfigAssignedTo
        {
            get
            {
                return LazyLoadedUserAreaAlertConfigAssignedTo;
            }
        }

        /// <summary>
        /// Going for Lazy load associated project object because of the following reason
        /// Initializing the object from database increases the time of opening the project.
        /// If we initialize object from DB every user and project object will be created in memory.
        /// However in any instance we would need only one user and project(rate of probability of needing more than one is negligible).        
        /// </summary>
        private UserAreaAlertConfiguration LazyLoadedUserAreaAlertConfigAssignedTo
        {
            // Returns null when no user configuration reference exists, and never creates one on a
            // read.
            get
            {
                // This would help return early instead of creating a new user
                if (userAreaAlertConfigAssignedTo != null)
                {
                    return userAreaAlertConfigAssignedTo.Value as UserAreaAlertConfiguration;
                }

                return null;
            }
            set
            {
                // As with the area, the first assignment creates the reference and later ones
                // replace its Value.
                if (userAreaAlertConfigAssignedTo == null)
                {
                    userAreaAlertConfigAssignedTo = new ReferenceLazyLoad<uint, ObjectType, ProjectDomainObjectBase>(value);
                }
                else
                {
                    userAreaAlertConfigAssignedTo.Value = value;
                }
            }
        }

        /// <summary>
        /// Set the callbacks for the Association Object
        /// </summary>
        /// <param name="callbackMethods">An associationcallback function category object to which the callbacks have to be set</param>
        public void SetAssociationCallback(AssociationCallbackMethods<AreaAlertConfigurationAssociation, UserAreaAlertConfiguration> callbackMethods)
        {
            // Same delegate registration as for the area; the unassign delegate is bound to the
            // user configuration present at this call, or to the null delegate when there is none.
            callbackMethods.SetCallbackMethods(
                    new AssociationBase<AreaAlertConfigurationAssociation, UserAreaAlertConfiguration>.GetAssignedObjectMethod(GetAssociatedUserAreaAlertConfig),
                    new AssociationBase<AreaAlertConfigurationAssociation, UserAreaAlertConfiguration>.SetAssignedObjectMethod(SetAssociatedUserAreaAlertConfig),
                    LazyLoadedUserAreaAlertConfigAssignedTo != null ?
                    new AssociationBase<AreaAlertConfigurationAssociation, UserAreaAlertConfiguration>.UnassignObjectMethod(LazyLoadedUserAreaAlertConfigAssignedTo.UnassignItemInternal)
                    : callbackMethods.NullUnassignDelegate,
                    new AssociationBase<AreaAlertConfigurationAssociation, UserAreaAlertConfiguration>.LoadAssignedObjectMethod(LoadAssociatedUserAreaAlertConfig));
        }

        /// <summary>
        /// Gets the associated User Area Alert Config Method
        /// </summary>
        /// <returns>A UserAreaAlertConfig method</returns>
        public UserAreaAlertConfiguration GetAssociatedUserAreaAlertConfig()
        {
            return UserAreaAlertConfigAssignedTo;
        }

        /// <summary>
        /// Sets the associated User Area Alert Config
        /// </summary>
        /// <param name="userAreaAlertConfig">A User Area Alert Config to be assigned</param>
        public void SetAssociatedUserAreaAlertConfig(UserAreaAlertConfiguration userAreaAlertConfig)
        {
            // Public setter that raises a change event for UserAreaAlertConfigAssignedTo and marks
            // the object dirty, but only when the value really changes.
            if (LazyLoadedUserAreaAlertConfigAssignedTo != userAreaAlertConfig)
            {
                LazyLoadedUserAreaAlertConfigAssignedTo = userAreaAlertConfig;

                //Raise Event
                RaisePropertyChangeAndMarkDirty("UserAreaAlertConfigAssignedTo");
            }
        }

        /// <summary>
        /// Loads the associated User Area Alert Configuration
        /// </summary>
        /// <param name="userAreaAlertConfig">The assigned User Area Alert configuration</param>
        private void LoadAssociatedUserAreaAlertConfig(UserAreaAlertConfiguration userAreaAlertConfig)
        {
            // Quiet counterpart used for loading: no event and no dirty mark.
            if (LazyLoadedUserAreaAlertConfigAssignedTo != userAreaAlertConfig)
            {
                LazyLoadedUserAreaAlertConfigAssignedTo = userAreaAlertConfig;
            }
        }
        #endregion
        
        #region User Area Alert Config Assignment Methods

        /// <summary>
        /// Creates or modifies a user area alert configuration and assigns the area alert configuration association to it.
        /// </summary>
        /// <param name="user">The user's user area alert configuration to update</param>
        /// <param name="frequency">The user notification frequency for the alert</param>
        /// <returns>The UserAreaAlertConfiguration that was created or modified to contain this association</returns>
        internal UserAreaAlertConfiguration AddUserAreaAlertConfiguration(User user, UserNotificationFrequency frequency)
        {
            // The factory decides which configuration should hold this association for the user
            // and frequency. Assignment happens only when that differs from the current one, so
            // getting back the already-linked configuration changes nothing.
            UserAreaAlertConfiguration newUaac = UserAreaAlertConfigurationFlyweightFactory.AddUserAreaAlertConfiguration(this, user, frequency);
            if (newUaac != UserAreaAlertConfigAssignedTo)
            {
                newUaac.AssignAreaAlertConfigurationAssociation(this);
            }
            return newUaac;
        }

        /// <summary>
        /// Creates a user area alert configuration and assigns the area alert configuration association to it.
        /// </summary>
        /// <param name="user">The user's user area alert configuration to update</param>
        /// <param name="frequency">The user notification frequency for the alert</param>
        /// <returns>The UserAreaAlertConfiguration that was created to contain this association</returns>
        internal UserAreaAlertConfiguration ReplaceUserAreaAlertConfiguration(User user, UserNotificationFrequency frequency)
        {
            // Same flow as AddUserAreaAlertConfiguration, except that the factory's Replace
            // operation chooses the configuration.
            UserAreaAlertConfiguration newUaac = UserAreaAlertConfigurationFlyweightFactory.ReplaceUserAreaAlertConfiguration(this, user, frequency);
            if (newUaac != UserAreaAlertConfigAssignedTo)
            {
                newUaac.AssignAreaAlertConfigurationAssociation(this);
            }
            return newUaac;
        }

        /// <summary>
        /// Removes the area alert configuration association from a user area alert configuration
        /// </summary>
        /// <param name="user">The user's user area alert configuration to update</param>
        /// <param name="frequency">Optional frequency parameter to remove this area alert config from
        /// a specific user area alert configuration</param>
        /// <returns>The UserAreaAlertConfiguration that contained this association</returns>
        internal UserAreaAlertConfiguration RemoveUserAreaAlertConfiguration(User user, UserNotificationFrequency frequency = UserNotificationFrequency.None)
        {
            // A null result means no configuration should hold this association any more, so it is
            // unassigned from the current one. A different non-null result moves it there. The
            // default frequency of None is passed to the factory as it is.
            UserAreaAlertConfiguration newUaac = UserAreaAlertConfigurationFlyweightFactory.RemoveUserAreaAlertConfiguration(this, user, frequency);
            if (newUaac != UserAreaAlertConfigAssignedTo)
            {
                if (newUaac == null)
                {
                    this.UserAreaAlertConfigAssignedTo.UnassignAreaAlertConfigurationAssociation(this);
                }
                else
                {
                    newUaac.AssignAreaAlertConfigurationAssociation(this);
                }
            }
            return newUaac;
        }

        #endregion
    }
}
