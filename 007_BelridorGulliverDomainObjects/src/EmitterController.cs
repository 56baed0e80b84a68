/*
 * Models one light-output controller that belongs to a smart lamp, a linear smart lamp or an
 * enclosure device, and covers loading, saving, component numbering and load-type lookup for it.
 * Objects are reached through a cache: fetches by id or by reader row go through FetchInternal,
 * which reuses a cached instance or builds one and fills it from a project database row. Once
 * loaded, the controller resolves its parent lazily and reads its model data from the parent's
 * model info by position. EmitterControllerList and EmitterControllerSingleChild fill a parent's
 * controllers from the cache or from the database, and both create new controllers through
 * EmitterController.Create.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class EmitterController : ZonableControllerBase, IAssociationObject<EmitterController, DaliEmergencyTestGroup>
    {
        #region Constants

        private const ushort DeviceComponentNumberOffset = 256;

        #endregion

        #region Statics
        /// <summary>
        /// Runs once for the type and registers the business rules that are checked when an
        /// AssignItemCommand involves an EmitterController, each tied to its message key.
        /// </summary>
        static EmitterController()
        {
            BusinessRules.MaxSensorLinkAssociationsOnLink.Create(typeof(AssignItemCommand), typeof(EmitterController), I18NStringKey.IDS_BR_MaxSensorLinkAssociationsOnLink);
            BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(AssignItemCommand), typeof(EmitterController), I18NStringKey.IDS_BR_SingleRoomLinkRestrictionsRule);
            BusinessRules.BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(EmitterController), typeof(AssignItemCommand), I18NStringKey.IDS_BR_BallastAndFixtureCountWithinRangeForPFCLoads);
            BusinessRules.RestrictZonableAssignmentOnZonableController.Create(typeof(AssignItemCommand), typeof(EmitterController), I18NStringKey.IDS_BR_RestrictZonableAssignmentOnZonableController);
            BusinessRules.LoadCompatibleWithEmitterController.Create(typeof(AssignItemCommand), typeof(EmitterController), I18NStringKey.IDS_BR_LoadCompatibleWithEmitterController);
        }
        #endregion

        #region Default Constructor
        /// <summary>
        /// Used only by FetchInternal, which fills the rest of the object from a database row right
        /// after construction.
        /// </summary>
        private EmitterController()
        {
            ObjectType = ObjectType.EmitterController;
        }
        #endregion

        #region Named Constructors
        private EmitterController(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.EmitterController, name, belridorParent) { }
        #endregion

        #region Properties

        /// <summary>
        /// Null when nothing is assigned or when the assigned zonable is not an Emitter.
        /// </summary>
        public Emitter AssignedEmitter
        {
            get { return this.AssignedZonable as Emitter; }
        }

        /// <summary>
        /// Built on first access and then reused, so every caller shares the same runtime object
        /// for this controller.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                if (runtimeEmitterController == null)
                {
                    runtimeEmitterController = new EmitterControllerRuntimeDomainObject(this);
                }
                return runtimeEmitterController;
            }
        }

        /// <summary>
        /// Only a LinearSmartLamp parent has a composite controller; for any other parent this
        /// returns null.
        /// </summary>
        internal CompositeEmitterController AssociatedCompositeEmitterController
        {
            get
            {
                if (this.BelridorParent.ObjectType != ObjectType.LinearSmartLamp)
                {
                    return null;
                }
                return ((LinearSmartLamp)this.BelridorParent).CompositeEmitterController;
            }
        }

        /// <summary>
        /// SortOrder is used as an index into the parent model's controller info list, so it must
        /// be a valid position in that list or the lookup fails.
        /// </summary>
        private EmitterControllerInfo EmitterControllerInfo
        {
            get
            {
                return GetModelInfoFromParent().EmitterControllerInfoInfoList[SortOrder];
            }
        }

        /// <summary>
        /// When the parent is not a device, the parent itself is treated as the communications
        /// master.
        /// </summary>
        public DomainObjectBase CommunicationsMasterDevice
        {
            get
            {
                DomainDeviceBase domainDevice = this.BelridorParent as DomainDeviceBase;
                return domainDevice == null ? this.BelridorParent : domainDevice.CommunicationsMasterDevice;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Builds a new, unsaved controller under the given parent; the list and single-child
        /// classes below use it.
        /// </summary>
        internal static EmitterController Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new EmitterController(name, belridorParent);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Used with a reader already positioned on a row, so the row is consumed without another
        /// database query.
        /// </summary>
        internal static EmitterController CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetEmitterControllerIdFromReader(reader), reader);
        }

        /// <summary>
        /// Links come from the communications master device; when that master is not a
        /// DomainDeviceBase the result is an empty list.
        /// </summary>
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            List<Link> links = [];
            if (this.CommunicationsMasterDevice is DomainDeviceBase domainDevice)
            {
                links.AddRange(domainDevice.GetLinksAssignedTo());
            }
            return links;
        }

        public static EmitterController Fetch(uint id)
        {
            return FetchInternal(id);
        }

        /// <summary>
        /// Order matters here: a controller queued for deletion yields null before the cache is
        /// consulted, a cached instance is reused, and only a cache miss builds a new object,
        /// loading it either by id query or from the supplied reader row.
        /// </summary>
        private static EmitterController FetchInternal(uint id, IBelridorDataReader reader = null)
        {
            if (DeleteManager.IsContained(ObjectType.EmitterController, id))
            {
                return null;
            }
            EmitterController emitterController = Cache.GetCache().Get(ObjectType.EmitterController, id) as EmitterController;
            if (emitterController == null)
            {
                emitterController = new EmitterController();
                if (reader == null)
                {
                    emitterController.DBFetch(id);
                }
                else
                {
                    emitterController.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(emitterController);
        }

        /// <summary>
        /// When the query returns no row the object is left unfilled and is not added to the cache.
        /// </summary>
        private void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_EmitterController"))
            {
                provider.Add("@EmitterControllerID", (uint?)id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Walks every result set the reader holds, not just the first, creating or reusing a
        /// controller for each row.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.IDS_SHARED_REFERENCE_CANNOT_BE_NULL, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// A deleted controller writes only its Id; all other fields are written only while it is
        /// live.
        /// </summary>
        internal override void WriteProperties(IWriter visitor)
        {
            visitor.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                visitor.Write("Name", this.Name);
                visitor.Write("ParentId", this.BelridorParent.Id);
                visitor.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                visitor.Write("SortOrder", (int?)this.SortOrder);
                visitor.Write("WhereUsedId", this.GetWhereUsedId());
                visitor.Write("TemplateID", TemplateID);
                visitor.Write("TemplateUsedID", TemplateUsedID);
                visitor.Write("TemplateReferenceID", TemplateReferenceID);
                visitor.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                // The group id is always written, as an explicit null when no test group is
                // assigned, so the stored value is cleared rather than left unchanged.
                if (DaliEmergencyTestGroupAssignedTo != null)
                {
                    visitor.Write("DaliEmergencyTestGroupId", DaliEmergencyTestGroupAssignedTo.Id);
                }
                else
                {
                    visitor.Write("DaliEmergencyTestGroupId", (uint?)null);
                }
                visitor.Write("Xid", Xid);
            }
        }

        /// <summary>
        /// Events are suppressed while fields are filled so loading does not look like user edits;
        /// the caller's setting is saved first and restored at the end.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            bool suppress = SuppressEvent;
            SuppressEvent = true;

            this.id = GetEmitterControllerIdFromReader(reader);
            this.name = reader.GetNotNullString("Name");
            // SortOrder and ParentType are required: a null in either column makes the cast throw.
            sortOrder = (int)reader.GetInt32("SortOrder")!;
            SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetParent((ObjectType)(int)reader.GetUInt16("ParentType")!, reader.GetUInt32("ParentID"));
            // Marks the object as already stored, so later saves treat it as an existing record.
            MarkOld();
            this.xid = reader.GetString("Xid");
            // Rows without an Xid get one generated at load time.
            if (this.xid == null)
            {
                generateXID(true);
            }
            // add to cache
            Cache.GetCache().Add(this);

            // When a stored group id exists and that group can still be fetched, asking it for its
            // assigned controllers loads the association from the group's side.
            uint? daliEmergencyTestGroupID = reader.GetUInt32("DaliEmergencyTestGroupId");
            if (daliEmergencyTestGroupID != null)
            {
                DaliEmergencyTestGroup emergencyTestGroup = DaliEmergencyTestGroup.Fetch(daliEmergencyTestGroupID.Value);
                if(emergencyTestGroup != null)
                {
                    emergencyTestGroup.GetAssignedEmitterControllers();
                }
            }
            // The event setting is restored before CreateAssignedZonable, so that step runs with
            // the caller's setting rather than with events suppressed.
            SuppressEvent = suppress;
            CreateAssignedZonable();
        }

        private static uint GetEmitterControllerIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("EmitterControllerID")!;
        }

        /// <summary>
        /// The parent is stored as a lazy reference, so the parent object is fetched only when
        /// first used; each allowed parent type supplies its own Fetch method.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.SmartLamp:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SmartLamp.Fetch));
                    break;
                case ObjectType.LinearSmartLamp:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, LinearSmartLamp.Fetch));
                    break;
                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;
                // Any other parent type is rejected with an exception naming both types.
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.IDS_EMITTER_CONTROLLER_PARENT_TYPE_ERROR_MSG, parentObjectType, ObjectType);
            }
        }

        public override bool CanBeDeletedExternally()
        {
            return false;
        }

        protected override void DeleteDescendants()
        {
            return;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            EmitterController targetEC = (EmitterController)target;
        }

        /// <summary>
        /// Prerules run with the proposed value before the base class applies it, so a failing rule
        /// stops the change before it takes effect.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Based on the current set of values call the prerules of all the properties affecting a particular business rule check
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        /// <summary>
        /// Takes the component number straight from the model's controller info at this
        /// controller's SortOrder position.
        /// </summary>
        internal ushort CalculateComponentNumber()
        {
            return (ushort)this.EmitterControllerInfo.ComponentNumber;
        }

        /// <summary>
        /// SmartLampBase parents supply model info through their SmartLampInfo; enclosure devices
        /// carry it directly; any other parent throws.
        /// </summary>
        private ModelInfo GetModelInfoFromParent()
        {
            DomainObjectBase parent = this.BelridorParent;
            ModelInfo modelInfo = null;

            if (parent is SmartLampBase smartLamp)
            {
                modelInfo = smartLamp.SmartLampInfo.ModelInfo;
            }
            else if (parent is EnclosureDevice enclosureDevice)
            {
                modelInfo = enclosureDevice.ModelInfo;
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.IDS_EMITTERCONTROLLER_GET_MODELINFOFROMPARENT);
            }
            return modelInfo;
        }

        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            if (this.BelridorParent is DomainDeviceBase childDevice && this.CommunicationsMasterDevice is DomainDeviceBase masterDevice
                && childDevice.IsAutoGeneratedBallast)
            {
                ushort baseCompNumOnLink = 0;
                if (childDevice.ChildLinkNodes[0].AddressOnLink is uint addr)
                {
                    // Address 1 maps to the first switch-leg component number itself, so the
                    // offset counts from zero.
                    uint offset = addr - 1;
                    uint componentNumberForFirstSwtichLegControllerOnLink = (uint)(childDevice.LinkNodeOnCommunicationsMasterDevice.LinkNodeInfo.ComponentNumberForFirstSwitchLegControllerOnLink!);
                    var totalComponentNumber = offset + componentNumberForFirstSwtichLegControllerOnLink!;
                    baseCompNumOnLink = (ushort)totalComponentNumber!;
                    if (!masterDevice.ModelInfo.IsHerculesController())
                    {
                        baseCompNumOnLink += EmitterController.DeviceComponentNumberOffset;
                    }
                }
                return baseCompNumOnLink;
            }
            return this.CalculateComponentNumber();
        }

        /// <summary>
        /// The unassign delegate is chosen when this is called: with no group assigned, the
        /// callback's null delegate is used, otherwise the group's own UnassignEmitterController.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<EmitterController, DaliEmergencyTestGroup> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(
                this.GetAssociatedDaliEmergencyTestGroup, this.SetAssociatedDaliEmergencyTestGroup,
                this.LazyLoadedDaliEmergencyTestGroupAssignedTo == null ? callbackMethods.NullUnassignDelegate : this.LazyLoadedDaliEmergencyTestGroupAssignedTo.UnassignEmitterController,
                this.LoadAssociatedDaliEmergencyTestGroup
            );
        }

        /// <summary>
        /// Worked out on first call and kept for the life of this object, so later changes to the
        /// project's country or to the preference do not change the returned list.
        /// </summary>
        internal ReadOnlyCollection<LoadType> GetControllableLoadTypeList()
        {
            if (this.controllableLoadTypeList == null)
            {
                Project project = Project.Fetch();
                LocationCountryInfo locationCountryInfo = LocationCountryInfo.Fetch(project.SelectedState.LocationCountry.Id);
                bool useGlobalLocationCountryFile = Convert.ToBoolean(Singleton<PreferenceManager>.Instance.
                    GetPreferenceValue(PreferenceInfoType.UseGlobalLocationCountryFile, PreferenceTypes.Boolean));

                // Demo projects and the global-country-file preference use the model's unfiltered
                // list; otherwise the list is narrowed to the project's selected country.
                if (project.IsDemoProject || useGlobalLocationCountryFile)
                {
                    this.controllableLoadTypeList = this.EmitterControllerInfo.ControllableLoadTypeList;
                }
                else
                {
                    this.controllableLoadTypeList = this.EmitterControllerInfo.GetControllableLoadTypesForLocation(locationCountryInfo);
                }
            }
            return this.controllableLoadTypeList;
        }
        #endregion

        #region Data Members
        private IRuntimeDomainObject runtimeEmitterController;
        private ReadOnlyCollection<LoadType> controllableLoadTypeList;
        #endregion
    }

    /// <summary>
    /// Holds the controllers of one parent; the constructor sets the default item name and fills
    /// the list at once.
    /// </summary>
    internal class EmitterControllerList : DomainObjectListBase<EmitterController, ProjectDomainObjectBase>
    {
        internal EmitterControllerList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_EMITTER_CONTROLLER_DEFAULT_NAME, null);
            this.Fetch();
        }

        /// <summary>
        /// Cached children are used whenever that type has been loaded for the owner before;
        /// otherwise a saved owner is read from the database, and a new owner, which has nothing
        /// stored yet, is left empty.
        /// </summary>
        public override void Fetch()
        {
            bool suppressEvent = OwnerOfTheList.SuppressListChangedEvent;
            // List-changed events on the owner are held off during the fill and its earlier
            // setting is put back afterwards.
            OwnerOfTheList.SuppressListChangedEvent = true;

            CacheGetAllChildrenResult children = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.EmitterController);
            if (children.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                CreateListFromMemory(children, [ObjectType.EmitterController], true);
            }
            else if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_EmitterControllersInParent"))
                {
                    provider.Add("@ParentID", (uint?)OwnerOfTheList.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        EmitterController emitterController = EmitterController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(emitterController);
                    }
                }
            }
            OwnerOfTheList.SuppressListChangedEvent = suppressEvent;
        }

        /// <summary>
        /// The new controller is named by the list's naming scheme and added straight away, so it
        /// is already part of the list when returned.
        /// </summary>
        public override EmitterController AddNew()
        {
            EmitterController emitterController = EmitterController.Create(GetNextObjectName(3), OwnerOfTheList);
            Add(emitterController);
            return emitterController;
        }
    }

    /// <summary>
    /// Holds at most one controller for a SmartLamp parent.
    /// </summary>
    internal class EmitterControllerSingleChild : DomainObjectSingleChildBase<EmitterController, SmartLamp>
    {
        //Construtors
        internal EmitterControllerSingleChild(SmartLamp belridorParent, string name) : base(belridorParent, name) { }

        /// <summary>
        /// Unlike the list, this always reads from the database for a saved owner and never checks
        /// the cache; if several rows come back, each Set replaces the previous one, so the last
        /// row is kept.
        /// </summary>
        public override void Fetch()
        {
            bool suspend = Owner.SuppressListChangedEvent;
            Owner.SuppressListChangedEvent = true;

            if (!Owner.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_EmitterControllersInParent"))
                {
                    provider.Add("@ParentID", (uint?)Owner.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        EmitterController emitterController = EmitterController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(emitterController);
                    }
                }
            }
            Owner.SuppressListChangedEvent = suspend;
        }

        /// <summary>
        /// Creates a controller with the default name and sets it as the single child.
        /// </summary>
        internal EmitterController SetNew()
        {
            EmitterController emitterController = EmitterController.Create(DefaultName, Owner);
            Set(emitterController);
            return emitterController;
        }

        /// <summary>
        /// Like SetNew, but goes through Replace instead of Set for an existing child.
        /// </summary>
        internal EmitterController ReplaceNew()
        {
            EmitterController emitterController = EmitterController.Create(DefaultName, Owner);
            Replace(emitterController);
            return emitterController;
        }
    }
}
