/*
 * Represents one saved channel setup of a project: a channel layout kind, a configuration number
 * and a colour-temperature mixing method. Outside this class these values change only through
 * SetPropertyInternal. New setups come from Create. Stored ones come from FetchInternal, which
 * returns the cached copy or builds one from a data reader row or from its own query and then
 * caches it. WriteProperties hands the state to a writer for saving. The emitters that use the
 * setup are kept in an association list that FetchEmitterForEmitterChannelConfig fills from the
 * database.
 */
using System.Linq;
using System.Text;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Commands;
using System.Collections.ObjectModel;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class EmitterChannelConfig : ProjectDomainObjectBase
    {
        #region Properties
        private ChannelConfig channelConfigType;
        public ChannelConfig ChannelConfigType
        {
            get { return channelConfigType; }
            // The setter is private, so other classes change this value only through
            // SetPropertyInternal, which runs business-rule prevalidation first; the same holds
            // for the two properties below.
            private set { SetPropertyAndMarkDirty(ref channelConfigType, value, "ChannelConfigType"); }
        }

        private uint channelConfigID;
        public uint ChannelConfigID
        {
            get { return channelConfigID; }
            private set { SetPropertyAndMarkDirty(ref channelConfigID, value, "ChannelConfigID"); }
        }

        private CctMixingStrategy cctMixingStrategy;
        public CctMixingStrategy CctMixingStrategy
        {
            get { return cctMixingStrategy; }
            private set { SetPropertyAndMarkDirty(ref cctMixingStrategy, value, "CctMixingStrategy"); }
        }
        #endregion

        /// <summary>
        /// Only DualCct setups resolve here. For any other ChannelConfigType, or when no entry in
        /// DualCCTConfigInfoList has an Id equal to ChannelConfigID, the result is null. For
        /// example, type DualCct with ChannelConfigID 4 yields the list entry whose Id is 4.
        /// </summary>
        public DualCCTConfigInfo DualCCTConfig
        {
            get
            {
                DualCCTConfigInfo dualCctConfigInfo = null;
                if (ChannelConfigType == ChannelConfig.DualCCTConfig)
                {
                    dualCctConfigInfo = DualCCTConfigInfo.DualCCTConfigInfoList.FirstOrDefault(
                        delegate(DualCCTConfigInfo dualCCTConfig)
                        {
                            return dualCCTConfig.Id == ChannelConfigID;
                        });
                }
                return dualCctConfigInfo;
            }
        }

        static EmitterChannelConfig()
        {
        }

        #region Constructors
        /// <summary>
        /// Used only by Create, for setups that do not yet exist in the database.
        /// </summary>
        private EmitterChannelConfig(string name, ProjectDomainObjectBase belridorParent, uint channelConfigID, ChannelConfig channelConfig, CctMixingStrategy cctMixingStrategy)
            : base(ObjectType.EmitterChannelConfig, name, belridorParent)
        {
            this.ChannelConfigID = channelConfigID;
            this.ChannelConfigType = channelConfig;
            this.CctMixingStrategy = cctMixingStrategy;
        }

        /// <summary>
        /// Used only by FetchInternal. DBFetch or InitializeFromDatabase fills the fields
        /// afterwards, so only the object type is set here.
        /// </summary>
        private EmitterChannelConfig()
            : base()
        {
            this.ObjectType = ObjectType.EmitterChannelConfig;
        }

        /// <summary>
        /// Matches when the lamp's SmartLampInfo has the same configuration number and channel
        /// layout, and the mixing method derived from its assigned fixture's load type is the same.
        /// The lamp, its SmartLampInfo and its AssignedFixture must all be non-null.
        /// </summary>
        public bool Equals(SmartLampBase smartLampBase)
        {
            return ChannelConfigID == smartLampBase.SmartLampInfo.ChannelConfigID &&
                ChannelConfigType == smartLampBase.SmartLampInfo.ChannelConfig &&
                CctMixingStrategy == smartLampBase.AssignedFixture.LoadType.GetCctMixingStrategy();
        }

        #endregion Constructors

        #region CreateNew
        internal static EmitterChannelConfig Create(string name, ProjectDomainObjectBase belridorParent, uint channelConfigID, ChannelConfig channelConfig, CctMixingStrategy cctMixingStrategy)
        {
            EmitterChannelConfig newEmitterChannelConfig = new EmitterChannelConfig(name, belridorParent, channelConfigID, channelConfig, cctMixingStrategy);
            return newEmitterChannelConfig;
        }

        /// <summary>
        /// Reads the EmitterChannelConfigID column of the current row and defers to FetchInternal,
        /// so a cached object takes precedence over the row's data.
        /// </summary>
        internal static EmitterChannelConfig CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetUInt32("EmitterChannelConfigID").Value, reader);
        }

        /// <summary>
        /// Returns null for an id held by DeleteManager, even if a copy is cached. Otherwise a
        /// cached object is reused unchanged. A missing one is built from the given row, or from
        /// its own query when reader is null, which is how Fetch calls it.
        /// </summary>
        internal static EmitterChannelConfig FetchInternal(uint id, IBelridorDataReader reader)
        {
            EmitterChannelConfig emitterChannelConfig = null;

            if (DeleteManager.IsContained(ObjectType.EmitterChannelConfig, id))
            {
                return null;
            }

            emitterChannelConfig = Cache.GetCache().Get(ObjectType.EmitterChannelConfig, id) as EmitterChannelConfig;

            // If it's not in the cache, create a new one...
            if (emitterChannelConfig == null)
            {
                emitterChannelConfig = new EmitterChannelConfig();

                if (reader == null)
                {
                    // If the query returns no row, the object is left unfilled and uncached.
                    emitterChannelConfig.DBFetch(id);
                }
                else
                {
                    emitterChannelConfig.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(emitterChannelConfig);
        }

        internal static EmitterChannelConfig Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbRead = DataAccessManager.NewProjectProvider("sel_EmitterChannelConfig"))
            {
                dbRead.Add("@EmitterChannelConfigID", id);

                IBelridorDataReader reader = dbRead.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Walks every row of the first result set and then every row of each further result set,
        /// so one batch query can return several row groups. Each row goes through the cache check,
        /// so objects already loaded keep their in-memory state. A null reader raises the
        /// internal-error exception.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CE_SERIOUS_INTERNAL_ERROR, "reader");
            }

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
        #endregion // CreateNew

        /// <summary>
        /// Fields are written directly, bypassing the dirty-marking setters. SuppressEvent stays
        /// set throughout, so loading raises no change notifications, and MarkOld then flags the
        /// object as stored.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;

            id = reader.GetUInt32("EmitterChannelConfigID").Value;
            sortOrder = reader.GetInt32("SortOrder").Value;
            name = reader.GetNotNullString("Name");
            SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));
            channelConfigType = (ChannelConfig)reader.GetUInt32("ChannelConfigType").Value;
            channelConfigID = reader.GetNotNullUInt32("ChannelConfigID");
            cctMixingStrategy = (CctMixingStrategy)reader.GetNotNullUInt32("CctMixingStrategy");
            MarkOld();

            // A row without an Xid gets one generated, so every loaded object ends up with an Xid.
            xid = reader.GetString("Xid");
            if (xid == null)
            {
                generateXID(true);
            }

            this.SuppressEvent = false;
            // The object is cached only after all its fields are set, so later FetchInternal calls
            // for this id receive a filled object.
            Cache.GetCache().Add(this);
            // Each load from a row replaces the emitter list with a fresh one.
            CreateAssignedEmittersList();
        }

        internal override void WriteProperties(IWriter visitor)
        {
            visitor.Write("Id", Id);
            // For a deleted object only Id is written. The other properties, including the parent
            // details that need BelridorParent, are skipped.
            if (IsDeleted == false)
            {
                visitor.Write("WhereUsedId", GetWhereUsedId());
                visitor.Write("ParentId", BelridorParent.Id);
                visitor.Write("ParentType", (ushort)BelridorParent.ObjectType);
                visitor.Write("SortOrder", SortOrder);
                visitor.Write("Name", Name);
                visitor.Write("ChannelConfigType", (uint)ChannelConfigType);
                visitor.Write("ChannelConfigID", ChannelConfigID);
                visitor.Write("CctMixingStrategy", (uint)CctMixingStrategy);
                visitor.Write("Xid", Xid);
            }
        }

        /// <summary>
        /// Only a project may own this object. The parent id is wrapped with Project.Fetch in a
        /// ReferenceLazyLoad, and any other parent type throws PERSIST_BAD_PARENT.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            if (parentObjectType == ObjectType.Project)
            {
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Project.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.PERSIST_BAD_PARENT, parentObjectType, ObjectType);
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs before any field is touched. The method returns the previous
            // value, and names other than the three below go to the base class.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;

            switch (propertyName)
            {
                case "ChannelConfigType":
                    oldValue = ChannelConfigType;
                    // The unboxing cast needs a boxed ChannelConfig; a value of any other boxed
                    // type throws InvalidCastException.
                    ChannelConfigType = (ChannelConfig)propertyValue;
                    break;
                case "ChannelConfigID":
                    oldValue = ChannelConfigID;
                    // Unboxing needs an exact uint: a boxed int 5 throws InvalidCastException,
                    // while 5u works.
                    ChannelConfigID = (uint)propertyValue;
                    break;
                case "CctMixingStrategy":
                    oldValue = CctMixingStrategy;
                    CctMixingStrategy = (CctMixingStrategy)propertyValue;
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        protected override void DeleteDescendants()
        {
        }

        #region AssociatedItems
        #region AssociatedEmitters
        // Emitters for this EmitterChannelConfig. This is a collection of AssociationBase.
        private AssociationList<Emitter, EmitterChannelConfig> emitters;

        /// <summary>
        /// Creates the list on first access when InitializeFromDatabase has not run, as happens for
        /// objects made by Create.
        /// </summary>
        private AssociationList<Emitter, EmitterChannelConfig> AssignedEmitters
        {
            get 
            {
                if (emitters == null) 
                    CreateAssignedEmittersList();

                return emitters; 
            }
        }

        public ReadOnlyCollection<Emitter> GetAssignedEmitters()
        {
            return AssignedEmitters.GetContents();
        }

        #endregion

        protected override void DeleteInternal()
        {
            // ToList copies the emitters first, so removing each one does not alter the sequence
            // being walked. All emitters are unassigned before the base delete runs.
            GetAssignedEmitters().ToList().ForEach(delegate(Emitter emitterAssociation) { this.UnassignItemInternal(emitterAssociation); });

            base.DeleteInternal();
        }

        /// <summary>
        /// Goes through AssignItemCommand rather than calling AssignItemInternal directly, and the
        /// command runs at once; UnassignEmitter follows the same pattern.
        /// </summary>
        public void AssignEmitter(Emitter emitter)
        {
            AssignItemCommand assignItemCommand = new AssignItemCommand(this, emitter);
            assignItemCommand.Execute();
        }

        public void UnassignEmitter(Emitter emitter)
        {
            UnassignItemCommand unassignItemCommand = new UnassignItemCommand(this, emitter);
            unassignItemCommand.Execute();
        }

        private void CreateAssignedEmittersList()
        {
            // FetchEmitterForEmitterChannelConfig is passed as the method the list uses to load
            // its items.
            this.emitters = new AssociationList<Emitter, EmitterChannelConfig>(this, "AssociatedEmitters", new AssociationBase<Emitter, EmitterChannelConfig>.FetchItemsMethod(FetchEmitterForEmitterChannelConfig));
        }

        /// <summary>
        /// Loading items can change the dirty state. The state before loading is kept, and the
        /// object is marked clean again only if it was clean beforehand. A new object has nothing
        /// stored, so it skips the query.
        /// </summary>
        private void FetchEmitterForEmitterChannelConfig()
        {
            bool isDirty = false;

            if (IsDirty)
            {
                isDirty = true;
            }

            if (IsNew == false)
            {
                using (IDBProvider dbRead = DataAccessManager.NewProjectProvider("sel_EmittersAllForEmitterChannelConfig"))
                {
                    dbRead.Add("@EmitterChannelConfigID", this.Id);

                    IBelridorDataReader reader = dbRead.ExecuteReader();

                    while (reader.Read())
                    {
                        Emitter emitter = Emitter.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Null results from the factory are skipped.
                        if (emitter != null)
                        {
                            // Uses the emitters field directly because the list already exists by
                            // the time it calls this method.
                            this.emitters.LoadItem(emitter);
                        }
                    }
                }
            }

            if (!isDirty)
            {
                MarkClean();
            }
        }

        /// <summary>
        /// Accepts only a child whose ObjectType is EMITTER_ASSOCIATION and adds it as an Emitter;
        /// any other type throws PERSIST_ASSIGN_FAIL_BASIC_COND.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.Emitter)
            {
                AssignedEmitters.AddItem((Emitter)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.PERSIST_ASSIGN_FAIL_BASIC_COND, typeof(EmitterChannelConfig).ToString());
            }
        }

        /// <summary>
        /// Applies the same type rule as AssignItemInternal but removes the item instead of adding
        /// it. DeleteInternal relies on it to detach every emitter.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.Emitter)
            {
                AssignedEmitters.RemoveItem((Emitter)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.PERSIST_ASSIGN_FAIL_BASIC_COND, typeof(EmitterChannelConfig).ToString());
            }
        }

        #endregion
    }
}
