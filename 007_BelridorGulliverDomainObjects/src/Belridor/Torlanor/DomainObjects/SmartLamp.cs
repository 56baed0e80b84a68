/*
 * Models a smart lamp in an area, with lazily loaded children: an emitter, an emitter controller,
 * device emitter properties and a list of link nodes. Instances are loaded cache first and then
 * from the database, with lamps pending deletion skipped. New lamps build all their children in
 * the constructor. Property changes run the business rules registered in the static constructor.
 * Cloning uses the clipboard cache to map originals to copies, so a repeated paste returns the
 * same copy and the lamp keeps its zone. Deleting a lamp first deactivates it through a command
 * and then runs the base deletion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Compiler;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CyteMex;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Each child accessor creates its container on first read and fetches it straight away, so the
    /// first access to a child may query the database.
    /// </summary>
    public class SmartLamp : SmartLampBase, IConnectableOwner, IConnectionOwner, IBleapActivatableObject, IActivatableObject
    {
        // Written here: the object type a smart lamp is created with, which link nodes compare their parent with.
        internal const ObjectType TypeID = ObjectType.SmartLamp;

        /// <summary>
        /// Reference to the Emitter
        /// </summary>
        private EmitterSingleChild emitterSingleChild;

        /// <summary>
        /// Reference to the EmitterController
        /// </summary>
        private EmitterControllerSingleChild? emitterControllerSingleChild;

        /// <summary>
        /// Null until DeviceEmitterPropertiesSingleChild is first read, like the other child
        /// fields.
        /// </summary>
        private DeviceEmitterPropertiesSingleChild deviceEmitterPropertiesSingleChild;

        /// <summary>
        /// Largest number of presets a smart lamp is meant to hold, exposed as a compile-time
        /// constant.
        /// </summary>
        public const int MaxNumberOfPresets = 200;

        /// <summary>
        /// Runs once per process before the type is first used, so each rule is registered once for
        /// SmartLamp, bound to a property name or a command type, with the I18N key giving the
        /// message for a failed check.
        /// </summary>
        static SmartLamp()
        {
            // Name must be unique at the same level
            LoadNameUniqueAtSameLevel.Create(typeof(SmartLamp), "Name", I18NStringKey.DuplicateName);

            // Validate fixture assignment for SmartLamp (with fixture).
            LoadTypeCompatibleWithLoad.Create(typeof(SmartLamp), typeof(AssignFixtureCommand),
              I18NStringKey.IncompatibleActiveFixtureAssignment);


            // Registers the check on the "SerialNumber" property, the value that
            // DeactivateDeviceInternal resets to 0.
            SerialNumberUniqueForOblaniaDevicesRule.Create(typeof(SmartLamp), "SerialNumber",
                 I18NStringKey.DuplicateDeviceSerialNumber);

            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(SmartLamp), typeof(ChangeZoneTypeCommand),
               I18NStringKey.IncompatibleActiveFixtureAssignment);

            // Takes the command type first and SmartLamp second, the reverse of the other
            // command-bound registrations here.
            SmartLampAssignedOnLinkRule.Create(typeof(ChangeZoneTypeCommand), typeof(SmartLamp), I18NStringKey.SmartLampAssignedOnLinkRuleMessage);

            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(SmartLamp), typeof(ChangeZoneTypeCommand), I18NStringKey.IncompatibleNightlightZone);
            // Registered with neither a property name nor a command type, unlike the rules above.
            MaxNumberOfPresetForSmartLamp.Create(typeof(SmartLamp), I18NStringKey.MaxNumberOfPresetForSmartLamp);
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        private SmartLamp()
        {
            // Only FetchInternal uses this constructor, and it fills the rest of the state from a
            // reader or a database query straight afterwards.
            ObjectType = ObjectType.SmartLamp;
        }


        /// <summary>
        /// Builds the children at once, so the lamp is complete when the factory returns it.
        /// </summary>
        private SmartLamp(string name, Area parent, Fixture fixture)
          : base(ObjectType.SmartLamp, name, parent)
        {
            CreateDescendents(fixture);
        }

        private SmartLamp(string name, Area parent, SmartLampFixtureType fixtureType, LoadType loadType = LoadType.None)
            : base(ObjectType.SmartLamp, name, parent)
        {
            // Checked before CreateUndefinedFixture, so an unsupported type never produces a
            // fixture; the base constructor has already run by this point.
            if (!fixtureType.IsSmartLamp())
            {
                throw new System.ArgumentException("Given fixture Type is not supported");
            }

            // With no fixture supplied, one is made from the fixture type and load type; the load
            // type defaults to LoadType.None.
            Fixture fixture = CreateUndefinedFixture(fixtureType, loadType);
            CreateDescendents(fixture);
        }

        /// <summary>
        /// Null until ChildLinkNodes is first read.
        /// </summary>
        private LinkNodeList? childLinkNodes;

        /// <summary>
        /// List of LinkNode objects contained by this node
        /// </summary>
        internal LinkNodeList ChildLinkNodes
        {
            get
            {
                // The first read creates and fetches the list; later reads return the same
                // instance without fetching again.
                if (childLinkNodes == null)
                {
                    childLinkNodes = new LinkNodeList(this, "ChildLinkNodes");
                    childLinkNodes.Fetch();
                }

                return childLinkNodes;
            }
        }
        public Emitter Emitter => EmitterSingleChild.Value;

        /// <summary>
        /// Null when no child is a PegasusLinkNode, which is why later members reach it through ?.
        /// </summary>
        public PegasusLinkNode? LinkNode => ChildLinkNodes.OfType<PegasusLinkNode>().FirstOrDefault();

        /// <summary>
        /// Reads Value directly with no null check.
        /// </summary>
        public EmitterController EmitterController => EmitterControllerSingleChild.Value;

        public DeviceEmitterProperties DeviceEmitterProperties => this.DeviceEmitterPropertiesSingleChild.Value;

        private EmitterSingleChild EmitterSingleChild
        {
            get
            {
                if (emitterSingleChild == null)
                {
                    // This container is labelled with a localized string, while the device emitter
                    // properties container uses a fixed name.
                    emitterSingleChild = new EmitterSingleChild(this, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NL_SINGLECHILD_EMITTER));
                    emitterSingleChild.Fetch();
                }

                return emitterSingleChild;
            }
        }

        private EmitterControllerSingleChild EmitterControllerSingleChild
        {
            get
            {
                if (emitterControllerSingleChild == null)
                {
                    emitterControllerSingleChild = new EmitterControllerSingleChild(this, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NL_SINGLECHILD_EMITTER_CONTROLLER));
                    emitterControllerSingleChild.Fetch();
                }

                return emitterControllerSingleChild;
            }
        }

        private DeviceEmitterPropertiesSingleChild DeviceEmitterPropertiesSingleChild
        {
            get
            {
                if (this.deviceEmitterPropertiesSingleChild == null)
                {
                    this.deviceEmitterPropertiesSingleChild = new DeviceEmitterPropertiesSingleChild(this, "DeviceEmitterPropertiesSingleChild");
                    this.deviceEmitterPropertiesSingleChild.Fetch();
                }

                return this.deviceEmitterPropertiesSingleChild;
            }
        }

        #region IBleapActivatableObject Implemenation

        /// <summary>
        /// Processor that is controlling the load, derived from the child-parent chain.
        /// </summary>
        public override Processor? ControllingProcessor => this.LinkNode?.LinkAssignedTo?.GetOwnerLinkNode().BelridorParent as Processor;

        /// <summary>
        /// Derive IsEmergency from database instead of
        /// saving it as a property because we will resave smartlamp for modifying
        /// emergency mdoe of the Emitter.
        /// </summary>
        public override bool IsEmergency => Emitter != null && Emitter.EmergencyModeType == EmergencyModeType.Emergency;

        /// <summary>
        /// Falls back to DeviceClass.Undefined when SmartLampInfo is null.
        /// </summary>
        public DeviceClass DeviceClassType => this.SmartLampInfo?.DeviceClassType ?? DeviceClass.Undefined;

        /// <summary>
        /// The same node as LinkNode, exposed under the interface's name.
        /// </summary>
        public PegasusLinkNode? BleapLinkNode => this.LinkNode;

        /// <summary>
        /// Falls back to DeviceFormFactor.Undefined when SmartLampInfo is null.
        /// </summary>
        public DeviceFormFactor FormFactor => this.SmartLampInfo?.FormFactor ?? DeviceFormFactor.Undefined;

        #endregion

        #region Factory methods

        internal static SmartLamp Create(string name, Area parent, Fixture fixture)
        {
            return new SmartLamp(name, parent, fixture);
        }

        internal static SmartLamp Create(string name, Area parent, SmartLampFixtureType oblaniaFixtureType, LoadType loadType = LoadType.None)
        {
            return new SmartLamp(name, parent, oblaniaFixtureType, loadType);
        }

        /// <summary>
        /// Takes the id from the reader's current row and returns the cached instance when there is
        /// one, so rows for lamps already loaded don't create second instances.
        /// </summary>
        internal static SmartLamp CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetSmartLampIdFromReader(reader), reader);
        }

        #endregion

        /// <summary>
        /// Returns null for a lamp pending deletion; otherwise returns the cached instance or loads
        /// one from the database.
        /// </summary>
        public static SmartLamp? Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// The deletion check runs first, so a deleted lamp is never returned even while it is
        /// still cached. After that comes the cache lookup, and only on a miss is a new instance
        /// built and filled.
        /// </summary>
        private static SmartLamp? FetchInternal(uint id, IBelridorDataReader? reader)
        {
            if (DeleteManager.IsContained(ObjectType.SmartLamp, id))
            {
                return null;
            }

            // try to get Device from cache
            IDomainObject? feature = Cache.GetCache().Get(ObjectType.SmartLamp, id);

            SmartLamp? retVal = feature as SmartLamp;

            // Not found in the cache
            if (retVal == null)
            {
                // Construct a non-persisted instance
                retVal = new SmartLamp();

                // The reader is null only when called from Fetch(uint), which then needs its own
                // query.
                if (reader == null)
                {
                    // Fetch it from db
                    retVal.DBFetch(id);
                }
                else
                {
                    // Fetch it from reader
                    retVal.InitializeFromDatabase(reader);
                }
            }

            // Cached and freshly loaded instances both pass through ValidateAndReturn.
            return ValidateAndReturn(retVal);
        }

        private void DBFetch(uint id)
        {
            // The provider is disposed at the end of the using block, so the reader is only read
            // inside it.
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_SmartLamp"))
            {
                dataProvider.Add("@SmartLampID", id);
                IBelridorDataReader reader = dataProvider.ExecuteReader();

                // With no matching row, the instance keeps just its ObjectType and still goes on
                // to ValidateAndReturn.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #region SetProperty

        public override object? SetPropertyInternal(string propertyName, object? propertyValue)
        {
            // The registered rules see the proposed value before any change, and the write happens
            // only after PreValidate returns.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            return SetPropertyInternalWithoutValidation(propertyName, propertyValue);
        }

        #endregion

        public override Zone? GetAssociatedZone()
        {
            // Assumes the emitter exists; there is no null check here.
            return this.Emitter.AssociatedZone;
        }

        /// <summary>
        /// The base deletion runs first, then each child container is cleared; the link nodes are
        /// deleted one by one rather than cleared.
        /// </summary>
        protected override void DeleteDescendants()
        {
            base.DeleteDescendants();


            this.EmitterSingleChild.Clear();
            this.EmitterControllerSingleChild.Clear();
            this.ChildLinkNodes.DeleteAll();
            this.DeviceEmitterPropertiesSingleChild.Clear();
        }

        /// <summary>
        /// Fixtures not marked user-defined are deleted after the recount, while user-defined ones
        /// are kept; a null fixture does nothing.
        /// </summary>
        protected override void RecalculateSmartLampCount(Fixture fixture)
        {
            if (fixture != null)
            {
                fixture.RecalculateSmartLampCount(this, DefaultParentFloor);

                if (!fixture.IsUserDefined)
                {
                    fixture.Delete();
                }
            }
        }

        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            // Returns an empty collection, never null, when the lamp has no link node.
            return LinkNode?.GetLinksAssignedTo() ?? [];
        }

        /// <summary>
        /// Passes a null floor, unlike RecalculateSmartLampCount, which passes DefaultParentFloor.
        /// </summary>
        internal override void RecalculateFixtureCount()
        {
            if (AssignedFixture != null)
            {
                AssignedFixture.RecalculateSmartLampCount(this, null);
            }
        }

        /// <summary>
        /// CloneHelper
        /// </summary>
        /// <param name="parent"></param>
        /// <returns>The Clones of the SmartLamp</returns>
        protected override DomainObjectBase? CloneInternal(DomainObjectBase? parent)
        {
            // Stays null unless the parent is an Area, so cloning under any other parent returns
            // null.
            SmartLamp? smartLamp = null;
            Area? area = parent as Area;
            if (area != null)
            {
                // A lamp already cloned in this clipboard operation returns its earlier copy
                // instead of making a second one.
                if (ClipboardContext.Instance.Cache.Keys.Contains(this))
                {
                    return ClipboardContext.Instance.Cache[this] as DomainObjectBase;
                }

                // Construct a unique name for SmartLamp
                string newSmartLampName = area.GetNextAvailableNameInList(ObjectType, Name);

                // If the emitter's zone was copied in the same paste, the copy is reused.
                // Otherwise a zone in the target area that has the same fixture is looked up.
                Zone? newZone = ClipboardContext.Instance.Cache.ContainsKey(this.Emitter.AssociatedZone) ? (Zone)ClipboardContext.Instance.Cache[this.Emitter.AssociatedZone] : null;
                if (newZone == null)
                {
                    newZone = area.GetZoneWithSameFixture(AssignedFixture);
                }

                // A user-defined fixture is shared with the copy. Otherwise the copy is built from
                // the product type and load type, then renamed, and the fixture's single-child
                // properties are copied over.
                if (AssignedFixture?.IsUserDefined ?? false)
                {
                    smartLamp = area.AddNewSmartLamp(newSmartLampName, AssignedFixture, newZone);
                }
                else
                {
                    smartLamp = area.AddNewSmartLamp(SmartLampInfo?.FixtureProductType ?? SmartLampFixtureType.None, newZone, SmartLampInfo?.SupportedLoadType ?? LoadType.None);
                    smartLamp.Name = newSmartLampName;
                    AssignedFixture?.CopySingleChildProperty(smartLamp.AssignedFixture);
                }

                // The lamp and its emitter are both recorded, so later clones in the same paste
                // can map them to their copies.
                ClipboardContext.Instance.Cache.Add(this, smartLamp);
                ClipboardContext.Instance.Cache.Add(Emitter, smartLamp.Emitter);

                // Runs after the cache entries are added, so the copied child properties go onto
                // the copy that is already registered.
                CopySingleChildPropertyInternal(smartLamp);
            }

            return smartLamp;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The target must be a SmartLamp; any other type makes the cast throw
            // InvalidCastException.
            SmartLamp? targetSmartLamp = (SmartLamp)target;
            base.CopySingleChildPropertyInternal(targetSmartLamp);

            Emitter.CopySingleChildProperty(targetSmartLamp.Emitter);
            EmitterController.CopySingleChildProperty(targetSmartLamp.EmitterController);
            DeviceEmitterProperties.CopySingleChildProperty(targetSmartLamp.DeviceEmitterProperties);
        }

        /// <summary>
        /// All three single children are set new before AssignItemInternal, because Emitter and
        /// EmitterController read Value. AddLinkNode reads AssignedFixture, so it comes after the
        /// base call.
        /// </summary>
        protected override void CreateDescendents(Fixture fixture)
        {
            base.CreateDescendents(fixture);

            this.EmitterSingleChild.SetNew();
            this.EmitterControllerSingleChild.SetNew();
            this.DeviceEmitterPropertiesSingleChild.SetNew();

            this.EmitterController.AssignItemInternal(this.Emitter);

            AddLinkNode(LinkType.SmartLamp);
        }

        private void AddLinkNode(LinkType linkType)
        {
            // Takes the first link node info whose default link type matches. A missing fixture,
            // missing info or no match adds nothing.
            LinkNodeInfo? linkNodeInfo = this.AssignedFixture?.SmartLampInfo?.ModelInfo.LinkNodeInfoList.FirstOrDefault(ln => ln.DefaultLinkInfo.LinkType == linkType);
            if (linkNodeInfo != null)
            {
                this.ChildLinkNodes.AddNew(linkNodeInfo);
            }
        }

        internal void AddX96LinkNode()
        {
            // Returns early when an X96SmartLamp node already exists, so repeated calls add at
            // most one.
            if (ChildLinkNodes.Any(childLinkNode => childLinkNode.LinkType == LinkType.X96SmartLamp))
            {
                return;
            }

            AddLinkNode(LinkType.X96SmartLamp);
        }


        internal void DeleteX96LinkNode()
        {
            // Deletes only the first matching node and does nothing when there is none.
            var x96LinkNode = ChildLinkNodes.FirstOrDefault(childLinkNode => childLinkNode.LinkType == LinkType.X96SmartLamp);
            x96LinkNode?.Delete();
        }

        /// <summary>
        /// Delete this object
        /// </summary>
        protected override void DeleteInternal()
        {
            // Deactivates before the base deletion, while the link node still exists.
            DeactivateDevice();
            base.DeleteInternal();
        }

        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // Only GraphicalSmartLamp children are accepted; any other object type throws.
            if (child.ObjectType == ObjectType.GraphicalSmartLamp)
            {
                AssignedGraphicalObjects.AddItem((GraphicalSmartLamp)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrNullOrIncompatibleObject, typeof(SmartLamp).ToString());
            }
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            // Mirrors AssignItemInternal: only GraphicalSmartLamp children are removed, and any
            // other type throws.
            if (child.ObjectType == ObjectType.GraphicalSmartLamp)
            {
                AssignedGraphicalObjects.RemoveItem((GraphicalSmartLamp)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrNullOrIncompatibleObject, typeof(SmartLamp).ToString());
            }
        }

        internal override void AddGraphicalItem()
        {
            // Requires an Area ancestor; the ! only silences the compiler's null warning.
            Area parentArea = (Area)GetAncestorObject(ObjectType.Area)!;

            parentArea.AddGraphicalSmartLampIfRequired(this);
        }

        #region IConnectableOwner Implementation

        /// <summary>
        /// An iterator that yields the link node first when there is one, then always the emitter;
        /// nothing runs until it is enumerated.
        /// </summary>
        public IEnumerable<IConnectable> GetConnectables()
        {
            var linkNode = LinkNode;

            if (linkNode != null)
            {
                yield return linkNode;
            }

            yield return Emitter;
        }

        public ConnectionResult GetConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, false);
        }

        public ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, true);

        }
        /// <summary>
        /// The provider is chosen by connection type and this owner. With no provider, the result
        /// is an empty list with IncompatibleConnection instead of null.
        /// </summary>
        private ConnectionResult GetConnectionsInternal(ConnectionType connectionType, bool getAll)
        {
            IConnectionProvider? connectionProvider = Singleton<ConnectionProviderFactory>.Instance.GetConnectionProvider(connectionType, this);
            if (connectionProvider != null)
            {
                if (getAll)
                {
                    return connectionProvider.GetAllConnections(this, connectionType);
                }
                else
                {
                    return connectionProvider.GetConnections(this, connectionType);
                }
            }
            return new ConnectionResult(new List<IConnection>(), ConnectionErrorCode.IncompatibleConnection);
        }

        /// <summary>
        /// Always returns a new, empty list.
        /// </summary>
        public IEnumerable<IConnectable> GetConnectedObjects() => new List<IConnectable>();
        #endregion

        public GraphicalDomainObjectBase? GetAssignedGraphicalObject() => this.DefaultAssignedGraphicalObject;

        internal void AddToDeviceComponentMap()
        {
            if (SmartLampInfo != null)
            {
                // Both counts default to 1. With enclosure info but no limits info, for example,
                // presets stay at 1 and the components come from the enclosure.
                uint numberOfPreset = 1;
                uint numberOfComponent = 1;
                if (SmartLampInfo.ModelInfo.EnclosureDeviceInfo != null && SmartLampInfo.ModelInfo.EnclosureDeviceInfo.DeviceLimitsInfo != null)
                {
                    numberOfPreset = SmartLampInfo.ModelInfo.EnclosureDeviceInfo.DeviceLimitsInfo.NumberOfPresets;
                }
                if (SmartLampInfo.ModelInfo.EnclosureDeviceInfo != null)
                {
                    numberOfComponent = SmartLampInfo.ModelInfo.EnclosureDeviceInfo.NumberOfComponents;
                }
                LinkNode? linkNode = LinkNode;
                // The lamp is added to the map only when it has a link node.
                if (linkNode != null)
                {
                    DeviceComponentMap.Add(this, numberOfComponent, numberOfPreset, linkNode.LinkAssignedTo.Id);
                }
            }
        }

        internal byte GetAddressOfSystemInDomainZeroBased()
        {
            // Returns 0 when there is no controlling processor or no system assignment, so a
            // result of 0 can also mean the address is unknown.
            byte address = 0;

            // Controlling processor should be valid as it is already validated in DeviceAssignmentValidator
            if (this.ControllingProcessor != null && this.ControllingProcessor.ProcessorSystemAssignedTo != null)
            {
                // Narrowed to byte by an explicit cast.
                address = (byte)this.ControllingProcessor.ProcessorSystemAssignedTo.AddressOfSystemInDomainZeroBased;
            }

            return address;
        }

        #region DeactivateDevice 

        /// <summary>
        /// This method reset distributed load properties.
        /// </summary>
        /// <param name="timeOfDeactivation">A nullable parameter for current time when deactivation has triggered</param>
        public void DeactivateDevice(DateTime? timeOfDeactivation = null)
        {
            // Wraps the work in a DeactivateDeviceCommand and executes it; DeleteInternal calls
            // this before the base deletion.
            DeactivateDeviceCommand command = new DeactivateDeviceCommand(this, timeOfDeactivation);
            command.Execute();
        }

        /// <summary>
        /// This method reset distributed load properties.
        /// </summary>
        internal void DeactivateDeviceInternal(DateTime? timeOfDeactivation)
        {
            // Does nothing for a lamp that is not activated. Otherwise the serial number becomes 0
            // with state Unknown, and the link node is deactivated with the given time, which may
            // be null.
            if (IsActivated)
            {
                this.SerialNumber = 0;
                this.SerialNumberState = SerialNumberState.Unknown;
                this.LinkNode?.Deactivate(timeOfDeactivation);
            }
        }

        #endregion Deactivation
    }
}
