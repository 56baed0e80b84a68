/*
 * Holds how often one user is notified about alerts, as a child of that user, and writes it as a
 * database row. Instances come from Create or from FetchInternal, which checks the pending-delete
 * set and the cache before loading a row through DBFetch or a given reader. A frequency change
 * goes through SetProperty under the UserNotificationFrequency name, and SetPropertyInternal
 * handles that name by swapping the field and raising a change event. Deleting the object first
 * deletes every user area alert configuration association it holds, then the object itself. The
 * association list lives in the other part of this partial class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    /// <summary>
    /// UserAlertConfiguration class ties a user alert object to a 
    /// specific user 
    /// A user alert is a combination of properties stating what notification options 
    /// are in play and what property is under watch (ex. Notify project daily about errors from anyplace)
    /// </summary>
    public partial class UserAlertConfiguration : ProjectDomainObjectBase
    {
        internal const string UserAlertConfigurationName = "UserAlertConfiguration";

        /// <summary>
        /// Stored in the database as a byte; InitializeFromDatabase casts it back, and
        /// WriteProperties casts it down again.
        /// </summary>
        private UserNotificationFrequency userNotificationFrequency; // Property to whether notify a user Daily or Weekly

        #region Constants expressing arguments for calls to generic get
        private const string IdPropertyName = "Id";
        private const string ObjectTypePropertyName = "ObjectType";
        private const string DatabaseRevisionPropertyName = "DatabaseRevision";
        private const string ParentTypePropertyName = "ParentType";
        private const string SortOrderPropertyName = "SortOrder";
        private const string UserNotificationFrequencyPropertyName = "UserNotificationFrequency";
        private const string ParentUserIDPropertyName = "ParentUserID";
        #endregion Constants

        #region Private Constructor

        /// <summary>
        /// Constructor to create new User Alert Config
        /// </summary>
        /// <param name="frequency">The UserNotificationOption to be set</param>
        /// <param name="belridorParent">The user object that this user alert typically belongs</param>
        private UserAlertConfiguration(UserNotificationFrequency frequency, User belridorParent)
            : base(ObjectType.UserAlertConfiguration, UserAlertConfigurationName, belridorParent)
        {
            // Sets the field directly, so creating the object raises no change event.
            userNotificationFrequency = frequency;
        }
        
        /// <summary>
        /// Private Constructor
        /// </summary>
        private UserAlertConfiguration()
        {
            // Bare constructor used only by FetchInternal before InitializeFromDatabase fills the
            // fields.
            ObjectType = ObjectType.UserAlertConfiguration;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The frequency of user alert configurations notifications alert delivery
        /// </summary>
        public UserNotificationFrequency UserNotificationFrequency
        {
            get
            {
                return userNotificationFrequency;
            }

            set
            {
                // Setting the current value again skips SetProperty, so no validation, no event
                // and no dirty mark happen.
                if(userNotificationFrequency != value)
                {
                    SetProperty(UserNotificationFrequencyPropertyName, value);
                }
            }
        }
        #endregion

        #region Processor and call Compiler ObjectToProcessorMap
        /// <summary>
        /// Find out which processor(s) this item needs to be transferred to and add an 
        /// entry in the Object To Processor Map Table
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Registers only this object's own id in the processor map.
            ObjectToProcessorMap.Add(this.Id);
        }
        #endregion/Processor and call Compiler ObjectToProcessorMap

        #region Database Operations

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay off while the fields are loaded and are turned back on at the end.
            SuppressEvent = true;

            name = UserAlertConfigurationName;
            id = GetUserAlertConfigIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            SetWhereUsed(whereUsedId);

            databaseRevision = reader.GetNotNullUInt16(DatabaseRevisionPropertyName);
            sortOrder = reader.GetNotNullInt32(SortOrderPropertyName);
            // The parent is stored as a user id plus User.Fetch, so the user is loaded only when
            // the parent is first used.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(ParentUserIDPropertyName), User.Fetch));
            userNotificationFrequency = (UserNotificationFrequency)reader.GetByte(UserNotificationFrequencyPropertyName);

            // Marked old and cached once loading is done, so later fetches of this id return this
            // instance.
            MarkOld();
            Cache.GetCache().Add(this);

            SuppressEvent = false;
        }

        protected override void DeleteInternal()
        {
            // Iterate over the UserAreaAlertConfigurationAssociations of this Alert Configuration
            List<UserAreaAlertConfigurationAssociation> userAreaAlertConfigurationAssocList = new List<UserAreaAlertConfigurationAssociation>();
            // The association contents are copied into a separate list first, so the loop does not
            // walk the live list while deletions run. Reading the property may load the list from
            // the database.
            userAreaAlertConfigurationAssocList.AddRange(this.UserAreaAlertConfigurationAssociations.GetContents());
            foreach (UserAreaAlertConfigurationAssociation uaacAssoc in userAreaAlertConfigurationAssocList)
            {
                uaacAssoc.Delete();
            }

            // The base deletion runs only after every association has been deleted.
            base.DeleteInternal();
        }

        protected override void DeleteDescendants()
        {

        }

        internal override void WriteProperties(IWriter writer)
        {  
            // The Id is written in every state; the other columns are written only while the
            // object is not deleted.
            writer.Write(IdPropertyName, this.Id); 

            if (IsDeleted == false)
            {   
                writer.Write("WhereUsedId", GetWhereUsedId());
            
                writer.Write(ObjectTypePropertyName, (ushort)(this.ObjectType));
                writer.Write(DatabaseRevisionPropertyName, this.DatabaseRevision );
                // Sort order is left out for type relations.
                if (this.IsTypeRelation == false)
                {
                    writer.Write(SortOrderPropertyName, this.SortOrder);
                }                

                writer.Write(ParentTypePropertyName, (ushort)(this.BelridorParent.ObjectType));
                writer.Write(UserNotificationFrequencyPropertyName, (byte)this.userNotificationFrequency);
                writer.Write(ParentUserIDPropertyName, this.BelridorParent.Id);
            }                  
        }
        #endregion

        #region Create, Fetch(from cache or db) Methods

        /// <summary>
        /// Builds a new object under the given user; it is not put in the cache here.
        /// </summary>
        internal static UserAlertConfiguration Create(UserNotificationFrequency frequency, User belridorParent)
        {
            UserAlertConfiguration uacInstance = new UserAlertConfiguration(frequency, belridorParent);
            return uacInstance;
        }

        internal static UserAlertConfiguration Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Sets a previously created instance with the
        /// reader assigned. Loads from either the database or
        /// reader if not from the cache.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="reader"></param>
        private static UserAlertConfiguration FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids queued for deletion return null even when the object is still cached.
            if (DeleteManager.IsContained(ObjectType.UserAlertConfiguration, id))
            {
                return null;
            }

            UserAlertConfiguration uacInstance =
                    Cache.GetCache().Get(ObjectType.UserAlertConfiguration, id)
                                     as UserAlertConfiguration;

            //Not in cache then create a new instance
            if (uacInstance == null)
            {
                uacInstance = new UserAlertConfiguration();

                // If no reader was set then create a new one from the database
                if (reader == null)
                {
                    // With no reader, the row is loaded by id. If no row is found, the bare
                    // instance is passed on uninitialized.
                    uacInstance.DBFetch(id);
                }
                else
                {
                    // Create an uacInstance from the reader and initialize it
                    uacInstance.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(uacInstance);
        }

        /// <summary>
        /// Loads the user alert configuration from Database.
        /// </summary>
        /// <param name="id">The id to be fetched from the database</param>
        private void DBFetch(uint id)
        {
            // Runs the stored procedure for one configuration id and initializes this instance
            // from the first row only.
            using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_UserAlertConfig"))
            {
                dBProvider.Add("@InpUserAlertConfigID", id);
                IBelridorDataReader reader = dBProvider.ExecuteReader();

                if (reader.Read() == true)
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Gets the user alert configuration id from the reader.
        /// </summary>
        /// <param name="reader">data Reader</param>
        /// <returns>Uint based User Alert Config id</returns>
        private static uint GetUserAlertConfigIdFromReader(IBelridorDataReader reader)
        {
            return (uint)(reader.GetUInt32("UserAlertConfigID"));
        }

        /// <summary>
        /// Load all userAlertConfig objects in database
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (null == reader)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ObjException_RequiredArg, "reader");
            }
            // Reads every row of every result set, reusing cached objects where they exist.
            do
            {
                while (reader.Read())
                {
                    //fetch from cache, if not found, initialize from db.
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        #endregion

        #region  Create new UserAlertConfiguration only if not in cache else return cached version (initialize only when not in cache)
        /// <summary>
        /// Create a new User Alert Configuration
        /// </summary>
        internal static UserAlertConfiguration CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // id Column name UserAlertConfigID
            uint id = GetUserAlertConfigIdFromReader(reader);

            return FetchInternal(id, reader);
        }
        #endregion

        #region SetPropertyInternal
        /// <summary>
        /// Validates and sets the value passed to the propertyname passed.
        /// If the property is not any of the user alert property return the base call
        /// </summary>
        /// <param name="propertyName">A name of the property of the object being changed</param>
        /// <param name="propertyValue">A value of type object to be assigned to the property</param>     
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules are checked before any property is changed, including a Name attempt
            // that will be rejected.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object returnValue;
            switch (propertyName)
            {
                case UserNotificationFrequencyPropertyName:
                    // The old frequency is returned. For example, changing Daily to Weekly returns
                    // Daily, raises a change event for UserNotificationFrequency and marks the
                    // object dirty.
                    returnValue = userNotificationFrequency;
                    userNotificationFrequency = (UserNotificationFrequency)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(UserNotificationFrequencyPropertyName);
                    break;
                case "Name":
                    // Name can never be changed on this object.
                    throw new BelridorException(stringManager.GetExceptionString(I18NStringKey.DomainObjectException_InvalidPropertySet, "Name", "UserAreaAlertConfigurationAssociation"));
                default://This will throw insufficient arguments exception
                    // Any other property name is passed to the base class.
                    returnValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return returnValue;
        }
        #endregion
    }
}
