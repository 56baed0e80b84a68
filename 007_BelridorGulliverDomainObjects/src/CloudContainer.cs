/*
 * Models the one-per-processor container of cloud-shared items, whose only child is a voice
 * command keypad, and builds instances either new or from database rows. New containers come from
 * Create, and their constructor at once makes the keypad through the single-child wrapper, using a
 * model found in the visible model list. Stored containers come through FetchInternal, which
 * returns null for ids queued for deletion, reuses a cached instance when there is one, and
 * otherwise fills a new one by its own query or from a reader already on a row.
 * InitializeFromDatabase then adds that instance to the cache. The keypad wrapper is built and
 * fetched lazily on first access, and WriteProperties and LoadChildInternal serve the save and
 * load framework.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class is a container for all the objects that can be shared to
    /// Belridor Spaces like scenes.
    /// A processor can have only one CloudContainer.
    /// </summary>
    public class CloudContainer : ProjectDomainObjectBase
    {
        #region Member Variables

        /// <summary>
        /// The collection property used to hold the Voice Command Keypad control station
        /// </summary>
        private ControlStationSingleChild childVoiceCommandKeypad;

        /// <summary>
        /// Cached keypad model info that stays null until it is first read through
        /// VoiceCommandKeypadModelInfo, and is searched for again on each read while no match is
        /// found.
        /// </summary>
        private ModelInfo voiceCommandKeypadModelInfo;

        #endregion Member Variables

        #region Constructors

        /// <summary>
        /// Parameterless constructor for loading stored containers: it only sets the object type,
        /// leaves id, name and parent to InitializeFromDatabase, and creates no keypad.
        /// </summary>
        protected CloudContainer()
        {
            ObjectType = ObjectType.CloudContainer;
        }

        /// <summary>
        /// Constructor used to create a new cloud container
        /// </summary>
        protected CloudContainer(string name, ProjectDomainObjectBase belridorParent) :
            base(ObjectType.CloudContainer, name, belridorParent)
        {
            // Every container made through Create gets its keypad here, so a new container always
            // starts with one; loaded containers skip this and get their keypad through
            // LoadChildInternal or the lazy fetch.
            CreateVoiceCommandKeypad();
        }

        #endregion Constructors

        #region Public Properties

        private ControlStationSingleChild ChildVoiceCommandKeypad
        {
            get
            {
                // The wrapper is built and fetched once on first access, and later reads return
                // the same wrapper, so the fetch is not repeated.
                if (this.childVoiceCommandKeypad == null)
                {
                    this.childVoiceCommandKeypad = new ControlStationSingleChild(this, "Voice Command Keypad");
                    this.childVoiceCommandKeypad.Fetch();
                }

                return this.childVoiceCommandKeypad;
            }
        }

        /// <summary>
        /// model information used to create Voice Command Keypad
        /// </summary>
        private ModelInfo VoiceCommandKeypadModelInfo
        {
            get
            {
                if (voiceCommandKeypadModelInfo == null)
                {
                    // Takes the first visible model whose control station device type is the voice
                    // command keypad, and the null check skips models with no device info. If
                    // nothing matches, null is returned and passed on as is to
                    // AddNewControlStationDevice.
                    voiceCommandKeypadModelInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo.ProductInfo.Instance.GetModelInfoList(ModelInfoListType.ControlStationDevices)
                         .FirstOrDefault(info => info.ControlStationDeviceInfo != null
                         && info.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.VoiceCommandKeypad);
                }
                return voiceCommandKeypadModelInfo;
            }
        }

        public ControlStation VoiceCommandKeypad
        {
            get { return this.ChildVoiceCommandKeypad.Value; }
            set
            {
                // Assigning the keypad the container already holds does nothing, so no change
                // event is raised and the container is not marked dirty.
                if (this.VoiceCommandKeypad != value)
                {
                    this.ChildVoiceCommandKeypad.Set(value);
                    this.RaisePropertyChangeAndMarkDirty("VoiceCommandKeypad");
                }
            }
        }

        #endregion Public Properties

        #region Static Methods

        /// <summary>
        /// Loads every row of every result set as a container and discards the returned objects, so
        /// the only lasting effect is the caching done along the way.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader is null)
            {
                throw new BelridorInvalidArgumentException(I18NString.InvalidDBResult, nameof(reader));
            }

            // The do-while reads the current result set before moving on, so a reader with several
            // result sets is walked completely, and the loop ends when NextResult returns false.
            do
            {
                while (reader.Read())
                {
                    _ = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// This is used to get an instance of Cloud Container object
        /// </summary>
        public static CloudContainer Fetch(uint id)
        {
            // Passing no reader makes FetchInternal run its own query when the container is not
            // already cached.
            return FetchInternal(id, null);
        }

        #endregion Static Methods

        #region Static and Internal Methods

        internal static CloudContainer Create(string name, ProjectDomainObjectBase belridorParent)
        {
            var cloudContainer = new CloudContainer(name, belridorParent);
            return cloudContainer;
        }

        internal static CloudContainer CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader must be on a row with a non-null CloudContainerID, because reading Value
            // on an empty nullable throws.
            uint id = reader.GetUInt32("CloudContainerID").Value;
            return FetchInternal(id, reader);
        }

        #endregion Static and Internal Methods

        #region Protected/Private Instance Methods

        private static CloudContainer FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids queued for deletion are treated as missing, so callers must expect null here
            // even when the reader holds the row.
            if (DeleteManager.IsContained(ObjectType.CloudContainer, id))
            {
                return null;
            }

            // On a cache hit the shared instance is returned, and any reader row is not read
            // again.
            var newCloudContainer = Cache.GetCache().Get(ObjectType.CloudContainer, id) as CloudContainer;

            if (newCloudContainer == null)
            {
                newCloudContainer = new CloudContainer();
                if (reader == null)
                {
                    // Without a reader the container queries for itself; if no row comes back, it
                    // is left unfilled and uncached but is still passed to ValidateAndReturn.
                    newCloudContainer.DBFetch(id);
                }
                else
                {
                    newCloudContainer.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(newCloudContainer);
        }

        /// <summary>
        /// Template method called from the relevant DB Access
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Deleting the container clears its keypad child through the wrapper.
            ChildVoiceCommandKeypad.Clear();
        }

        /// <summary>
        /// This api invokes the database provider for performing the Database activity
        /// </summary>
        /// <param name="id">This is the id of the Cloud Container</param>
        private void DBFetch(uint id)
        {
            using IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_CloudContainer");
            dbProvider.Add("@InpCloudContainerID", id);
            IBelridorDataReader reader = dbProvider.ExecuteReader();
            // Only the first row is used, and any further rows are ignored.
            if (reader.Read())
            {
                this.InitializeFromDatabase(reader);
            }
        }

        /// <summary>
        /// Initialize from the database
        /// </summary>
        /// <param name="reader">Reader containing the data</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are filled, so loading raises no property
            // changes; MarkOld then flags the object as stored rather than new.
            this.SuppressEvent = true;
            this.id = reader.GetUInt32("CloudContainerID").Value;
            var whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            // The parent is held as a lazy reference resolved through ProcessorSystem.Fetch, so
            // the processor is not loaded along with the container.
            base.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), ProcessorSystem.Fetch));
            MarkOld();
            this.SuppressEvent = false;

            //Adding the the object to cache
            Cache.GetCache().Add(this);
        }

        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written, but a deleted container writes nothing else.
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("ObjectType", (ushort)ObjectType);
                // BelridorParent must be set at this point, because its Id and ObjectType are read
                // without a null check.
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("Name", this.Name);
            }
        }

        /// <summary>
        /// Load a Child
        /// </summary>
        /// <param name="child">Child to be Loaded</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                // Any control station child is taken to be the keypad, since that is the only
                // child kind; any other child type throws.
                case ObjectType.ControlStation:
                    {
                        this.ChildVoiceCommandKeypad.Set((ControlStation)child);
                        break;
                    }

                default:
                    {
                        throw new BelridorInvalidArgumentException(I18NString.CloudContainerChild, typeof(CloudContainer).ToString());
                    }
            }
        }

        /// <summary>
        /// Create voice command keypad during new cloud container creation
        /// </summary>
        private void CreateVoiceCommandKeypad()
        {
            // SetNew must run first so that VoiceCommandKeypad returns the new control station
            // that the device is added to.
            ChildVoiceCommandKeypad.SetNew();
            VoiceCommandKeypad.AddNewControlStationDevice(VoiceCommandKeypadModelInfo);
        }

        #endregion Protected/Private Instance Methods
    }
}
