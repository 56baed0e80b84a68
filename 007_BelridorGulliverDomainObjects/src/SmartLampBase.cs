/*
 * Models a smart lamp as a project domain object that records its serial number, its verification
 * state, its hardware revision and the one fixture it is assigned to. Loading reads a database row
 * into the fields while events are suppressed, caches the object, then fetches its cloud-sync and
 * project-sync records. WriteProperties saves the same fields along with those records. Fixture
 * changes go through the command wrappers and the association callbacks into the AssignedFixture
 * setter, which recalculates counts and marks the lamp dirty. Subclasses supply the controlling
 * processor, the associated zone, extra persisted properties and the counting hooks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.ELCD;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public abstract class SmartLampBase : AssignableObjectBase, IAssociationObject<SmartLampBase, Fixture>, IGloballyUniquelyIdentifiable, IActivatableObject, IBelridorCloudSyncable, IMyProjectSyncable, IQuotableProduct, IConfigurableProduct, IInstanceDataProvider<SmartLampInstanceData>
    {
        #region Variables
        /// <summary>
        /// Set from CloudSyncableObjectDetails.Fetch at load and created on first request. It is
        /// saved in WriteProperties and removed in DeleteDescendants, so it stays null until one of
        /// those paths fills it.
        /// </summary>
        private CloudSyncableObjectDetails cloudSyncableObjectDetails = null;
        /// <summary>
        /// Has the same lifecycle as cloudSyncableObjectDetails, but serves project syncing through
        /// MyProjectItemsToDomainObjectMap.
        /// </summary>
        private MyProjectItemsToDomainObjectMap myProjectItemsToDomainObjectMap = null;

        public abstract Processor ControllingProcessor { get; }

        /// <summary>
        /// Holds DefaultHardwareRevision until SetInstanceData, the HardwareRevision setter or
        /// InitializeFromDatabase overwrites it.
        /// </summary>
        protected byte hardwareRevision = DefaultHardwareRevision;
        #endregion
        #region Constructors
        protected SmartLampBase()
        {
        }

        protected SmartLampBase(ObjectType objectType, String name, Area parent) : base(objectType, name, parent)
        {
            // Only the creating constructor draws a new Guid. A loaded lamp gets its Guid from the
            // "Guid" column in InitializeFromDatabase.
            guid = GuidGenerator.NewGuid();
        }
        #endregion
        #region Properties

        private static ILogger<SmartLampBase> Log => BelridorLogging<SmartLampBase>.Log;

        public Guid Guid
        {
            get { return guid; }
        }

        /// <summary>
        /// At load this holds only the stored fixture id and Fixture.Fetch. A lamp with no fixture
        /// has no holder at all, so the getter returns null.
        /// </summary>
        private ReferenceLazyLoad<UInt32, ObjectType, Fixture> assignedFixture;
        public Fixture AssignedFixture
        {
            get
            {
                if (assignedFixture != null)
                {
                    return assignedFixture.Value;
                }
                return null;
            }
            // Reuses the existing lazy holder when there is one, and otherwise wraps the instance.
            // The changing notification is raised before the assignment, while
            // RecalculateFixtureCount and the change-and-dirty notification run after it, so
            // listeners and counts see the new fixture.
            private set
            {
                OnPropertyChanging("AssignedFixture");
                if (this.assignedFixture != null)
                {
                    this.assignedFixture.Value = value;
                }
                else
                {
                    this.assignedFixture = new ReferenceLazyLoad<uint, ObjectType, Fixture>(value);
                }
                RecalculateFixtureCount();
                RaisePropertyChangeAndMarkDirty("AssignedFixture");
            }
        }

        public const byte DefaultHardwareRevision = 1;

        private Guid guid;
        private UInt32 serialNumber;
        public UInt32 SerialNumber
        {
            get
            {
                return serialNumber;
            }
            // An unchanged value is skipped here. Any other value goes through
            // SetPropertyInternal, the path the SetPropertyInternalWithoutValidation switch also
            // handles.
            set
            {
                if (this.serialNumber != value)
                {
                    SetPropertyInternal("SerialNumber", value);
                }
            }
        }
        
        private SerialNumberState serialNumberState;
        public SerialNumberState SerialNumberState
        {
            get
            {
                return this.serialNumberState;
            }
            set
            {
                if (this.serialNumberState != value)
                {
                    SetPropertyInternal("SerialNumberState", value);
                }
            }
        }

        [BelridorDoNotLog]
        public bool IsActivated => this.SerialNumberState == SerialNumberState.Verified;

        [BelridorDoNotLog]
        public virtual Boolean IsEmergency { get { return false; } }

        /// <summary>
        /// Gives null unless the lamp is an emergency lamp with a fixture. In that case the model
        /// comes from the fixture's LoadType through ELCDCalculator.
        /// </summary>
        public ModelInfo? ELCDModelInfo
        {
            get
            {
                if (!this.IsEmergency || this.AssignedFixture == null)
                {
                    return null;
                }

                return ELCDCalculator.GetELCDDeviceModelInfo(this.AssignedFixture.LoadType);
            }
        }

        [BelridorDoNotLog]
        public override ControlType ControlType
        {
            get
            {
                if (this.AssignedFixture == null)
                {
                    return ControlType.None;
                }
                return LoadTypeReference.Instance.GetControlTypeForGivenLoadType(this.AssignedFixture.LoadType);
            }
        }

        public SmartLampInfo SmartLampInfo
        {
            get
            {
                return this.AssignedFixture?.SmartLampInfo;
            }
        }
        
        /// <summary>
        /// Builds a new read-only list on every call, so callers cannot change a shared list.
        /// </summary>
        public static ReadOnlyCollection<ObjectType> AvailableSmartLampTypes
        {
            get
            {
                return new List<ObjectType>
                {
                    ObjectType.SmartLamp,
                    ObjectType.LinearSmartLamp
                }.AsReadOnly();
            }
        }

        public byte HardwareRevision
        {
            get
            {
                return this.hardwareRevision;
            }
            set
            {
                if (this.hardwareRevision != value)
                {
                    SetPropertyInternal("HardwareRevision", value);
                }
            }
        }

        /// <summary>
        /// Returns the device class of the lamp for processor mastership purposes, from its lamp
        /// model's class and its hardware revision, as a device's GetDeviceClassForProcessor does.
        /// </summary>
        public uint GetDeviceClassForProcessor()
        {
            return DomainUtilityFunctions.GetDeviceClassForProcessor((uint)SmartLampInfo.DeviceClassType, this.HardwareRevision);
        }
        
        [BelridorDoNotLog]
        public bool IsConfigurableProduct
        {
            // These three product properties forward to the assigned fixture. With no fixture they
            // give false, NotApplicable and null.
            get => AssignedFixture?.IsConfigurableProduct ?? false;
        }
        
        [BelridorDoNotLog]
        public ConfigurableProductFamily ConfigurableProductFamily
        {
            get => AssignedFixture?.ConfigurableProductFamily ?? ConfigurableProductFamily.NotApplicable;
        }
        
        public IProductConfigurationInformation ConfigurationInformation
        {
            get => AssignedFixture?.ConfigurationInformation;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Order matters because each property setter skips values it already holds. Xid is
        /// assigned directly, while the other three go through the change and dirty path.
        /// </summary>
        public void SetInstanceData(SmartLampInstanceData instanceData)
        {
            this.Xid = instanceData.XId;
            this.SerialNumber = instanceData.SerialNumber;
            this.SerialNumberState = instanceData.SerialNumberState;
            this.HardwareRevision = instanceData.HardwareRevision;
        }

        /// <summary>
        /// Returns a snapshot copy, so later changes to the lamp do not show in the returned data.
        /// </summary>
        public SmartLampInstanceData GetInstanceData()
        {
            return new SmartLampInstanceData
            {
                Id = this.Id,
                XId = this.Xid,
                ObjectType = this.ObjectType,
                Name = this.Name,
                SerialNumber = this.SerialNumber,
                SerialNumberState = this.SerialNumberState,
                HardwareRevision = this.HardwareRevision
            };
        }

        #region Associations
        /// <summary>
        /// Passes in the getter, SetAssociatedFixture as the guarded setter, and an unassign
        /// delegate plus a direct setter. The unassign delegate is picked when this method runs: it
        /// is the current fixture's UnassignSmartLamp, or the null delegate when no fixture is
        /// assigned.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<SmartLampBase, Fixture> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(() => AssignedFixture, SetAssociatedFixture,
            this.AssignedFixture != null ? (AssociationBase<SmartLampBase, Fixture>.UnassignObjectMethod)AssignedFixture.UnassignSmartLamp : callbackMethods.NullUnassignDelegate,
            fixture => { AssignedFixture = fixture; });
        }

        /// <summary>
        /// Skips the assignment when the fixture is already assigned, so no change events or count
        /// recalculation fire for a repeated value.
        /// </summary>
        private void SetAssociatedFixture(Fixture fixture)
        {
            if (this.AssignedFixture != fixture)
            {
                this.AssignedFixture = fixture;
            }
        }
        #endregion Associations

        /// <summary>
        /// An empty hook that the AssignedFixture setter calls after every assignment, for
        /// subclasses to override.
        /// </summary>
        internal virtual void RecalculateFixtureCount()
        {
        }

        internal void UpdateGraphicalData()
        {
            AssignedGraphicalObjectReadOnlyCollection.ForEach(gdo => gdo.UpdateGraphicalData(true));
        }
        #endregion

        #region Property and persistence methods

        /// <summary>
        /// Handles the three lamp-specific properties itself and sends any other name to the base
        /// SetPropertyInternal. Each case returns the previous value and raises change-and-dirty
        /// only when the value actually differs. SerialNumber goes through Convert.ToUInt32, so a
        /// numeric value of another type is accepted, while SerialNumberState and HardwareRevision
        /// need the exact boxed type for their casts.
        /// </summary>
        protected object SetPropertyInternalWithoutValidation(string propertyName, object propertyValue)
        {
            object valueToReturn;
            switch (propertyName)
            {
                case "SerialNumber":
                    valueToReturn = serialNumber;

                    if (serialNumber != Convert.ToUInt32(propertyValue))
                    {
                        serialNumber = Convert.ToUInt32(propertyValue);
                        RaisePropertyChangeAndMarkDirty("SerialNumber");
                    }
                    break;
                case "SerialNumberState":
                    valueToReturn = serialNumberState;

                    if (serialNumberState != (SerialNumberState)propertyValue)
                    {
                        serialNumberState = (SerialNumberState)propertyValue;
                        RaisePropertyChangeAndMarkDirty("SerialNumberState");
                    }
                    break;
                case "HardwareRevision":
                    valueToReturn = HardwareRevision;

                    if (hardwareRevision != (byte)propertyValue)
                    {
                        hardwareRevision = (byte)propertyValue;
                        RaisePropertyChangeAndMarkDirty("HardwareRevision");
                    }

                    break;
                default:
                    valueToReturn = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return valueToReturn;
        }

        protected override void DeleteInternal()
        {
            // ToList copies the collection first, because deleting a graphical object may change
            // the collection being iterated. Objects that are already deleted are skipped.
            AssignedGraphicalObjectReadOnlyCollection.ToList().ForEach(gdo => { if (!gdo.IsDeleted) gdo.Delete(); });

            //Save the associatedFixture with the current object
            Fixture fixtureToRecalculateSmartLampCount = this.AssignedFixture;

            // The fixture was captured before this call, so it can still be recounted even if the
            // base deletion clears the association.
            base.DeleteInternal();

            //If associated fixture is available on complete deletion of smart lamp then remove the smart lamp from the fixture
            if (this.AssignedFixture != null)
            {
                // Goes through SetAssociatedFixture so the AssignedFixture setter still raises its
                // notifications and recalculates counts.
                SetAssociatedFixture(null);
            }

            // An empty hook here. Subclasses receive the fixture captured before deletion, which
            // may be null.
            RecalculateSmartLampCount(fixtureToRecalculateSmartLampCount);
        }

        protected override void DeleteDescendants()
        {
            // Removes the sync records and sets both fields to null, so WriteProperties does not
            // write them afterwards.
            DeleteCloudSyncableObjectDetails();
            DeleteMyProjectItemsToDomainObjectMap();
        }

        protected virtual void RecalculateSmartLampCount(Fixture fixture)
        {
        }

        internal override void CloneAssociations()
        {
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            //Cache the current Suppress Event Value
            bool initialSuppressEventsValue = this.SuppressEvent;
            // The earlier SuppressEvent value is kept and restored below rather than forced back
            // to false, so a caller that was already suppressing events stays suppressed.
            this.SuppressEvent = true;

            // Fields are assigned directly instead of through properties, so loading raises no
            // property-change or dirty notifications.
            this.id = GetSmartLampIdFromReader(reader);
            this.name = reader.GetNotNullString("Name");
            SetParent(reader.GetUInt32("ParentID"));
            // A null SortOrder becomes 0.
            this.sortOrder = reader.GetInt32("SortOrder") ?? 0;
            SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.guid = reader.GetGuid("Guid");
            // Parsed with the invariant culture to match WriteProperties, which stores the number
            // as an invariant string. For example, "305419896" reads back as 305419896.
            this.serialNumber = Convert.ToUInt32(reader.GetNotNullString("SerialNumber"), I18NManager.InvariantCulture);
            this.serialNumberState = (SerialNumberState)reader.GetByte("SerialNumberState");
            // The fixture is not fetched here. The holder keeps the id and Fixture.Fetch, and the
            // AssignedFixture getter reads its Value.
            this.assignedFixture = new ReferenceLazyLoad<uint, ObjectType, Fixture>(reader.GetNotNullUInt32("AssignedFixtureID"), Fixture.Fetch);
            this.hardwareRevision = reader.GetByte("HardwareRevision");
            // MarkOld runs before any XID is generated, so a lamp whose row has no Xid gets one
            // from generateXID right after being marked as loaded.
            MarkOld();
            xid = reader.GetString("Xid");
            if (xid == null)
            {
                generateXID(true);
            }
            //Reset the supress event switch with the initial value
            this.SuppressEvent = initialSuppressEventsValue;

            // The lamp goes into the cache before its sync records are fetched.
            Cache.GetCache().Add(this);

            cloudSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(Id);

            myProjectItemsToDomainObjectMap = MyProjectItemsToDomainObjectMap.Fetch(Id);

        }
        /// <summary>
        /// Only HardwareRevision is copied to the target, and it goes through the target's property
        /// setter.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            ((SmartLampBase)((object)target)).HardwareRevision = HardwareRevision;
        }

        internal override void WriteProperties(IWriter visitor)
        {
            // Id is always written. A deleted lamp writes only its Id, and none of the other
            // fields or the sync records.
            visitor.Write("Id", Id);

            if (!IsDeleted)
            {
                visitor.Write("Name", Name);
                visitor.Write("ObjectType", (ushort)ObjectType);
                visitor.Write("ParentId", BelridorParent.Id);
                visitor.Write("SortOrder", SortOrder);
                visitor.Write("WhereUsedId", GetWhereUsedId());
                visitor.Write("TemplateID", TemplateID);
                visitor.Write("TemplateUsedID", TemplateUsedID);
                visitor.Write("TemplateReferenceID", TemplateReferenceID);
                visitor.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                // A lamp with no fixture stores 0 as its fixture id.
                visitor.Write("AssignedFixtureID", AssignedFixture?.Id ?? 0);
                visitor.Write("Guid", guid);
                visitor.Write("SerialNumber", serialNumber.ToString(I18NManager.InvariantCulture));
                visitor.Write("SerialNumberState", (byte)this.SerialNumberState);
                visitor.Write("HardwareRevision", HardwareRevision);

                // Subclass fields are written after the common columns and before the sync records
                // and Xid.
                WriteSpecificProperties(visitor);
                if (cloudSyncableObjectDetails != null)
                {
                    cloudSyncableObjectDetails.Write();
                }
                if (myProjectItemsToDomainObjectMap != null)
                {
                    myProjectItemsToDomainObjectMap.Write();
                }
                visitor.Write("Xid", Xid);
            }
        }

        protected virtual void WriteSpecificProperties(IWriter writer)
        {
        }

        /// <summary>
        /// A lamp is mapped together with its controlling processor only when that processor is
        /// assigned to a processor system. Otherwise only its Id is added to ObjectToProcessorMap.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            Processor processor = ControllingProcessor;

            if ((processor != null) && (processor.ProcessorSystemAssignedTo != null))
            {
                ObjectToProcessorMap.Add(this, processor, true);
            }
            else
            {
                ObjectToProcessorMap.Add(Id);
            }
        }

        /// <summary>
        /// Always null in the base class. GetDisplayPathWithoutRootArea then uses the lamp's name
        /// alone.
        /// </summary>
        public virtual Zone GetAssociatedZone()
        {
            return null;
        }
        #endregion
        #region Command wrapper methods

        /// <summary>
        /// Fixture assignment runs through AssignFixtureCommand instead of setting AssignedFixture
        /// directly.
        /// </summary>
        public void AssignFixture(Fixture newFixture)
        {
            AssignFixtureCommand assignFixtureCommand = new AssignFixtureCommand(this, newFixture);
            assignFixtureCommand.Execute();
        }

        /// <summary>
        /// Returns whatever zone ChangeZoneTypeCommand records as newly created after it executes.
        /// </summary>
        public Zone ChangeLampType(Fixture newFixture)
        {
            ChangeZoneTypeCommand changeZoneTypeCommand = new ChangeZoneTypeCommand(this, newFixture);
            changeZoneTypeCommand.Execute();
            return changeZoneTypeCommand.NewlyCreatedZone;
        }

        public Zone ChangeLampType(FixtureGroup newFixtureGroup)
        {
            ChangeZoneTypeCommand changeZoneTypeCommand = new ChangeZoneTypeCommand(this, newFixtureGroup);
            changeZoneTypeCommand.Execute();
            return changeZoneTypeCommand.NewlyCreatedZone;
        }
        #endregion

        #region Static methods

        /// <summary>
        /// A null reader throws. Otherwise every row of every result set is read, and each row
        /// either creates a lamp or returns the cached instance for it.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(StringCatalog.PARAM_INVALID, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// The name is wrapped in the associated zone's name when there is a zone. For example,
        /// with parent path "Floor1\Room2", zone "Zone A" and lamp "Lamp 3", the result is
        /// "Floor1\Room2\Zone A (Lamp 3)".
        /// </summary>
        public string GetDisplayPathWithoutRootArea()
        {
            string displayName = Name;
            Zone associatedZone = GetAssociatedZone();
            if (associatedZone != null)
                displayName = associatedZone.Name + " (" + displayName + ")";
            return ((ProjectDomainObjectBase)(object)this.BelridorParent).Path.FullPathWithoutRootArea + @"\" + displayName;
        }
        #endregion

        /// <summary>
        /// The previous fixture is captured first, so its smart lamp count can be recalculated
        /// after reassignment. A user-defined fixture that is not already assigned is taken over
        /// through AssignUserDefinedFixture. With a null fixture and a user-defined current
        /// fixture, the lamp gets a new fixture that copies the current one's product type, load
        /// type, wattage and voltage.
        /// </summary>
        internal void AssignFixtureInternal(Fixture fixture)
        {
            Fixture assignedFixture = AssignedFixture;
            if (fixture != null)
            {
                if (fixture.IsUserDefined && !ReferenceEquals(fixture, AssignedFixture))
                {
                    AssignUserDefinedFixture(fixture);
                }
            }
            else if (AssignedFixture?.IsUserDefined == true)
            {
                fixture = CreateUndefinedFixtureAndCopyProperties(AssignedFixture);
                fixture.AssignSmartLamp(this);
            }

            // Graphics are refreshed before the old fixture is recounted.
            UpdateAssociatedGraphicalObject();

            if (assignedFixture != null)
            {
                assignedFixture.RecalculateSmartLampCount(this, null);
            }
        }

        #region Static methods

        /// <summary>
        /// Dispatches on the row's ObjectType to the matching subclass loader. Any other type
        /// returns null, and LoadAllObjectsFromDB ignores that result.
        /// </summary>
        internal static SmartLampBase CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            SmartLampBase smartLamp = null;
            var objectType = (ObjectType)reader.GetNotNullUInt16("ObjectType");
            switch (objectType)
            {
                case ObjectType.SmartLamp:
                    smartLamp = SmartLamp.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
                case ObjectType.LinearSmartLamp:
                    smartLamp = LinearSmartLamp.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
            }
            return smartLamp;
        }
        #endregion

        internal void UpdateAssociatedGraphicalObject()
        {
            foreach (DomainObjectBase assignedObject in AssignedGraphicalObjectReadOnlyCollection)
            {
                (assignedObject as GraphicalDomainObjectBase).UpdateGraphicalData(true);
            }
        }

        #region Protected and private methods

        protected static UInt32 GetSmartLampIdFromReader(IBelridorDataReader reader)
        {
            // A null SmartLampID gives 0.
            return reader.GetUInt32("SmartLampID") ?? 0;
        }

        /// <summary>
        /// The parent is stored lazily as an id together with Area.Fetch, so it is loaded only when
        /// it is needed.
        /// </summary>
        protected void SetParent(uint? parentID)
        {
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Area.Fetch));
        }

        /// <summary>
        /// Throws when no SmartLampInfo entry matches both the fixture's product type and its load
        /// type. Only after that check is the lamp added to the fixture.
        /// </summary>
        protected virtual void CreateDescendents(Fixture fixture)
        {
            if (SmartLampInfo.SmartLampInfoList.FirstOrDefault(fi =>
                fi.FixtureProductType == fixture.FixtureProductType && fi.SupportedLoadType == fixture.LoadType) == null)
            {
                throw new ArgumentException($"No fixtureInfo found for {fixture.FixtureProductType.GetDescription()}");
            }
            fixture.AssignItemInternal(this);
        }

        /// <summary>
        /// Creates a fixture named "Override Fixture" with this lamp as its parent, then restricts
        /// the smart lamp infos to the given product type. A load type that is given must be one of
        /// those infos' supported load types. Otherwise the first supported type is used, and when
        /// no info matches, First throws InvalidOperationException.
        /// </summary>
        protected Fixture CreateUndefinedFixture(SmartLampFixtureType fixtureType, LoadType loadType = LoadType.Undefined)
        {
            Fixture fixture = Fixture.Create("Override Fixture", this);
            IEnumerable<SmartLampInfo> filteredSmartLampInfos = ProductInfoHelper.FilteredSmartLampInfos.Where(info => info.FixtureProductType == fixtureType);
            if (loadType != LoadType.Undefined)
            {
                if (!filteredSmartLampInfos.Select(info => info.SupportedLoadType).Contains(loadType))
                {
                    throw new ArgumentException($"{loadType} is not a valid load type for product type - {fixtureType.Description}");
                }
                fixture.LoadType = loadType;
            }
            else
            {
                fixture.LoadType = filteredSmartLampInfos.First().SupportedLoadType;
            }
            Log.LogInformation("Setting Voltage for fixture {FixtureId} with type {FixtureType}", fixture.Id, fixtureType);
            // Takes the first project voltage compatible with the product type. The same First
            // rule applies when there is none.
            fixture.Voltage = ProductInfoHelper.GetProjectVoltagesCompatibleWithSmartLamp(fixtureType).First();

            // FixtureProductType is set through BindableBase.SetPropertyInternal, and only when it
            // differs.
            if (fixture.FixtureProductType != fixtureType)
            {
                ((BindableBase)fixture).SetPropertyInternal("FixtureProductType", fixtureType);
            }

            return fixture;
        }

        /// <summary>
        /// Wattage and voltage are copied after creation, so the copied voltage replaces the
        /// default that CreateUndefinedFixture picked.
        /// </summary>
        private Fixture CreateUndefinedFixtureAndCopyProperties(Fixture assignedFixture)
        {
            var fixture = CreateUndefinedFixture(assignedFixture.FixtureProductType, assignedFixture.LoadType);
            fixture.LampWattage = assignedFixture.LampWattage;
            fixture.Voltage = assignedFixture.Voltage;

            return fixture;
        }

        /// <summary>
        /// The old fixture is captured before the lamp moves. If it is not user-defined, it is
        /// deleted once the lamp is assigned to the new fixture.
        /// </summary>
        private void AssignUserDefinedFixture(Fixture newFixture)
        {
            var assignedFixture = AssignedFixture;
            newFixture.AssignSmartLamp(this);
            if (assignedFixture!=null && !assignedFixture.IsUserDefined)
            {
                assignedFixture.Delete();
            }
        }

        #endregion

        #region IGloballySyncable Members

        public void DeleteCloudSyncableObjectDetails()
        {
            if (this.cloudSyncableObjectDetails != null)
            {
                this.cloudSyncableObjectDetails.Delete();
                cloudSyncableObjectDetails = null;
            }
        }

        /// <summary>
        /// Created on the first request, keyed by Id and ObjectType, and then reused until
        /// DeleteCloudSyncableObjectDetails clears it.
        /// </summary>
        public CloudSyncableObjectDetails GetCloudSyncableObjectDetails()
        {
            if (cloudSyncableObjectDetails == null)
            {
                cloudSyncableObjectDetails = new CloudSyncableObjectDetails(Id, (ushort)ObjectType);
            }
            return cloudSyncableObjectDetails;
        }
        #endregion

        #region IMyProjectSyncable Members

        public void DeleteMyProjectItemsToDomainObjectMap()
        {
            if (this.myProjectItemsToDomainObjectMap != null)
            {
                this.myProjectItemsToDomainObjectMap.Delete();
                myProjectItemsToDomainObjectMap = null;
            }
        }

        /// <summary>
        /// Created on the first request like the cloud record. It is cleared by
        /// DeleteMyProjectItemsToDomainObjectMap, after which a new map is built on the next call.
        /// </summary>
        public MyProjectItemsToDomainObjectMap GetMyProjectItemsToDomainObjectMap()
        {
            if (myProjectItemsToDomainObjectMap == null)
            {
                myProjectItemsToDomainObjectMap = new MyProjectItemsToDomainObjectMap(Id, (ushort)ObjectType);
            }
            return myProjectItemsToDomainObjectMap;
        }
        #endregion
    }
}
