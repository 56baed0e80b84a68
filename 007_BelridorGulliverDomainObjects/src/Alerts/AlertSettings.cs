/*
 * Holds one project's alert notification schedule and the user who gets the alert mails as a
 * domain object, and moves it to and from the project database. A new object comes from Create,
 * which sets the default times and days and adds one configuration for every alert type except
 * None. A stored object is rebuilt by FetchInternal, which checks the delete list and then the
 * cache before it reads a row through InitializeFromDatabase. Schedule values change only through
 * SetProperty, which ends in SetPropertyInternal, where each value is pre-validated, compared with
 * the old value and marked dirty. The user is linked through the association callbacks rather than
 * a setter, and WriteProperties writes the current state back.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    /// <summary>
    /// AlertSettings domain object that contains the following,
    /// <para>1. Collection of Alert Configurations.</para>
    /// <para>2. Notification time for Alerts, which are to be triggered after a day, a week and a month.</para>
    /// <para>3. User reference to whom alert mail is to be sent</para>
    /// </summary>
    public class AlertSettings : ProjectDomainObjectBase, IAssociationObject<AlertSettings, User>
    {
        #region Constants

        /// <summary>
        /// Alert settings domain object name.
        /// </summary>
        private const string ALERT_SETTINGS_NAME = "AlertSettings";

        /// <summary>
        /// OnceADayNotificationTime Property Name
        /// </summary>
        private const string OnceADayNotificationTimePropertyName = "OnceADayNotificationTime";

        /// <summary>
        /// Weekly Notification Time property name
        /// </summary>
        private const string OnceAWeekNotificationTimePropertyName = "OnceAWeekNotificationTime";

        /// <summary>
        /// Weekly notification day property name
        /// </summary>
        private const string OnceAWeekNotificationDayPropertyName = "OnceAWeekNotificationDay";

        /// <summary>
        /// Monthly Notification Time Property Name
        /// </summary>
        private const string OnceAMonthNotificationTimePropertyName = "OnceAMonthNotificationTime";

        /// <summary>
        /// Monthly Notification Date Property Name
        /// </summary>
        private const string OnceAMonthNotificationDayPropertyName = "OnceAMonthNotificationDay";

        /// <summary>
        /// User assigned to property to which alert will be sent.
        /// </summary>
        private const string UserAssignedToProperty = "UserAssignedTo";

        /// <summary>
        /// User assigned to column ID name
        /// </summary>
        private const string UserAssignedToIDColumnName = "UserAssignedToID";

        // Base class property names
        private const string IdPropertyName = "Id";
        private const string ObjectTypePropertyName = "ObjectType";
        private const string DatabaseRevisionPropertyName = "DatabaseRevision";
        private const string ParentTypePropertyName = "ParentType";
        private const string ParentProjectIdPropertyName = "ParentProjectID";
        private const string SortOrderPropertyName = "SortOrder";

        /// <summary>
        /// Default date of the month for monthly mails; it lies inside the 1 to 31 range that is
        /// enforced on OnceAMonthNotificationDay.
        /// </summary>
        public const byte DefaultNotificationDay = 1;
        /// <summary>
        /// Lower and upper bounds that the static constructor registers for
        /// OnceAMonthNotificationDay, so 0 and 32 are outside the range and 31 is inside it.
        /// </summary>
        private const byte MinValueOfDay = 1;
        private const byte MaxValueOfDay = 31;
        /// <summary>
        /// Starting value that the creating constructor gives to all three notification times.
        /// </summary>
        public const UInt16 DefaultNotificationTime = 60;

        /// <summary>
        /// Cast to an I18NStringKey and handed to the range rule as its error message key.
        /// </summary>
        private const int ErrorMessageStringID = 21156;

        #endregion Constants

        #region Members

        /// <summary>
        /// <para>Alert configurations container that contains the settings of each alert</para>
        /// All the alert configurations will be fetched during db fetch.
        /// It is used generally to determine which alert is configured and used to trigger the alert.
        /// The alerts can be configured once using CG and can be used throughout the project.
        /// </summary>
        private AlertConfigurationList childAlertConfigurations;

        /// <summary>
        /// Stores the timer value of alerts, which are to be triggered once a day.
        /// </summary>
        private UInt16 onceADayNotificationTime;

        /// <summary>
        /// Stores the timer value of alerts, which are to be triggered once a week.
        /// </summary>
        private UInt16 onceAWeekNotificationTime;

        /// <summary>
        /// Stores the timer value of alerts, which are to be triggered once a month.
        /// </summary>
        private UInt16 onceAMonthNotificationTime;

        /// <summary>
        /// Stores the day on when the weekly alert emails must be sent
        /// </summary>
        private DayOfWeek onceAWeekNotificationDay;

        /// <summary>
        /// Stores the date on when the monthly alert emails must be sent
        /// </summary>
        private byte onceAMonthNotificationDay;

        /// <summary>
        /// User, to which the alert notification shall be sent.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, User> userAssignedTo;

        #endregion Members

        /// <summary>
        /// Runs once per type, before the first instance or static member is used, so the range
        /// rule is registered before any property can be set.
        /// </summary>
        static AlertSettings()
        {
            // Keys the 1 to 31 byte range rule to this type and the monthly day property name;
            // this is the same pair that SetPropertyInternal passes to PreValidate.
            RangeValidationRules<byte>.Create(typeof(AlertSettings), AlertSettings.OnceAMonthNotificationDayPropertyName, (I18NStringKey)AlertSettings.ErrorMessageStringID, AlertSettings.MinValueOfDay, AlertSettings.MaxValueOfDay);
        }


        #region Methods
        /// <summary>
        /// Creates a new Alert Settings
        /// </summary>
        private AlertSettings(string name, Project belridorParent)
            : base(ObjectType.AlertSettings, ALERT_SETTINGS_NAME, belridorParent)
        {
            // Enum.GetValues gives every declared AlertTypes value, so adding a member to that
            // enum also adds a configuration to every newly created settings object.
            foreach (AlertTypes alertType in Enum.GetValues(typeof(AlertTypes)))
            {
                // None is skipped, so a new object has no configuration for it, and
                // GetAlertConfigurationFor(None) returns null on such an object.
                if (alertType != AlertTypes.Unknown)
                {
                    this.AddNewAlertConfiguration(alertType);
                }
            }

            // These assignments go straight to the fields rather than through the properties, so
            // no change event fires and no pre-validation runs while the object is being built.
            this.onceADayNotificationTime = AlertSettings.DefaultNotificationTime;
            this.onceAWeekNotificationTime = AlertSettings.DefaultNotificationTime;
            this.onceAMonthNotificationTime = AlertSettings.DefaultNotificationTime;

            // Weekly mails default to Monday, which is stored as byte 1 because DayOfWeek counts
            // from Sunday as 0.
            this.onceAWeekNotificationDay = DayOfWeek.Monday;
            this.onceAMonthNotificationDay = AlertSettings.DefaultNotificationDay;
        }

        /// <summary>
        /// Private default constructor
        /// Used while loading an object from database to avoid unnecessary computation done in the constructor above
        /// </summary>
        private AlertSettings()
        {
            // Creates no configurations and sets no defaults; every other field is filled later by
            // InitializeFromDatabase or DBFetch.
            this.ObjectType = ObjectType.AlertSettings;
        }

        /// <summary>
        /// Object is created on demand only.
        /// </summary>
        /// <param name="name">Domain Object name</param>
        /// <param name="project">Parent project of this object</param>
        /// <returns>Newly created object</returns>
        internal static AlertSettings Create(string name, Project project)
        {
            // Only this factory and FetchInternal can make instances, because both constructors
            // are private.
            return new AlertSettings(name, project);
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets/Sets the time of day at which the notification for alarms triggered (or) ignored for atleast 24 hours must be sent
        /// </summary>
        public UInt16 OnceADayNotificationTime
        {
            get
            {
                return this.onceADayNotificationTime;
            }

            set
            {
                // Routes the change through the base class SetProperty; the shown override that
                // handles the property name is SetPropertyInternal, which validates the value,
                // stores it and marks the object dirty.
                SetProperty(AlertSettings.OnceADayNotificationTimePropertyName, value);
            }
        }

        /// <summary>
        /// Gets/Sets the day of week at which the notification for alarms triggered (or) ignored for atleast 24 hours must be sent
        /// </summary>
        public DayOfWeek OnceAWeekNotificationDay
        {
            get
            {
                return this.onceAWeekNotificationDay;
            }

            set
            {
                SetProperty(AlertSettings.OnceAWeekNotificationDayPropertyName, value);
            }
        }

        /// <summary>
        /// Gets/Sets the time of day at which the notification for alarms triggered (or) ignored for atleast 7 days must be sent
        /// </summary>
        public UInt16 OnceAWeekNotificationTime
        {
            get
            {
                return this.onceAWeekNotificationTime;
            }

            set
            {
                SetProperty(AlertSettings.OnceAWeekNotificationTimePropertyName, value);
            }
        }

        /// <summary>
        /// Gets/Sets the date of month at which the notification for alarms triggered (or) ignored for atleast 30 days must be sent
        /// </summary>
        public byte OnceAMonthNotificationDay
        {
            get
            {
                return this.onceAMonthNotificationDay;
            }

            set
            {
                SetProperty(AlertSettings.OnceAMonthNotificationDayPropertyName, value);
            }
        }

        /// <summary>
        /// Gets/Sets the time of day at which the notification for alarms triggered (or) ignored for atleast a month must be sent
        /// </summary>
        public UInt16 OnceAMonthNotificationTime
        {
            get
            {
                return this.onceAMonthNotificationTime;
            }

            set
            {
                SetProperty(AlertSettings.OnceAMonthNotificationTimePropertyName, value);
            }
        }

        /// <summary>
        /// Retrieves all the child alert configurations.
        /// </summary>
        public ReadOnlyCollection<AlertConfiguration> GetChildAlertConfigurations()
        {
            // Reading ChildAlertConfigurations creates and fetches the list on first use, so this
            // call can hit the database once.
            return this.ChildAlertConfigurations.GetContents();
        }

        /// <summary>
        /// Gets the user assigned (who are shown in User Assignment dialog)
        /// </summary>
        public User UserAssignedTo
        {
            get
            {
                // Returns null when no user reference has been set yet.
                return this.LazyLoadedAssociatedUser;
            }
        }
        #endregion Properties

        #region Lazy load
        /// <summary>
        /// Gets the alert configurations, which are associated with the 
        /// AlertSettings domain object.
        /// All the alert configurations will be fetched during db fetch.
        /// It is used generally to determine which alert is configured and used to trigger the alert.
        /// </summary>
        private AlertConfigurationList ChildAlertConfigurations
        {
            get
            {
                // The list is built and fetched only once; later calls reuse the same instance,
                // including the configurations that were added in memory.
                if (this.childAlertConfigurations == null)
                {
                    // The list receives this object as its owner along with the name
                    // "ChildAlertConfigurations".
                    this.childAlertConfigurations = new AlertConfigurationList(this, "ChildAlertConfigurations");
                    this.childAlertConfigurations.Fetch();
                }
                return this.childAlertConfigurations;
            }
        }

        /// <summary>
        /// Gets/Sets the UserAssignedTo property value
        /// </summary>
        private User LazyLoadedAssociatedUser
        {
            get
            {
                // The reference stays null until a user is first set, so a missing wrapper means
                // that no user is assigned.
                if (userAssignedTo != null)
                {
                    return this.userAssignedTo.Value;
                }
                return null;
            }
            set
            {
                // Reuses the existing wrapper, so a null value is kept inside it rather than
                // dropping the wrapper itself.
                if (userAssignedTo != null)
                {
                    userAssignedTo.Value = value;
                }
                else
                {
                    // This wrapper is made from the user object alone, with no id or loader,
                    // unlike the parent reference that InitializeFromDatabase builds.
                    userAssignedTo = new ReferenceLazyLoad<UInt32, ObjectType, User>(value);
                }
            }
        }
        #endregion Lazy load


        #region IAssociationObject Members
        /// <summary>
        /// Sets up the association delegates.
        /// </summary>
        void IAssociationObject<AlertSettings, User>.SetAssociationCallback(
            AssociationCallbackMethods<AlertSettings, User> callbackMethods)
        {
            // Hands the association framework getter, setter, unassign and load delegates for the
            // user link. The unassign delegate is chosen now: if no user is set, it is the
            // framework's null delegate; otherwise it is bound to the UnassignItemInternal of the
            // user that is assigned at this moment, and a later change of user does not rebind it.
            callbackMethods.SetCallbackMethods(
            new AssociationBase<AlertSettings, User>.GetAssignedObjectMethod(GetAssociatedUser),
            new AssociationBase<AlertSettings, User>.SetAssignedObjectMethod(SetAssociatedUser),
            (LazyLoadedAssociatedUser == null) ? callbackMethods.NullUnassignDelegate : UserAssignedTo.UnassignItemInternal,
            new AssociationBase<AlertSettings, User>.LoadAssignedObjectMethod(LoadAssociatedUser));
        }
        #endregion

        #region ProjectDomainObjectBase overrides

        #region Database methods

        /// <summary>
        /// Instantiates the AlertSettings object from the data base.
        /// </summary>
        /// <param name="reader">Database reader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay off during the whole load so that filling fields does not raise change
            // notifications; they are turned back on only after MarkOld.
            SuppressEvent = true;

            // The name is always the fixed constant and is never read from the row.
            this.name = AlertSettings.ALERT_SETTINGS_NAME;

            //Attribute properties
            this.id = GetAlertSettingsIdFromReader(reader);

            // Where used
            uint whereUsedId = reader.GetNotNullUInt32(WhereUsedIdPropertyName);
            // The where-used id comes from a column named by the inherited
            // WhereUsedIdPropertyName, and WriteProperties writes it back under the same name.
            this.SetWhereUsed(whereUsedId);

            //Other properties
            this.databaseRevision = reader.GetNotNullUInt16(AlertSettings.DatabaseRevisionPropertyName);
            this.sortOrder = reader.GetNotNullInt32(AlertSettings.SortOrderPropertyName);

            // Values from the reader go straight into the fields, so neither the range rule nor
            // dirty marking applies to stored data.
            this.onceADayNotificationTime = reader.GetNotNullUInt16(AlertSettings.OnceADayNotificationTimePropertyName);
            // The stored byte becomes a DayOfWeek by number, for example 1 becomes Monday;
            // WriteProperties casts it back to a byte, so a value round-trips unchanged.
            this.onceAWeekNotificationDay = (DayOfWeek)reader.GetByte(AlertSettings.OnceAWeekNotificationDayPropertyName);
            this.onceAWeekNotificationTime = reader.GetNotNullUInt16(AlertSettings.OnceAWeekNotificationTimePropertyName);
            // The monthly date is read as a raw byte, so a stored value outside 1 to 31 is kept as
            // it is.
            this.onceAMonthNotificationDay = reader.GetByte(AlertSettings.OnceAMonthNotificationDayPropertyName);
            this.onceAMonthNotificationTime = reader.GetNotNullUInt16(AlertSettings.OnceAMonthNotificationTimePropertyName);

            // Fetch notification user (if any)
            if (reader.GetUInt32(UserAssignedToIDColumnName) != null)
            {
                // The id column is read a second time and unwrapped; the null check above makes
                // the cast safe.
                User assignedUser = User.Fetch((UInt32)reader.GetUInt32(UserAssignedToIDColumnName));
                if (assignedUser != null)
                {
                    // The link is made from the user's side instead of writing userAssignedTo
                    // here; LoadAssociatedUser stores the user without marking the object dirty,
                    // so a freshly loaded object stays clean.
                    assignedUser.LoadItemInternal(this);
                }
            }

            // Only the parent project id and Project.Fetch as the loader are stored, so the
            // project is not fetched while this row is read.
            this.SetParent(new ReferenceLazyLoad<UInt32, ObjectType, DomainObjectBase>(reader.GetUInt32(ParentProjectIdPropertyName), Project.Fetch));

            // Marks the object as matching the database; the field writes above did not go through
            // RaisePropertyChangeAndMarkDirty.
            this.MarkOld();

            this.SuppressEvent = false;

            // Caching the object here is how LoadAllObjectsFromDB and FetchInternal make it
            // available to later Fetch calls for the same id.
            Cache.GetCache().Add(this);
        }


        /// <summary>
        /// Deletes the child list.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Goes through the lazy property, so configurations that have not been loaded yet are
            // fetched first and then deleted.
            this.ChildAlertConfigurations.DeleteAll();
        }

        /// <summary>
        /// Writes object activity from the current state
        /// </summary>
        /// <param name="writer">Database writer</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The id is written in every case; for a deleted object it is the only value written.
            writer.Write(AlertSettings.IdPropertyName, this.Id);

            if (!this.IsDeleted)
            {
                writer.Write(WhereUsedIdPropertyName, this.GetWhereUsedId());
                writer.Write(AlertSettings.ObjectTypePropertyName, (UInt16)this.ObjectType);
                // BelridorParent must be set before saving, since both its type and its id are
                // written.
                writer.Write(AlertSettings.ParentTypePropertyName, (UInt16)this.BelridorParent.ObjectType);
                writer.Write(AlertSettings.DatabaseRevisionPropertyName, this.DatabaseRevision);
                writer.Write(AlertSettings.SortOrderPropertyName, this.SortOrder);
                writer.Write(AlertSettings.ParentProjectIdPropertyName, this.BelridorParent.Id);

                writer.Write(AlertSettings.OnceADayNotificationTimePropertyName, this.OnceADayNotificationTime);
                writer.Write(AlertSettings.OnceAWeekNotificationDayPropertyName, (byte)this.OnceAWeekNotificationDay);
                writer.Write(AlertSettings.OnceAWeekNotificationTimePropertyName, this.OnceAWeekNotificationTime);
                writer.Write(AlertSettings.OnceAMonthNotificationDayPropertyName, this.OnceAMonthNotificationDay);
                writer.Write(AlertSettings.OnceAMonthNotificationTimePropertyName, this.OnceAMonthNotificationTime);

                // With no user, a typed null UInt32? is written so the column is cleared.
                if (this.UserAssignedTo != null)
                {
                    writer.Write(AlertSettings.UserAssignedToProperty, this.UserAssignedTo.Id);
                }
                else
                {
                    writer.Write(AlertSettings.UserAssignedToProperty, (UInt32?)null);
                }
            }
        }
        #endregion Database methods

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs with the raw new value before any field is touched, and it
            // applies to every property name, including those passed on to the base class.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object returnValue;

            switch (propertyName)
            {
                case AlertSettings.OnceADayNotificationTimePropertyName:
                    // Each case returns the value as it was before the call, whether or not it
                    // changed.
                    returnValue = this.OnceADayNotificationTime;
                    // Unboxing needs the exact type: the boxed value must be a UInt16 here, and a
                    // boxed int would throw InvalidCastException. Setting 60 when the field is
                    // already 60 raises no event and leaves the dirty state as it is.
                    if (this.onceADayNotificationTime != (UInt16)propertyValue)
                    {
                        this.onceADayNotificationTime = (UInt16)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty(AlertSettings.OnceADayNotificationTimePropertyName);
                    }
                    break;

                case AlertSettings.OnceAWeekNotificationDayPropertyName:
                    returnValue = this.OnceAWeekNotificationDay;
                    if (this.onceAWeekNotificationDay != (DayOfWeek)propertyValue)
                    {
                        this.onceAWeekNotificationDay = (DayOfWeek)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty(AlertSettings.OnceAWeekNotificationDayPropertyName);
                    }
                    break;

                case AlertSettings.OnceAWeekNotificationTimePropertyName:
                    returnValue = this.OnceAWeekNotificationTime;
                    if (this.onceAWeekNotificationTime != (UInt16)propertyValue)
                    {
                        this.onceAWeekNotificationTime = (UInt16)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty(AlertSettings.OnceAWeekNotificationTimePropertyName);
                    }
                    break;

                case AlertSettings.OnceAMonthNotificationDayPropertyName:
                    returnValue = this.OnceAMonthNotificationDay;
                    // The boxed value must be a byte; the 1 to 31 range itself is checked by
                    // PreValidate above, not in this case.
                    if (this.onceAMonthNotificationDay != (byte)propertyValue)
                    {
                        this.onceAMonthNotificationDay = (byte)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty(AlertSettings.OnceAMonthNotificationDayPropertyName);
                    }
                    break;

                case AlertSettings.OnceAMonthNotificationTimePropertyName:
                    returnValue = this.OnceAMonthNotificationTime;
                    if (this.onceAMonthNotificationTime != (UInt16)propertyValue)
                    {
                        this.onceAMonthNotificationTime = (UInt16)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty(AlertSettings.OnceAMonthNotificationTimePropertyName);
                    }
                    break;

                default:
                    // Names not handled here, such as the user property, go to the base
                    // implementation, and its return value is passed back.
                    returnValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return returnValue;
        }
        #endregion ProjectDomainObjectBase overrides

        #region IBelridorTransferItem Members

        public override void CompileProcessorsToTransferTo()
        {
            // Only this object's id is added to the processor map; configurations are not added
            // here.
            ObjectToProcessorMap.Add(this.Id);
        }

        public override bool CanBeDeletedExternally()
        {
            // Returning false means these settings cannot be deleted from outside this object.
            return false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Retrieves the associated user of this alert
        /// </summary>
        private User GetAssociatedUser()
        {
            return LazyLoadedAssociatedUser;
        }

        /// <summary>
        /// Sets the associated user for this alert
        /// </summary>
        private void SetAssociatedUser(User user)
        {
            // Assigning the same user again is a no-op, so no event fires and the object is not
            // marked dirty.
            if (LazyLoadedAssociatedUser != user)
            {
                LazyLoadedAssociatedUser = user;
                // The change notice uses the same property name that WriteProperties writes the
                // user id under.
                this.RaisePropertyChangeAndMarkDirty(UserAssignedToProperty);
            }
        }

        /// <summary>
        /// Sets the associated user for this alert, 
        /// called when Load method is called on the user
        /// </summary>
        private void LoadAssociatedUser(User user)
        {
            // Unlike SetAssociatedUser, this raises no change and does not mark the object dirty;
            // it is the path used while loading.
            if (LazyLoadedAssociatedUser != user)
            {
                this.LazyLoadedAssociatedUser = user;
            }
        }

        private AlertConfiguration AddNewAlertConfiguration(AlertTypes alertType)
        {
            // The command is executed and its result is cast back to AlertSettings; the new
            // configuration is then taken as the last entry of that object's list.
            AddNewAlertConfigurationCommand addAlertConfigurationCommand = new AddNewAlertConfigurationCommand(this, alertType);
            AlertSettings alertSettings = (AlertSettings)addAlertConfigurationCommand.Execute();
            // This relies on the command appending to the end of the list.
            return alertSettings.ChildAlertConfigurations[alertSettings.ChildAlertConfigurations.Count - 1];
        }

        /// <summary>
        /// Based on the object type fetch the object from the database
        /// </summary>
        /// <param name="id">Database Id of the object to be fetched</param>
        /// <param name="reader">Database reader from which the object is to be instantiated</param>
        /// <returns>object</returns>
        private static AlertSettings FetchInternal(UInt32 id, IBelridorDataReader reader)
        {

            //If the object is already marked for deletion, then return NULL
            if (DeleteManager.IsContained(ObjectType.AlertSettings, id))
            {
                // Objects queued for deletion are never handed out, even when they are still in
                // the cache.
                return null;
            }

            // Try to fetch from cache first
            AlertSettings alertSettings = Cache.GetCache().Get(ObjectType.AlertSettings, id) as AlertSettings;

            // A cached object is returned as it is, and the reader row is ignored, so a second
            // read does not refresh it.
            if (alertSettings == null)
            {
                // Not in cache, so create a new empty version
                alertSettings = new AlertSettings();

                // A null reader means that the caller has only an id, so the row is loaded with
                // its own query.
                if (reader == null)
                {
                    // Get from the DB
                    alertSettings.DBFetch(id);
                }
                else
                {
                    // Fill the object from the database
                    alertSettings.InitializeFromDatabase(reader);
                }
            }
            // Every path that does not return null on deletion goes through ValidateAndReturn,
            // including a cache hit.
            return ValidateAndReturn(alertSettings);
        }

        /// <summary>
        /// Sets the properties of AlertSettings by fetching from database for specified ID
        /// </summary>
        /// <param name="id"></param>
        private void DBFetch(UInt32 id)
        {
            // The stored query is given a single parameter, the settings id.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_AlertSettings"))
            {
                dbProvider.Add("@InpAlertSettingsID", (UInt32?)id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // Only the first row is used; if no row exists, InitializeFromDatabase never runs
                // and the empty object keeps its default field values.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        private static UInt32 GetAlertSettingsIdFromReader(IBelridorDataReader reader)
        {
            // Value throws InvalidOperationException when the AlertSettingsID column is null.
            return reader.GetUInt32("AlertSettingsID").Value;
        }

        #endregion Private methods

        #region Internal methods

        /// <summary>
        /// Creates the new object if not in the cache else it returns the cached object
        /// </summary>
        /// <param name="reader">database reader</param>
        /// <returns>Alert Settings domain Object</returns>
        internal static AlertSettings CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the current row first so that the cache and the delete list can
            // be checked before the row is used.
            return FetchInternal(GetAlertSettingsIdFromReader(reader), reader);
        }

        internal AlertConfiguration AddNewChildAlertConfigurationInternal(AlertTypes alertType)
        {
            // This is the internal add path; AddNewAlertConfiguration reaches the list through a
            // command instead.
            return this.ChildAlertConfigurations.AddNew(alertType);
        }

        public AlertConfiguration GetAlertConfigurationFor(AlertTypes alertType)
        {
            // Returns the first configuration whose type matches, or null when none does.
            return this.GetChildAlertConfigurations().FirstOrDefault(f => f.AlertType == alertType);
        }

        /// <summary>
        /// Read the data from the database and create the data objects.
        /// </summary>
        /// <param name="reader">Database reader</param>
        /// <exception cref="BelridorInvalidArgumentException">If BelridorDataReader object of argument is null."</exception>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with an invalid argument exception that names the reader
            // parameter.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.LUTRONINVALIDARGUMENTEXCEPTION_BAD_ARG, "reader");
            }

            // The outer loop walks every result set and the inner loop walks every row in it, so a
            // batch with several result sets is fully consumed.
            do
            {
                while (reader.Read())
                {
                    // The returned object is discarded; the point of the call is that
                    // InitializeFromDatabase puts each new object into the cache.
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        #endregion Internal methods

        #region Public methods
        /// <summary>
        /// Retrieves the AlertSettings with the specified id.
        /// </summary>
        /// <param name="id">Database id</param>
        /// <returns>AlertSettings object with the specified database id, else null.</returns>
        public static AlertSettings Fetch(UInt32 id)
        {
            // Passing no reader makes FetchInternal run DBFetch when the id is not cached.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Assigns the specified user for this alert
        /// </summary>
        public void AssignUser(User user)
        {
            // The user is linked through a command rather than by setting the field, and the
            // change reaches SetAssociatedUser through the association callbacks.
            ICommand assignCmd = new AssignItemCommand(user, this);
            assignCmd.Execute();
        }

        /// <summary>
        /// Unassigns the specified user for this alert
        /// </summary>
        public void UnassignUser(User user)
        {
            // Takes the user to remove and runs the matching unassign command.
            ICommand unassignCmd = new UnassignItemCommand(user, this);
            unassignCmd.Execute();
        }

        #endregion Public methods
    }
}
