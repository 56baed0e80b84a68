/*
 * A load-shedding item belonging to a ProcessorSystem, holding a demand-goal shed amount and a
 * programming model and stored as one project-database row. New items come from Create, which
 * gives them a dual-action programming model. Stored items come from FetchInternal, which checks
 * pending deletes and the cache before reading a row. InitializeFromDatabase fills the fields with
 * events suppressed, marks the item old, caches it and then loads its programming model.
 * WriteProperties writes the columns back.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects
{
    public class LoadShedding : ProjectDomainObjectBase, IProgrammableItem
    {
        /// <summary>
        /// WriteProperties uses these names as column names, and InitializeFromDatabase uses two of
        /// them. The DemandGoalLoadShedAmount name is also the property name that
        /// SetPropertyInternal matches and that the change event carries.
        /// </summary>
        private const string IdPropertyName = "Id";
        private const string ObjectTypeProcessorPropertyName = "ObjectType_Processor";
        private const string ParentIdPropertyName = "ParentId_Processor";
        private const string ParentTypeProcessorPropertyName = "ParentType_Processor";
        private const string SortOrderPropertyName = "SortOrder";
        private const string NameProcessorPropertyName = "Name_Processor";
        private const string DemandGoalLoadShedAmountPropertyName = "DemandGoalLoadShedAmount";

        #region Local Variable
        /// <summary>
        /// Created on first use by the ProgrammingModelContainer property. DeleteDescendants reads
        /// the field directly, so an item whose container was never created has nothing to clear.
        /// </summary>
        private ProgrammingModelContainer programmingModelContainer;
        private int demandGoalLoadShedAmount;
        #endregion

        #region Constructors
        /// <summary>
        /// Used only by FetchInternal to make an empty item that a database row then fills; no
        /// programming model is made here.
        /// </summary>
        private LoadShedding()
        {
            ObjectType = ObjectType.LoadShedding;
        }

        private LoadShedding(string name, ProcessorSystem belridorParent)
            : base(ObjectType.LoadShedding, name, belridorParent)
        {
            // Assigned through the ProgrammingModel setter, so the model goes into the lazily
            // created container.
            ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.DualActionProgrammingModel);
        }
        #endregion

        #region Object Properties

        #region Active Values
        /// <summary>
        /// DemandLoadShedAmount is the value of contribution of this load shed in relative to the processor. 
        /// </summary>
        public int DemandGoalLoadShedAmount
        {
            get { return demandGoalLoadShedAmount; }
            // Only a real change raises the change event and marks the item dirty. Outside this
            // assembly the value is changed through SetPropertyInternal.
            internal set { if (demandGoalLoadShedAmount != value) { demandGoalLoadShedAmount = value; RaisePropertyChangeAndMarkDirty(DemandGoalLoadShedAmountPropertyName); } }
        }
        #endregion

        #endregion

        #region Managers
        private ProgrammingModelContainer ProgrammingModelContainer => programmingModelContainer ?? (programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel"));
        public ProgrammingModel ProgrammingModel
        {
            get
            {
                return ProgrammingModelContainer.ProgrammingModel;
            }
            set
            {
                // Assigning the model already held does nothing, so the item is not marked dirty.
                if (ProgrammingModelContainer.ProgrammingModel != value)
                {
                    ProgrammingModelContainer.ProgrammingModel = value;
                    RaisePropertyChangeAndMarkDirty("ProgrammingModel");
                }
            }
        }
        #endregion

        #region Lazy Fetch
        /// <summary>
        /// The order matters. An item that is deleted but not yet committed returns null even if it
        /// is still cached. Otherwise the cache is tried first, and only then the database: the
        /// given reader row or, with no reader, a sel_LoadShedding query for id.
        /// </summary>
        private static LoadShedding FetchInternal(uint id, IBelridorDataReader reader)
        {
            // if it has been deleted, but not yet commited to the database. do not return it.
            if (DeleteManager.IsContained(ObjectType.LoadShedding, id))
                return null;
            LoadShedding loadShedding = Cache.GetCache().Get(ObjectType.LoadShedding, id) as LoadShedding;
            if (loadShedding == null)
            {
                loadShedding = new LoadShedding();
                if (reader == null)
                    loadShedding.DBFetch(id);
                else
                    loadShedding.InitializeFromDatabase(reader);
                // If filling did not leave a valid Id, null is passed on instead of an empty item.
                if (!loadShedding.HasValidId)
                    loadShedding = null;
            }
            return ValidateAndReturn(loadShedding);
        }
        #endregion

        #region Creation
        internal static LoadShedding Create(string name, ProcessorSystem belridorParent)
        {
            return new LoadShedding(name, belridorParent);
        }
        #endregion

        #region Get
        /// <summary>
        /// The reader must be positioned on a row. Its LoadSheddingID selects the cached item or
        /// fills a new one from that same row.
        /// </summary>
        internal static LoadShedding CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetLoadSheddingIdFromReader(reader), reader);
        }

        public static LoadShedding Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetLoadSheddingIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 yields a nullable value, so a null LoadSheddingID makes .Value throw
            // InvalidOperationException.
            return reader.GetUInt32("LoadSheddingID").Value;
        }

        protected void DBFetch(uint id)
        {
            // Only the first returned row is used. With no row the item stays unfilled, and
            // FetchInternal discards it if its Id is not valid.
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_LoadShedding"))
            {
                dataProvider.Add("@InpLoadSheddingID", id);
                IBelridorDataReader reader = dataProvider.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }
        #endregion

        #region Initialization
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed from here until after MarkOld, covering the setup of the
            // fields, where-used and parent.
            SuppressEvent = true;
            id = GetLoadSheddingIdFromReader(reader);
            uint parentId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(parentId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32(SortOrderPropertyName);
            demandGoalLoadShedAmount = reader.GetNotNullInt32(DemandGoalLoadShedAmountPropertyName);
            // The parent is set as a lazy reference that holds ParentID and uses
            // ProcessorSystem.Fetch as its loader.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), ProcessorSystem.Fetch));
            MarkOld();
            SuppressEvent = false;
            // The item is cached before its programming model is fetched. A null
            // ProgrammingModelID means no model is fetched.
            Cache.GetCache().Add(this);

            if (reader.GetUInt32("ProgrammingModelID") != null)
                ProgrammingModelContainer.FetchProgrammingModel(reader.GetUInt32("ProgrammingModelID").Value);
        }

        protected override void DeleteDescendants()
        {
            programmingModelContainer?.Clear();
        }

        /// <summary>
        /// Business-rule pre-validation runs for every property before anything changes. For
        /// DemandGoalLoadShedAmount the old value is returned and the new one is converted with
        /// Convert.ToInt32, which rounds halves to even, so 2.5 becomes 2. Other names go to the
        /// base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object returnValue;
            if (propertyName == DemandGoalLoadShedAmountPropertyName)
            {
                returnValue = DemandGoalLoadShedAmount;
                DemandGoalLoadShedAmount = Convert.ToInt32(propertyValue);
            }
            else
            {
                returnValue = base.SetPropertyInternal(propertyName, propertyValue);
            }
            return returnValue;
        }

        /// <summary>
        /// If the parent processor system lists processors to transfer to and has a master
        /// processor Id, the item is mapped to those processors with that master. Otherwise only
        /// its Id is added to the map.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            ReadOnlyCollection<uint> listOfProcessorsToTransferTo = BelridorParent.ProcessorsToTransferToIds;
            uint? masterProcessorId = BelridorParent.MasterProcessorId;
            if (listOfProcessorsToTransferTo.Count > 0 && masterProcessorId != null)
            {
                Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, listOfProcessorsToTransferTo, masterProcessorId);
            }
            else
            {
                Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
            }
        }

        /// <summary>
        /// Only a DualActionProgrammingModel child is accepted, and it becomes ProgrammingModel.
        /// Any other object type throws BelridorInvalidArgumentException.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.DualActionProgrammingModel)
                ProgrammingModel = (ProgrammingModel)child;
            else
                throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(Infrastructure.I18N.I18NStringKey.CanOnlyAddChildObject, typeof(DualActionProgrammingModel).ToString());
        }
        #endregion

        #region Write
        /// <summary>
        /// Id is always written, and a deleted item writes nothing else. Name is written as both
        /// Name and Name_Processor, the parent Id as both ParentId_Processor and ParentID, and
        /// DesignRevision is always 1. ProgrammingModel must be set, because its Id is read here.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write(IdPropertyName, Id);
            if (IsDeleted)
                return;

            writer.Write("WhereUsedId", GetWhereUsedId());
            writer.Write(ObjectTypeProcessorPropertyName, (ushort)ObjectType);
            writer.Write(ParentIdPropertyName, BelridorParent.Id);
            writer.Write(ParentTypeProcessorPropertyName, (ushort)BelridorParent.ObjectType);
            writer.Write("Name", Name);
            writer.Write("DesignRevision", (ushort)1);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write(SortOrderPropertyName, SortOrder);
            writer.Write(NameProcessorPropertyName, Name);
            writer.Write(DemandGoalLoadShedAmountPropertyName, DemandGoalLoadShedAmount);
            writer.Write("ParentID", BelridorParent.Id);
            writer.Write("ProgrammingModelID", ProgrammingModel.Id);
        }

        #endregion

        #region Load All Objects From DB
        /// <summary>
        /// A null reader throws BelridorInvalidArgumentException. Otherwise every row of every
        /// result set goes to CreateNewIfNotInCacheElseReturnCachedVersion, and the returned items
        /// are not kept.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(Infrastructure.I18N.I18NStringKey.InvalidObject, "reader");
            }
            else
            {
                while (reader.Read())
                    LoadShedding.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                while (reader.NextResult())
                {
                    while (reader.Read())
                        LoadShedding.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
        }
        #endregion
        #region Programming Model
        public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
        {
            // The change runs as a CreateProgrammingModelCommand, and the model is read from the
            // LoadShedding that Execute returns.
            return ((LoadShedding)new CreateProgrammingModelCommand(this, objectType).Execute()).ProgrammingModel;
        }

        public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable variableObject)
        {
            // Simple conditional programming models are not supported for this item, so this
            // always throws.
            throw new NotSupportedException();
        }

        internal ProgrammingModel CreateProgrammingModelInternal(ObjectType objectType)
        {
            // A new model replaces the old one only when none exists or its type differs. A model
            // of the requested type is returned as is, without marking the item dirty.
            if ((ProgrammingModel == null) || (ProgrammingModel.ObjectType != objectType))
            {
                ProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType);
                RaisePropertyChangeAndMarkDirty("ProgrammingModel");
            }
            return ProgrammingModel;
        }
        #endregion
        
    }
}
