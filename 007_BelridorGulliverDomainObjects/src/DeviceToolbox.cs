/*
 * Holds the per-design-action toolbox that groups device buckets inside a project, and the
 * project-level list that loads and creates those toolboxes. A toolbox is materialized once per
 * id: FetchInternal skips deleted ids and returns a cached instance when there is one. Otherwise
 * it reads the row, either from a supplied reader or by querying sel_DeviceToolbox, and
 * InitializeFromDatabase then puts the object into the cache. The bucket list is fetched lazily on
 * first use. Public bucket additions and moves go through commands and then read the resulting
 * bucket back out of the list, while WriteProperties emits the columns for saving.
 * DeviceToolboxList fetches every toolbox of a project with sel_DeviceToolboxesInProject and finds
 * a toolbox by its design action.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a collection of DeviceBuckets in Toolbox.
    /// </summary>
    public class DeviceToolbox : ProjectDomainObjectBase
    {
        #region Private Variables
        /// <summary>
        /// Backing field for ActionId; only InitializeFromDatabase and the ActionId case of
        /// SetPropertyInternal write it directly.
        /// </summary>
        private DesignAction actionId;
        /// <summary>
        /// Null until ChildDeviceBuckets is first read.
        /// </summary>
        private DeviceBucketList childDeviceBuckets;
        #endregion //Private Variables

        #region ..ctor

        /// <summary>
        /// Used by FetchInternal before the fields are filled from the database; it sets only the
        /// object type.
        /// </summary>
        private DeviceToolbox()
        {
            ObjectType = ObjectType.DeviceToolbox;
        }

        /// <summary>
        /// Reachable only through Create, since the constructor is private.
        /// </summary>
        private DeviceToolbox(string name, Project belridorParent, DesignAction actionId)
            : base(ObjectType.DeviceToolbox, name, belridorParent)
        {
            ActionId = actionId;
        }

        #endregion ..ctor

        #region Properties

        public DesignAction ActionId
        {
            get
            {
                return actionId;
            }
            // Assignment goes through SetProperty with the property name instead of writing
            // actionId; the field itself is written in the ActionId case of SetPropertyInternal.
            set
            {
                SetProperty(nameof(ActionId), value);
            }
        }

        #endregion //Properties

        /// <summary>
        /// Created and fetched on first access, so the first member to touch the buckets triggers
        /// the database load, including DeleteDescendants; later reads reuse the same list.
        /// </summary>
        private DeviceBucketList ChildDeviceBuckets
        {
            get
            {
                if (childDeviceBuckets == null)
                {
                    childDeviceBuckets = new DeviceBucketList(this, "ChildDeviceBuckets");
                    childDeviceBuckets.Fetch();
                }
                return childDeviceBuckets;
            }
        }

        #region New/Fetch
        //Internal fetch which will determine what overload of fetch to use
        private static DeviceToolbox FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids held by DeleteManager return null before the cache or the database is consulted,
            // even if the object is still cached.
            if (DeleteManager.IsContained(ObjectType.DeviceToolbox, id)) return null;

            // A cached instance wins over the reader row, so reading the row again for an already
            // loaded toolbox does not overwrite its in-memory state.
            DeviceToolbox lib = Cache.GetCache().Get(ObjectType.DeviceToolbox, id) as DeviceToolbox;
            if (lib == null)
            {
                lib = new DeviceToolbox();
                // Without a reader the row is queried by id; with a reader, its current row is
                // used, which lets bulk loads avoid one query per toolbox.
                if (reader == null)
                    lib.DBFetch(id);
                else
                    lib.InitializeFromDatabase(reader);
            }
            return ValidateAndReturn(lib);
        }

        internal static DeviceToolbox Create(string name, Project belridorParent, DesignAction actionId)
        {
            return new DeviceToolbox(name, belridorParent, actionId);
        }

        internal static DeviceToolbox CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads only the id first, so the deletion and cache checks run before the rest of the
            // row is read.
            uint id = GetDeviceToolboxIdFromReader(reader);
            return FetchInternal(id, reader);
        }

        /// <summary>
        /// Method to fetch DeviceToolbox using the <paramref name="id"/>
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <returns><see cref="DeviceToolbox"/>.</returns>
        public static DeviceToolbox Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetDeviceToolboxIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("DeviceToolboxID").Value;
        }

        #endregion

        #region Protected methods of class DomainObjectBase
        /// <summary>
        /// Method to Load DeviceToolbox from the database, This method is called when you construct the object from the database.
        /// </summary>
        /// <param name="id">ID of  object to be loaded</param>  
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DeviceToolbox"))
            {
                provider.Add("@InpDeviceToolboxID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // When the query returns no row, the object keeps its constructor defaults and is
                // not added to the cache.
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }

        /// <summary>
        /// Method to initialize DeviceToolbox object from the database.
        /// </summary>
        /// <param name="reader">reader object</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are written directly, so loading raises no
            // property changes; MarkOld is called before events resume.
            SuppressEvent = true;
            id = GetDeviceToolboxIdFromReader(reader);

            uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");

            SetWhereUsed(whereUsedID);

            name = reader.GetNotNullString("Name");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // ActionId is stored as an integer code and turned back into a DesignAction with
            // FromCode; WriteProperties writes ActionId.Code, the reverse step.
            actionId = DesignAction.FromCode(reader.GetInt32("ActionId").Value);
            // The parent project is held as a lazy reference and resolved with Project.Fetch only
            // when it is needed.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentProjectID"), Project.Fetch));
            MarkOld();
            SuppressEvent = false;

            // Added to the cache last, after the id and fields are set, so FetchInternal finds
            // this same instance on later calls.
            Cache.GetCache().Add(this);
        }
        #endregion

        #region MutationAnd Notification
        /// <summary>
        /// Reading ChildDeviceBuckets here loads the bucket list from the database if it was not
        /// yet loaded, so every stored bucket is deleted, not only those already in memory.
        /// </summary>
        protected override void DeleteDescendants()
        {
            //delete all child buckets
            ChildDeviceBuckets.DeleteAll();
        }
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules run before any property is changed, including properties handled by
            // the base class.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case nameof(ActionId):
                    // The previous value is returned to the caller, also when nothing changed.
                    object old = ActionId;
                    DesignAction value = (DesignAction)propertyValue;
                    // Compares by reference, so only a different DesignAction instance counts as a
                    // change and marks the toolbox dirty; assigning the same instance does
                    // nothing.
                    if (!ReferenceEquals(actionId, value))
                    {
                        actionId = value;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    return old;

                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }
        #endregion

         #region Child Methods
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // Every AddNewChildInternal overload accepts only DeviceBucket children; any other
            // type throws NotSupportedException with a localized message naming both types.
            if (childObjectType == ObjectType.DeviceBucket)
                return ChildDeviceBuckets.AddNew();

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.EXP_NOT_SUPPORTED_ADDNEW, childObjectType.ToString(), ObjectType.ToString()));
        }
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, DeviceBucketType deviceBucketType)
        {
            if (childObjectType == ObjectType.DeviceBucket)
                return ChildDeviceBuckets.AddNew(deviceBucketType);

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.EXP_NOT_SUPPORTED_ADDNEW, childObjectType.ToString(), ObjectType.ToString()));
        }
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, DeviceBucketType deviceBucketType, string name)
        {
            if (childObjectType == ObjectType.DeviceBucket)
                return ChildDeviceBuckets.AddNew(deviceBucketType, name);

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.EXP_NOT_SUPPORTED_ADDNEW, childObjectType.ToString(), ObjectType.ToString()));
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            // The cast calls the base list's AddNew(string) and not any DeviceBucketList overload.
            if (childObjectType == ObjectType.DeviceBucket)
                return ((DomainObjectListBase<DeviceBucket, DeviceToolbox>)ChildDeviceBuckets).AddNew(name);

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.EXP_NOT_SUPPORTED_ADDNEW, childObjectType.ToString(), ObjectType.ToString()));
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            if (childObjectType == ObjectType.DeviceBucket)
                return ChildDeviceBuckets.InsertNew(index);

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.EXP_NOT_SUPPORTED_ADDNEW, childObjectType.ToString(), ObjectType.ToString()));
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            if (childObjectType == ObjectType.DeviceBucket)
                return ChildDeviceBuckets.InsertNew(index, name);

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.EXP_NOT_SUPPORTED_ADDNEW, childObjectType.ToString(), ObjectType.ToString()));
        }

        internal override void MoveChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.DeviceBucket)
            {
                // Moving to the end passes an existing bucket to the list's Add instead of
                // creating a new one.
                ChildDeviceBuckets.Add((DeviceBucket)child);
                return;
            }

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.EXP_NOT_SUPPORTED_ADDNEW, child.ObjectType.ToString(), ObjectType.ToString()));
        }

        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (child.ObjectType == ObjectType.DeviceBucket)
            {
                // The index is passed straight to Insert, so its range is whatever the list
                // accepts.
                ChildDeviceBuckets.Insert(index, (DeviceBucket)child);
                 return;
            }

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.EXP_NOT_SUPPORTED_ADDNEW, child.ObjectType.ToString(), ObjectType.ToString()));
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Both accessors read through ChildDeviceBuckets, so the first call loads the buckets.
        /// </summary>
        public ReadOnlyCollection<DeviceBucket> GetChildDeviceBuckets()
        {
            return ChildDeviceBuckets.GetContents();
        }

        public BelridorObservableReadOnlyCollection<DeviceBucket> ObservableDeviceBuckets => ChildDeviceBuckets.GetObservableContents();
        #endregion

        #region New Command Based Child
        /// <summary>
        /// Add new <see cref="DeviceBucket"/>: sends a command to the controller with the device bucket type specified.
        /// </summary>
        /// <returns> Newly created <see cref="DeviceBucket"/>. </returns>
        public DeviceBucket AddNewDeviceBucket(DeviceBucketType deviceBucketType)
        {
            // The command returns the toolbox it worked on, and the new bucket is then read as the
            // last item of the list, so this relies on the add appending.
            ICommand command = new Commands.AddNewDeviceBucketCommand(this, ObjectType.DeviceBucket, deviceBucketType);
            var toolbox = (DeviceToolbox)command.Execute();
            return toolbox.ChildDeviceBuckets[toolbox.ChildDeviceBuckets.Count - 1];
        }

        /// <summary>
        /// Add new <see cref="DeviceBucket"/>: specifies name and device bucket type.
        /// </summary>
        /// <returns> Newly created <see cref="DeviceBucket"/>. </returns>
        public DeviceBucket AddNewDeviceBucket(DeviceBucketType deviceBucketType, string name)
        {
            ICommand command = new Commands.AddNewDeviceBucketCommand(this, ObjectType.DeviceBucket, deviceBucketType, name);
            var toolbox = (DeviceToolbox)command.Execute();
            return toolbox.ChildDeviceBuckets[toolbox.ChildDeviceBuckets.Count - 1];
        }

        /// <summary>
        /// Add new <see cref="DeviceBucket"/>: sends a command to the controller with name by default.
        /// </summary>
        /// <returns> Newly created <see cref="DeviceBucket"/>. </returns>
        public DeviceBucket AddNewDeviceBucket()
        {
            ICommand command = new Commands.AddNewChildCommand(this, ObjectType.DeviceBucket);
            var toolbox = (DeviceToolbox)command.Execute();
            return toolbox.ChildDeviceBuckets[toolbox.ChildDeviceBuckets.Count - 1];
        }

        /// <summary>
        /// Add new <see cref="DeviceBucket"/>: specifies name.
        /// </summary>
        /// <returns> Newly created <see cref="DeviceBucket"/>. </returns>
        public DeviceBucket AddNewDeviceBucket(string name)
        {
            ICommand command = new Commands.AddNewChildCommand(this, ObjectType.DeviceBucket, name);
            var toolbox = (DeviceToolbox)command.Execute();
            return toolbox.ChildDeviceBuckets[toolbox.ChildDeviceBuckets.Count - 1];
        }

        /// <summary>
        /// Add new <see cref="DeviceBucket"/>: specifies index, sends command to controller with name by default.
        /// </summary>
        /// <returns> Newly created <see cref="DeviceBucket"/>. </returns>
        public DeviceBucket AddNewDeviceBucket(int index)
        {
            // The index overloads read the new bucket back from the requested index instead of
            // from the end; for example, index 0 in a list of three returns the bucket that is now
            // first.
            ICommand command = new Commands.AddNewChildCommand(this, ObjectType.DeviceBucket, index);
            var toolbox = (DeviceToolbox)command.Execute();
            return toolbox.ChildDeviceBuckets[index];
        }

        /// <summary>
        /// Add new <see cref="DeviceBucket"/>: specifies index and name.
        /// </summary>
        /// <returns> Newly created <see cref="DeviceBucket"/>. </returns>
        public DeviceBucket AddNewDeviceBucket(int index, string name)
        {
            ICommand command = new Commands.AddNewChildCommand(this, ObjectType.DeviceBucket, name, index);
            var toolbox = (DeviceToolbox)command.Execute();
            return toolbox.ChildDeviceBuckets[index];
        }

        /// <summary>
        /// Moves existing <see cref="DeviceBucket"/> to end of the Collection.
        /// </summary>
        public void MoveDeviceBucket(DeviceBucket child)
        {
            // The command performs the move and returns nothing, so the caller keeps its own
            // reference to child.
            ICommand command = new Commands.MoveChildCommand(this, child);
            command.Execute();
        }

        /// <summary>
        /// Moves existing <see cref="DeviceBucket"/> to the index of the Collection.
        /// </summary>
        public void MoveDeviceBucket(int index, DeviceBucket child)
        {
            ICommand command = new Commands.MoveChildCommand(this, child, index);
            command.Execute();
        }
        #endregion

        #region Writer

        /// <summary>
        /// Method to transfer the data of the current DeviceToolbox object to the columns.
        /// </summary>
        /// <param name="writer">TabularWriter object</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written even for a deleted toolbox, and for a deleted one it is the only
            // column written.
            writer.Write("Id", Id);
            if (IsDeleted)
                return;
            //Attributes.
            writer.Write("WhereUsedId", GetWhereUsedId());
            writer.Write("ObjectType_Processor",              ObjectType);
            // Parent id and type go to the _Processor columns; with no parent, the casts give each
            // null a uint? or ushort? type for the writer.
            if (BelridorParent != null)
            {
                writer.Write("ParentID_Processor",                BelridorParent.Id);
                writer.Write("ParentType_Processor",              BelridorParent.ObjectType);
            }
            else
            {
                writer.Write("ParentID_Processor",      (uint?)   null);
                writer.Write("ParentType_Processor",    (ushort?) null);
            }
            writer.Write("SortOrder_Processor",               SortOrder);
            writer.Write("Name",                             Name);
            writer.Write("ActionId", ActionId.Code);

            // The parent id is written a second time, in the plain ParentID column, following the
            // same null rule.
            if (BelridorParent != null)
            {
                writer.Write("ParentID", BelridorParent.Id);
            }
            else
            {
                writer.Write("ParentID", (uint?) null);
            }

            // DesignRevision is always written as 1.
            ushort designRevision = 1; //Set the DesignRevision to the current version.
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", DatabaseRevision);

            writer.Write("SortOrder", SortOrder);
        }
        #endregion

        #region DBFetch

        /// <summary>
        /// Function to Load All DeviceToolbox objects from the database.
        /// </summary>
        /// <param name="reader">Sql Data Reader object, reader object contained the value of all objects, initialized by caller.</param>
        /// <exception cref="BelridorInvalidArgumentException">Thrown when <paramref name="reader"/> is <see langword="null"/>. </exception> 
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Rejects a null reader with BelridorInvalidArgumentException before anything is read.
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.EXP_NULL_INVALID_OBJECT, nameof(reader));
            // Walks every result set of the reader, not only the first, and loads each row through
            // the cache, so rows for toolboxes already in memory leave those objects unchanged.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #endregion

        public override void CompileProcessorsToTransferTo()
        {
            // No Code needed here as this class' data is not transferred outside of design and load.
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Attaches a bucket read from the database to this toolbox; any other child type
            // throws BelridorInvalidArgumentException.
            if (child.ObjectType == ObjectType.DeviceBucket)
            {
                ChildDeviceBuckets.LoadItem((DeviceBucket)child);
                return;
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.EXP_DBFETCH_NOTSUPPORTED_CHILDTYPE, typeof(DeviceToolbox).ToString());
        }
    }

    internal class DeviceToolboxList : DomainObjectListBase<DeviceToolbox, Project>
    {
        #region Constructor
        public DeviceToolboxList(Project parent, string listName)
            : base(parent, listName)
        {
            // The base name for generated toolbox names comes from a localized string, read with a
            // null culture.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.STRING_PROJECT_TOOLBOXDEV, (CultureInfo)null);
        }
        #endregion

        #region Methods of Class DomainObjectListBase

        public override void Fetch()
        {
            // The project is fetched before FetchDeviceToolboxList, which reassigns
            // OwnerOfTheList, and it is set back as the owner afterwards.
            uint id = OwnerOfTheList.Id;
            Project parentProject = Project.Fetch(id);
            FetchDeviceToolboxList(id);
            OwnerOfTheList = parentProject;
        }

        private void FetchDeviceToolboxList(uint parentProjectId)
        {
            // A new project has no saved rows, so nothing is queried and the list stays as it is.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider readerProvider = DataAccessManager.NewProjectProvider("sel_DeviceToolboxesInProject"))
                {
                    readerProvider.Add("@ProjectID", parentProjectId);
                    IBelridorDataReader reader = readerProvider.ExecuteReader();
                    OwnerOfTheList = Project.Fetch(parentProjectId);

                    // List-changed events on the project are off while the rows are added, and are
                    // turned back on after the loop.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Each row goes through the cache, so a toolbox already in memory is added
                        // as that same instance.
                        DeviceToolbox child = DeviceToolbox.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(child);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #endregion Methods of Class DomainObjectListBase

        #region New Generation Methods

        /// <summary>
        /// Method to create a new DeviceToolbox  and add to this list with auto generated name
        /// </summary>
        /// <returns>DeviceToolbox object.</returns>
        public DeviceToolbox AddNew(DesignAction actionId)
        {
            // The auto-named overloads generate the name from the list; the named overloads take
            // the name as given, with no duplicate check here.
            DeviceToolbox child = DeviceToolbox.Create(GetNextObjectName(3), OwnerOfTheList, actionId);
            Add(child);

            return child;
        }

        /// <summary>
        /// Method to create a new DeviceToolbox  and insert to this list with auto generated name
        /// </summary>
        /// <returns>DeviceToolbox object.</returns>
        public DeviceToolbox InsertNew(int index, DesignAction actionId)
        {
            DeviceToolbox child = DeviceToolbox.Create(GetNextObjectName(3), OwnerOfTheList, actionId);
            // Insert places the new toolbox at index and shifts the later toolboxes back by one.
            Insert(index, child);
            return child;
        }

        /// <summary>
        /// Method to create a new DeviceToolbox  and add to this list with given name <paramref name="name"/>
        /// </summary>
        /// <param name="name">Name for the DeviceToolbox object being created.</param>
        /// <returns>DeviceToolbox object.</returns>
        public DeviceToolbox AddNew(string name, DesignAction actionId)
        {
            DeviceToolbox child = DeviceToolbox.Create(name, OwnerOfTheList, actionId);
            Add(child);

            return child;
        }

        /// <summary>
        /// Method to create a new DeviceToolbox  and insert to this list with given name <paramref name="name"/> at the index postion <paramref name="index"/>
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="name">Name for the DeviceToolbox object being created.</param>
        /// <returns>DeviceToolbox object.</returns>
        public DeviceToolbox InsertNew(int index, string name, DesignAction actionId)
        {
            DeviceToolbox child = DeviceToolbox.Create(name, OwnerOfTheList, actionId);
            Insert(index, child);
            return child;
        }
        #endregion

        #region Instance Methods
        internal DeviceToolbox GetToolboxForActionId(DesignAction designAction)
        {
            // A linear scan that returns the first toolbox whose ActionId is the same DesignAction
            // instance, or null when none matches; with duplicates the earlier one wins.
            foreach (DeviceToolbox deviceToolbox in Items)
            {
                if (ReferenceEquals(deviceToolbox.ActionId, designAction))
                {
                    return deviceToolbox;
                }
            }
            return null;
        }
        #endregion
    }
}
