/*
 * Represents one power interface assignment owned by a switch-leg controller, holding a fixture
 * count and a load interface model info id. New objects come from Create. Single ids are loaded
 * through Fetch and the sel_PowerInterfaceAssignment query. Whole result sets are loaded from a
 * reader into the shared cache. Every loading path goes through FetchInternal, which checks the
 * DeleteManager and the cache before building anything, and then through InitializeFromDatabase,
 * which marks the object old and caches it. Property edits flow through SetPropertyInternal, and
 * WriteProperties emits the row, with template ids refreshed from the parent first.
 */
#region System namespaces

using System;

#endregion

#region Gulliver namespaces

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    public class PowerInterfaceAssignment : ProjectDomainObjectBase
    {
        /// <summary>
        /// Backing values; InitializeFromDatabase writes them directly without raising events,
        /// while edits reach them only through SetPropertyInternal.
        /// </summary>
        private int _numberOfFixtures;
        private int _loadInterfaceModelInfoId;

        /// <summary>
        /// Used only when loading: it sets the object type, and every other field is filled
        /// afterwards by DBFetch or InitializeFromDatabase.
        /// </summary>
        private PowerInterfaceAssignment()
        {
            ObjectType = ObjectType.PowerInterfaceAssignment;
        }

        /// <summary>
        /// Used by Create for new, unsaved assignments; the base constructor receives the type, the
        /// name and the owning switch-leg controller.
        /// </summary>
        private PowerInterfaceAssignment(string name, SwitchLegController belridorParent) 
            : base(ObjectType.PowerInterfaceAssignment, name, belridorParent)
        {
        }

        public int NumberOfFixtures
        {
            get => this._numberOfFixtures;
            // Assigns through SetProperty rather than the field, so the change reaches
            // SetPropertyInternal's business-rule pre-validation and dirty marking.
            internal set => SetProperty(nameof(NumberOfFixtures), value);
        }

        public int LoadInterfaceModelInfoId
        {
            get => this._loadInterfaceModelInfoId;
            internal set => SetProperty(nameof(LoadInterfaceModelInfoId), value);
        }

        #region Private functions

        /// <summary>
        /// Resolution order: an id that DeleteManager reports as contained yields null without
        /// touching the cache or the database. A cached instance is reused as is. Otherwise a new
        /// object is loaded, by its own query when reader is null, or from the reader's current
        /// row. Every non-null result then passes through ValidateAndReturn.
        /// </summary>
        private static PowerInterfaceAssignment FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.PowerInterfaceAssignment, id))
            {
                return null;
            }

            var retObj = Cache.GetCache().Get(ObjectType.PowerInterfaceAssignment, id) as PowerInterfaceAssignment;
            if (retObj == null)
            {
                retObj = new PowerInterfaceAssignment();
                // A supplied reader is already positioned on the row, so no extra query runs.
                if (reader == null)
                    retObj.DBFetch(id);
                else
                    retObj.InitializeFromDatabase(reader);
            }

            return ValidateAndReturn(retObj);
        }

        #endregion
        #region Factory methods

        /// <summary>
        /// This method is called from the PowerInterfaceAssignmentList class, 
        /// when its AddNew() and Insert() method is called
        /// </summary>
        internal static PowerInterfaceAssignment Create(string name, SwitchLegController belridorParent)
        {
            return new PowerInterfaceAssignment(name, belridorParent);
        }

        internal static PowerInterfaceAssignment CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(PowerInterfaceAssignment.GetPowerInterfaceAssignmentIdFromReader(reader), reader);
        }

        public static PowerInterfaceAssignment Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        // Gets the power interface assignment id from the reader
        public static uint GetPowerInterfaceAssignmentIdFromReader(IBelridorDataReader reader)
        {
            // The column is read as nullable and unwrapped with .Value, so a row without an id
            // throws instead of yielding 0.
            return reader.GetUInt32("PowerInterfaceAssignmentID").Value;
        }
        #endregion

        /// <summary>
        /// If the query returns no row, InitializeFromDatabase is never called, so the object keeps
        /// its default fields and is not added to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_PowerInterfaceAssignment"))
            {
                dbProvider.Add("@InpPowerInterfaceAssignmentID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are assigned directly, so loading raises no
            // property changes; the flag is cleared again before the object is cached.
            SuppressEvent = true;
            this.id = PowerInterfaceAssignment.GetPowerInterfaceAssignmentIdFromReader(reader);
            uint parentWhereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(parentWhereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            //PowerInterfaceAssignment - Specific properties
            this._numberOfFixtures = reader.GetNotNullInt32("NumberOfFixtures");
            this._loadInterfaceModelInfoId = reader.GetNotNullInt32("LoadInterfaceModelInfoId");

            // The parent is held as a lazy reference keyed by ParentSwitchLegControllerID and
            // resolved through SwitchLegController.Fetch only when first needed, so loading an
            // assignment does not load its controller.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>
                (reader.GetUInt32("ParentSwitchLegControllerID"), SwitchLegController.Fetch));

            // Marks the Belridor Object Is already in database, so it wont get committed again
            this.MarkOld();
            // Caching is the last step, so the instance placed in the cache is already fully
            // populated and marked old.
            this.SuppressEvent = false;
            // Add the object to the cache
            Cache.GetCache().Add(this);
        }

        protected override void DeleteDescendants()
        {
            
        }

        /// <summary>
        /// Power interface assignments are sent to the processor only for Radio RA products.
        /// For all other products, the base behaviour applies.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }

        #region Override Methods

        /// <summary>
        /// This method should never be called directly. Should be called by SetProperty
        /// Use PropertyName strings as the propertyName
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules see the proposed value before any field changes. Values are unboxed
            // with an int cast, so a boxed value of another type, such as long, throws
            // InvalidCastException. The old value is returned even when nothing changed, and names
            // not handled here fall through to the base class.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case nameof(NumberOfFixtures):
                {
                    oldValue = NumberOfFixtures;
                    int numberOfFixtures = (int) propertyValue;
                    // Equal values skip notification and dirty marking; for example, setting 4
                    // when 4 is stored returns 4 and marks nothing.
                    if (this._numberOfFixtures != numberOfFixtures)
                    {
                        this._numberOfFixtures = numberOfFixtures;

                        this.RaisePropertyChangeAndMarkDirty(nameof(NumberOfFixtures));
                    }

                    break;
                }
                case nameof(LoadInterfaceModelInfoId):
                {
                    oldValue = LoadInterfaceModelInfoId;
                    int loadInterfaceModelInfoId = (int) propertyValue;
                    if (this._loadInterfaceModelInfoId != loadInterfaceModelInfoId)
                    {
                        this._loadInterfaceModelInfoId = loadInterfaceModelInfoId;
                        this.RaisePropertyChangeAndMarkDirty(nameof(LoadInterfaceModelInfoId));
                    }

                    break;
                }
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent's template IDs are refreshed first, and the base logic for this object
            // runs afterwards.
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        internal override void WriteProperties(IWriter writer)
        {
            // Id is written even for deleted objects, but for them nothing else follows.
            writer.Write("Id", Id);

            if (IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", GetWhereUsedId());
            // Refreshes the template IDs from the parent immediately before they are written.
            SetTemplateIDBasedOnParent();

            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

            writer.Write("ObjectType", (ushort)ObjectType);
            // ParentID_Processor and ParentSwitchLegControllerID both carry the parent's Id; Name
            // is likewise written twice, as Name and as Name_Processor.
            writer.Write("ParentID_Processor", BelridorParent.Id);
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);

            writer.Write("Name", Name);

            // DesignRevision is always written as the constant 1, independent of DatabaseRevision.
            const ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);

            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            writer.Write("Name_Processor", Name);

            writer.Write("NumberOfFixtures", NumberOfFixtures);
            writer.Write("LoadInterfaceModelInfoId", LoadInterfaceModelInfoId);

            writer.Write("ParentSwitchLegControllerID", BelridorParent.Id);
        }

        #endregion
        /// <summary>
        /// Walks every result set and every row, materialising each assignment into the cache; the
        /// returned objects are discarded because the cache keeps them. Rows already cached are
        /// left unchanged, and ids reported by DeleteManager produce nothing.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Error_NullArgument, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    PowerInterfaceAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(reader); 
                }
            } while (reader.NextResult());
        }
    }
}
