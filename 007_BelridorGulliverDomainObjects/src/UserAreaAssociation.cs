/*
 * Represents one link between a user and an area. It is either created for a user or rebuilt from
 * a database row, and it is kept in the shared cache so each id maps to one instance.
 * FetchInternal returns the cached object, reads the row by id through DBFetch, or fills a new
 * object from a reader already positioned on a row. InitializeFromDatabase sets the fields,
 * registers the object in the cache, looks up the area and attaches the user as parent. The area
 * link is kept in step with the area's own bookkeeping through the setter and the association
 * callbacks, and CompileProcessorsToTransferTo and WriteProperties prepare the object for
 * transfer.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Security.Principal;
using System.Security.AccessControl;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain object that keeps track of user and area association.
    /// </summary>
    public class UserAreaAssociation : DomainControlBase, IAssociationObject<UserAreaAssociation, Area>
    {
        /// <summary>
        /// Both links are lazy references that hold either a loaded object or an id with a loader,
        /// and they resolve through Value. area stays null until an area is assigned, which is why
        /// the Area getter checks it.
        /// </summary>
        ReferenceLazyLoad<uint, ObjectType, User> user;
        ReferenceLazyLoad<uint, ObjectType, Area> area;

        /// <summary>
        /// Every association gets this fixed name, both when created and when loaded; no name
        /// column is read from the database.
        /// </summary>
        private const string DefaultUserAreaAssociationName = "UserAreaAssociation";

        /// <summary>
        /// Private default constructor so create method should be used to create a UserAreaAssociation.
        /// </summary>
        private UserAreaAssociation()
        {
            ObjectType = ObjectType.UserAreaAssociation;
        }

        /// <summary>
        /// Private constructor with information about the new UserArea association.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="user"></param>
        private UserAreaAssociation(string name, User user) : base(ObjectType.UserAreaAssociation, name, user)
        {
            // Only the user link is set here; area stays null until it is assigned through Area,
            // SetPropertyInternal or the association callbacks.
            this.user = new ReferenceLazyLoad<uint, ObjectType, User>(user);
        }

        /// <summary>
        /// User property.
        /// </summary>
        public User User
        {
            get
            {
                return user.Value;
            }
            set
            {
                user = new ReferenceLazyLoad<uint, ObjectType, User>(value);
            }
        }

        /// <summary>
        /// Area property.
        /// </summary>
        public Area Area
        {
            get
            {
                if (area != null)
                {
                    return area.Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // A null value is ignored and the current area is kept. For a non-null area,
                // AssignItemInternal registers this association with the area first, and only then
                // is the reference replaced.
                if (value != null)
                {
                    value.AssignItemInternal(this);
                    area = new ReferenceLazyLoad<uint, ObjectType, Area>(value);
                }
            }
        }

        /// <summary>
        /// This function does the common fetch tasks, given a specifc factory for creating the object.
        /// </summary>
        static private UserAreaAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // The cache is checked first, so an id that is already loaded always gives back the
            // same instance without a database read. Cached instances skip the HasValidId check
            // below.
            UserAreaAssociation userAreaAssociation = Cache.GetCache().Get(ObjectType.UserAreaAssociation, id) as UserAreaAssociation;
            if (userAreaAssociation == null)
            {
                userAreaAssociation = new UserAreaAssociation();
                // With no reader, the row is read by id; with a reader, its current row is used,
                // as LoadAllObjectsFromDB and the list fetch do.
                if (reader == null)
                {
                    userAreaAssociation.DBFetch(id);
                }
                else
                {
                    userAreaAssociation.InitializeFromDatabase(reader);
                }

                // HasValidId fails when no row filled the object, for example when DBFetch got no
                // row back, so null is returned instead of an empty association.
                if (!userAreaAssociation.HasValidId)
                {
                    userAreaAssociation = null;
                }
            }

            if (userAreaAssociation == null)
            {
                return null;
            }
            return userAreaAssociation;
        }
        /// <summary>
        /// Create a new UserAreaAssociation based on the information given.
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        internal static UserAreaAssociation Create(User user)
        {
            UserAreaAssociation areaAssociation = new UserAreaAssociation(DefaultUserAreaAssociationName, user);
            return areaAssociation;
        }

        /// <summary>
        /// This method returns an object from the cache based on the information given.
        /// The information is found in the BelridorDataReader.
        /// <para>If no object can be found in the cache which meets these requirements an 
        /// object is created from the database with the information in the reader.</para>
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        static internal UserAreaAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetUserAreaAssociationIdFromReader(reader), reader);
        }


        /// <summary>
        /// This function allows or the fetching of the user area association given the id from the database, 
        /// or if the the objects are in the cache, they can be returned from the cache.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static UserAreaAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetUserAreaAssociationIdFromReader(IBelridorDataReader reader)
        {
            // Value is read without a null check, so the row must hold a non-null
            // UserAreaAssociationID.
            return reader.GetUInt32("UserAreaAssociationID").Value;
        }

        /// <summary>
        /// This function fetches the data for the user area association from the database and populates it into the instance.
        /// </summary>
        /// <param name="id"></param>
        protected void DBFetch(uint id)
        {
            // Only the first row returned is used; with no row the object is left unfilled, and
            // FetchInternal then discards it.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_UserAreaAssociation"))
            {
                //Add the required parameters
                dbProvider.Add("@InpUserID", (uint?)id);
                //Execute
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                //Iterate through
                if (reader.Read())
                {
                    //Populate the values from the reader into the instance
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// This function populates the instance from the values in the given reader.
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            //Supress Events
            this.SuppressEvent = true;

            //Load property values from the database reader given. Use GetXXX methods if they are not defaults
            //nullable of type
            id = GetUserAreaAssociationIdFromReader(reader);

            // The where-used, revision and sort columns use the not-null getters, while the user
            // and area ids use Value on a nullable read, so those two columns must be present.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            SetWhereUsed(whereUsedId);

            // The user is stored as an id plus User.Fetch as loader. SetParent below reads
            // this.User, which forces that load during initialization.
            this.user = new ReferenceLazyLoad<uint, ObjectType, User>(reader.GetUInt32("UserID").Value, User.Fetch);
            name = DefaultUserAreaAssociationName;
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // MarkOld runs before the cache add and again at the end, so whatever the area lookup
            // and SetParent do, the object leaves this method marked old.
            MarkOld();

            //Add this object to the cache. This has to be done before AddToListOfInstancesPerParent call.
            Cache.GetCache().Add(this);

            //get the area
            Area areaForedit = Area.Fetch(reader.GetUInt32("AreaID").Value);
            // The area's association list is requested only when the area exists and is not
            // deleted. This object is already in the cache by then, so any lookup of this id
            // during that work finds this instance instead of building a second one.
            if (areaForedit != null && !areaForedit.IsDeleted)
            {
                areaForedit.GetUserAreaAssociationsForThisArea();
            }

            //Add this object to the list of instances in the Parent.The user is the parent here.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(this.User));

            //Mark Read only true
            MarkOld();
            // Events stay suppressed from the first field assignment to here, so loading raises no
            // property-change notifications.
            SuppressEvent = false;
        }

        /// <summary>
        /// This object has no children to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// This function sets the property based on the propertyName and the propertyValue given. This function doesnt check for authorized users. 
        /// It makes the authorization checks using the propertyName and delegates the authorized call to SetPropertyInternal on DomainObjectBase.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs before any field is replaced.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue;

            // Area and User replace the lazy reference directly, without the AssignItemInternal
            // call the Area setter makes. The returned old value is the previous lazy reference,
            // not the object itself, and any other name goes to the base implementation.
            switch (propertyName)
            {
                case "Area":
                    oldValue = area;
                    area = new ReferenceLazyLoad<uint, ObjectType, Area>((Area)propertyValue);
                    break;

                case "User":
                    oldValue = user;
                    user = new ReferenceLazyLoad<uint, ObjectType, User>((User)propertyValue);
                    break;

                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        public override void CompileProcessorsToTransferTo()
        {
            // Example: an area with processor ids 4 and 9 and master 4 maps this association to
            // both processors with 4 as master. An empty processor list or a missing master id
            // registers only this Id.
            ReadOnlyCollection<uint> processorsToTransferTo = Area.ProcessorsToTransferToIds;
            uint? masterProcessorId = Area.MasterProcessorId;

            if (processorsToTransferTo.Count > 0 && masterProcessorId.HasValue)
            {
                ObjectToProcessorMap.Add(this, processorsToTransferTo, masterProcessorId);
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        ///<inheritdoc/>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written first; a deleted association writes nothing else, so its record
            // carries only the id.
            writer.Write("Id", Id);

            if (this.IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", GetWhereUsedId());
            writer.Write("ObjectType", ObjectType);
            // The parent is the user attached by SetParent, so ParentID and ParentType describe
            // the owning user.
            writer.Write("ParentID", this.BelridorParent.Id);
            writer.Write("ParentType", this.BelridorParent.ObjectType);
            writer.Write("SortOrder", this.SortOrder);
            writer.Write("AreaId", Area.Id);
            ushort designRevision = 1;//Write the constant value Project ReadOnly Flag
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // The do/while walks every result set the reader holds, not just the first; rows whose
            // id is already cached return the cached object and are not reread.
            do
            {
                while (reader.Read())
                {
                    //Creating a new UserAreaAssociation loads all its data and is stored in the cache. This is a compromise for the sake of giving
                    //multi-level undo/redo.
                    UserAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Sets up the association callbacks for this object.
        /// </summary>
        /// <param name="callbackMethods"></param>
        public void SetAssociationCallback(AssociationCallbackMethods<UserAreaAssociation, Area> callbackMethods)
        {
            // The unassign delegate is chosen when this method runs. It is bound to the area
            // assigned at that moment, or is the NullUnassignDelegate when there is none, and it
            // does not follow later area changes.
            callbackMethods.SetCallbackMethods(new AssociationBase<UserAreaAssociation, Area>.GetAssignedObjectMethod(GetAssociatedArea),
                                                 new AssociationBase<UserAreaAssociation, Area>.SetAssignedObjectMethod(SetAssociatedArea),
                                                 (Area != null) ? new AssociationBase<UserAreaAssociation, Area>.UnassignObjectMethod(this.Area.UnassignItemInternal) : callbackMethods.NullUnassignDelegate,
                                                 new AssociationBase<UserAreaAssociation, Area>.LoadAssignedObjectMethod(LoadAssociatedArea));
        }

        /// <summary>
        /// Returns the associated Area.
        /// </summary>
        /// <returns></returns>
        private Area GetAssociatedArea()
        {
            return Area;
        }

        /// <summary>
        /// Loads the associated Area.
        /// </summary>
        /// <param name="area"></param>
        private void LoadAssociatedArea(Area area)
        {
            // Always replaces the reference and marks the object dirty, even when the same area is
            // passed, unlike SetAssociatedArea.
            this.area = new ReferenceLazyLoad<uint, ObjectType, Area>(area);
            RaisePropertyChangeAndMarkDirty("Area");
        }

        /// <summary>
        /// Assigns the associated Area.
        /// </summary>
        /// <param name="areaAssociatedTo"></param>
        private void SetAssociatedArea(Area areaAssociatedTo)
        {
            // The comparison is by reference through the Area getter, so reassigning the current
            // area raises no change and leaves the dirty state alone.
            if (Area != areaAssociatedTo)
            {
                area = new ReferenceLazyLoad<uint, ObjectType, Area>(areaAssociatedTo);
                RaisePropertyChangeAndMarkDirty("Area");
            }
        }
    }
}
