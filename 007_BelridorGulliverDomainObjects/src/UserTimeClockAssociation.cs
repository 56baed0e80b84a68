/*
 * Represents one link between a user and a time clock as a shared, cached project object. Links
 * come from the database either one at a time through Fetch or in bulk through
 * LoadAllObjectsFromDB. Both paths run through FetchInternal, which returns the cached instance
 * when there is one and otherwise builds and fills a new one; InitializeFromDatabase then adds it
 * to the cache. New links are made only through Create, with the user as parent and a fixed name,
 * and a rename through SetPropertyInternal is refused.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class UserTimeClockAssociation : DomainControlBase
    {
        #region Private Variables

        /// <summary>
        /// Every link carries this fixed name, both on creation and after a load.
        /// </summary>
        private const string DefaultName = "DefaultName";

        /// <summary>
        /// Both references are lazy: after a database load they hold only the id and resolve
        /// through User.Fetch or TimeClock.Fetch on the first read of Value.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, User> user;
        private ReferenceLazyLoad<uint, ObjectType, TimeClock> timeClock;

        #endregion

        #region Constructor and Factory Methods

        /// <summary>
        /// Used only by FetchInternal, which leaves the object empty until DBFetch or
        /// InitializeFromDatabase fills it.
        /// </summary>
        private UserTimeClockAssociation()
        {
            ObjectType = ObjectType.UserTimeClockAssociation;
        }

        /// <summary>
        /// The time clock is left unset here, so it must be assigned before TimeClock or
        /// WriteProperties is used.
        /// </summary>
        private UserTimeClockAssociation(User user)
            : base(ObjectType.UserTimeClockAssociation, DefaultName, user)
        {
            // link the user
            this.user = new ReferenceLazyLoad<uint, ObjectType, User>(user);
        }

        internal static UserTimeClockAssociation Create(User user)
        {
            return new UserTimeClockAssociation(user);
        }

        #endregion

        #region Public Properties

        public User User
        {
            get
            {
                return user.Value;
            }
            // Wrapping the object itself means no later fetch by id is needed.
            set
            {
                user = new ReferenceLazyLoad<uint, ObjectType, User>(value);
            }
        }

        public TimeClock TimeClock
        {
            get
            {
                return timeClock.Value;
            }
            set
            {
                timeClock = new ReferenceLazyLoad<uint, ObjectType, TimeClock>(value);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null when the id is neither cached nor loaded from the database with a valid id.
        /// </summary>
        public static UserTimeClockAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Reads every row of the first result set, then of each further one, so one batch may
        /// return several tables of links; rows whose id is already cached yield the cached object
        /// and are not read again.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }

            while (reader.NextResult())
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
        }

        public static uint GetUserTimeClockAssociationIdFromReader(IBelridorDataReader reader)
        {
            // Key Field
            return reader.GetUInt32("UserTimeClockAssociationID").Value;
        }

        #endregion

        #region Internal Methods

        // returns the cached copy if we already have it, otherwise creates a new item,
        // initializes it with the data from the reader and loads it into cache.
        internal static UserTimeClockAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetUserTimeClockAssociationIdFromReader(reader), reader); 
        }

        #endregion

        #region Private Methods

        private static UserTimeClockAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Looking in the cache first keeps one shared instance per id.
            UserTimeClockAssociation association = Cache.GetCache().Get(ObjectType.UserTimeClockAssociation, id) as UserTimeClockAssociation;
            if (association == null)
            {
                association = new UserTimeClockAssociation();
                // With no reader the row is queried by id; with a reader the current row is used
                // and the reader is not advanced.
                if (reader == null)
                {
                    association.DBFetch(id);
                }
                else
                {
                    association.InitializeFromDatabase(reader);
                }

                // If nothing was loaded the id stays invalid and the caller gets null; the empty
                // object never reaches the cache, since only InitializeFromDatabase adds to it.
                if (!association.HasValidId)
                {
                    association = null;
                }
            }

            return association;
        }

        #endregion

        #region DomainObjectBase methods

        // called by a domainObject when this user is being deleted
        protected override void DeleteInternal()
        {
            base.DeleteInternal();
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_UserTimeClockAssociation"))
            {
                provider.Add("@InpUserID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is used; with no row the object stays empty and FetchInternal
                // discards it.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        // used by the DB call to read the object from the database and popular its fields
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed until every field below is set.
            SuppressEvent = true;

            id = GetUserTimeClockAssociationIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            name = DefaultName;
            user = new ReferenceLazyLoad<uint, ObjectType, User>(reader.GetUInt32("UserID").Value, User.Fetch);
            timeClock = new ReferenceLazyLoad<uint, ObjectType, TimeClock>(reader.GetUInt32("TimeClockID").Value, TimeClock.Fetch);
            // Reading User resolves the lazy user reference at once, so the user is fetched during
            // the load and becomes the parent.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(this.User));
            
            MarkOld();

            SuppressEvent = false;

            // The object is cached only after it is complete.
            Cache.GetCache().Add(this);
        }

        // called the a child of this object is being deleted
        protected override void DeleteDescendants()
        {
        }

        #endregion

        #region Get/Set Property Methods
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules run for every property name, Name included, before the switch.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case "TimeClock":
                    var oldTimeClock = timeClock;
                    timeClock = new ReferenceLazyLoad<uint, ObjectType, TimeClock>((TimeClock)propertyValue);
                    // The caller gets back the previous lazy reference, not a TimeClock.
                    return oldTimeClock;
                case "Name":
                    throw new BelridorException(stringManager.GetExceptionString(I18NStringKey.CanNotChangePropertyOfAutoObject, nameof(Name), "UserTimeclockAssociation"));
                default:
                return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        public override void CompileProcessorsToTransferTo()
        {
        }

        #endregion

        #region Write Properties Method
        // called by the writer to do the actual write of the properties
        internal override void WriteProperties(IWriter writer)
        {
            // Only ids are written; reading User and TimeClock may fetch them through their lazy
            // references, and both must be set.
            writer.Write("Id", Id);
            writer.Write("WhereUsedId", GetWhereUsedId());
            writer.Write("UserId", User.Id);
            writer.Write("TimeClockId", TimeClock.Id);

        }
        #endregion
    }
}
