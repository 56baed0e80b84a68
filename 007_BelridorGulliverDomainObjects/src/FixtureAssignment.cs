/*
 * Keeps, for one controlled load, a lazily loaded reference to the fitted fixture and a fixture
 * count, and derives total wattage from them. Loading runs through FetchInternal: the delete
 * manager is checked first, then the cache, then a database row. A factory picks the derived class
 * from the parent type, and InitializeFromDatabase fills it in. Fixture changes enter through
 * SetPropertyInternal, which validates, may delete an auto-added controller, and then hands
 * user-defined fixtures to the fixture's own assign or unassign logic; all other changes go
 * through SetAssignedFixture. One PropertyChanged subscription on the fixture passes wattage and
 * controller-model changes back to this object.
 */
using Belridor.Gulliver.DomainObjects.Factory;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class is an abstract base class for fixtures assignments in PC Designer.
    /// </summary>
    public abstract class FixtureAssignment : ProjectDomainObjectBase, IAssociationObject<FixtureAssignment, Fixture>, IConnectable, 
                                                                       IConnectableOwner, IConnectionOwner, IBelridorCloudSyncable
    {
        // Written here: the property names the assignment raises and the rules match.
        internal const string AssignedFixturePropertyName = "AssignedFixture";
        internal const string NumberOfFixturesPropertyName = "NumberOfFixtures";

        // Written here from the callers: a zone that merges loads sets the combined quantity
        // through the property, as the fixture-replacement command does.
        internal void UpdateFixtureQty(int numberOfFixtures)
        {
            SetProperty(NumberOfFixturesPropertyName, (uint)numberOfFixtures);
        }

        // Written here: the device added for the fixture's controller is drawn on a floor plan.
        internal bool IsDeviceAttachedToFloorplan()
        {
            return AutoAssociatedControllerDevice != null && AutoAssociatedControllerDevice.DefaultAssignedGraphicalObject != null;
        }

        #region Fields
        
        /// <summary>
        /// Filled from the database on load, created on demand by GetCloudSyncableObjectDetails,
        /// written only when non-null, and deleted and set to null in DeleteDescendants.
        /// </summary>
        private CloudSyncableObjectDetails cloudSyncableObjectDetails;
        /// <summary>
        /// Protected so derived classes can read the raw count; InitializeFromDatabase writes it
        /// directly, so loading raises no change events and does not mark the object dirty.
        /// </summary>
        protected uint numberOfFixtures;
        /// <summary>
        /// Null until a fixture is set or loaded. When loaded from the database it holds only the
        /// fixture id, with Fixture.Fetch as its loader and HookFixturePropertyChange passed as its
        /// callback.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Fixture> assignedFixture;
        #endregion

        #region Getters and Setters

        public virtual uint NumberOfFixtures
        {
            get
            {
                return numberOfFixtures;
            }
            protected set
            {
                // Returns early on an unchanged value, so setting the same count neither marks the
                // object dirty nor raises events.
                if (numberOfFixtures == value)
                {
                    return;
                }
                numberOfFixtures = value;
                RaisePropertyChangeAndMarkDirty("NumberOfFixtures");
                // TotalWattage is derived from the count, so its change is raised with the
                // count's.
                RaisePropertyChangeAndMarkDirty("TotalWattage");
            }
        }

        public uint TotalWattage
        {
            get
            {
                // Stays 0 when no fixture is assigned.
                uint totalWattage = 0;
                if (AssignedFixture != null)
                {
                    // Per-fixture wattage is boosted by the load type and rounded before it is
                    // multiplied by the count. For example, 32.4 W with a boost of 1.1 gives
                    // 35.64, rounded to 36; times 3 fixtures that is 108. Math.Round uses
                    // round-half-to-even by default, so a product of exactly 40.5 rounds to 40.
                    totalWattage = (uint)Math.Round(Math.Round(AssignedFixture.FixtureWattage * AssignedFixture.LoadType.GetLoadBoost()) * NumberOfFixtures);
                }
                return totalWattage;
            }
        }
        
        public override string GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator
        {
            // Delegates to the parent, so the assignment adds no path segment of its own.
            get { return ((ProjectDomainObjectBase)BelridorParent).GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator; }
        }
        
        /// <summary>
        /// For workbench, the fixture assigned is returned from the fixture assignment based object so that in new window
        /// further changes can be made on this assigned fixture
        /// Not to be used in case of adding tasks on the fixture assignment based object
        /// </summary>
        public Fixture AssignedFixture
        {
            get
            {
                // Reading this may fetch the fixture from the database the first time, through the
                // lazy reference.
                return LazyLoadedAssignedFixture;
            }
        }

        #endregion

        #region Methods

        #region Lazy Load

        /// <summary>
        /// Called at the end of SetPropertyInternalWithoutValidation with the fixture and
        /// controller captured before the change, so derived classes can compare old and new state.
        /// </summary>
        protected abstract void OnAssignedFixtureChanged(Fixture oldFixture, DomainObjectBase oldController);
        
        /// <summary>
        /// This is property method for accessing/retrieving the fixture if it is[ needed
        /// </summary>
        protected Fixture LazyLoadedAssignedFixture
        {
            get
            {
                // Reading Value is what triggers the lazy fetch when only an id is held.
                return assignedFixture != null ? assignedFixture.Value : null;
            }
            set
            {
                // An existing wrapper is reused so that only its value changes. Otherwise a new
                // wrapper is built around the object itself; setting null with no wrapper leaves a
                // wrapper that holds null.
                if (assignedFixture != null)
                {
                    assignedFixture.Value = value;
                }
                else
                {
                    assignedFixture = new ReferenceLazyLoad<uint, ObjectType, Fixture>(value);
                }
            }
        }

        #endregion
    
        #region Constructors

        /// <summary>
        /// Constructor for FixtureAssignment (PC Designer use only.)
        /// </summary>
        protected FixtureAssignment()
        {
            // The parameterless path does not go through the base constructor that takes a type,
            // so the object type is set here.
            ObjectType = ObjectType.FixtureAssignment;
        }
            
        /// <summary>
        /// Constructor for FixtureAssignment 
        /// </summary>
        /// <param name="name">The name to assign to this fixture assignment.</param>
        /// <param name="belridorParent">The parent object to which this FixtureAssignment belongs</param>
        protected FixtureAssignment(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.FixtureAssignment, name, belridorParent)
        {
            
        }
        #endregion

        /// <summary>
        /// Acts only when the parent is daylightable. Two independent checks run: an
        /// internal-sensor design falls back to no daylighting when the fixture cannot daylight on
        /// its own. The daylightable is then removed from its gain group when daylighting is
        /// unsupported, or when its control type does not match the area's daylighting type. For
        /// example, Dimming control in a Switching area is removed from its gain group.
        /// </summary>
        protected void RemoveDaylightingIfNotCompatible()
        {
            IDaylightable daylightable = BelridorParent as IDaylightable;
            if (daylightable != null)
            {
                // The area is only read in the control-type comparisons, and only for Dimming or
                // Switching control, because of short-circuit evaluation.
                Area owningArea = (Area)BelridorParent.GetAncestorObject(ObjectType.Area);
                if (daylightable.DaylightingDesignType == DaylightingDesignType.InternalSensor
                    && !daylightable.SupportsInFixtureDaylighting())
                {
                    daylightable.DaylightingDesignType = DaylightingDesignType.NoDaylighting;
                }
                if (!daylightable.SupportsDaylighting() || 
                       (daylightable.ControlType == ControlType.Dimming &&
                        owningArea.DaylightingType != DaylightingType.Dimming) ||
                       (daylightable.ControlType == ControlType.Switching &&
                        owningArea.DaylightingType != DaylightingType.Switching))
                {
                    if (daylightable.GainGroupAssignedTo != null)
                    {
                        daylightable.GainGroupAssignedTo.UnassignDaylightable(daylightable);
                    }
                }
            }
        }
        
        /// <summary>
        /// Allowed transitions: to null only from a user-defined fixture, which is replaced by this
        /// assignment's own clone of it; from any fixture to a user-defined one; or from none to
        /// any fixture. Replacing an existing fixture with a non-user-defined one, or clearing a
        /// non-user-defined fixture, throws. Assigning the same fixture again does nothing.
        /// </summary>
        protected virtual void SetAssignedFixture(Fixture newFixture)
        {
            if (LazyLoadedAssignedFixture != newFixture)
            {
                Fixture oldFixture = LazyLoadedAssignedFixture;
                if (newFixture == null)
                {
                    if (AssignedFixture.IsUserDefined)
                    {
                        // The shared fixture is unhooked before the clone replaces it, so its
                        // later changes no longer reach this assignment.
                        LazyLoadedAssignedFixture.PropertyChanged -= fixture_PropertyChanged;
                        LazyLoadedAssignedFixture = LazyLoadedAssignedFixture.CloneFixture(this);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.LID_InvalidUnassignMethodCall_InFixtureAssignment);
                    }
                }
                else if (newFixture.IsUserDefined && LazyLoadedAssignedFixture != null)
                {
                    // A non-user-defined fixture being replaced belongs to this assignment alone,
                    // so it is deleted; a user-defined one is shared and is only unhooked.
                    LazyLoadedAssignedFixture.PropertyChanged -= fixture_PropertyChanged;
                    if (!LazyLoadedAssignedFixture.IsUserDefined)
                    {
                        LazyLoadedAssignedFixture.Delete();
                    }
                    LazyLoadedAssignedFixture = newFixture;
                    // High and low end values are applied only on this path, when a user-defined
                    // fixture replaces an existing one.
                    SetHighAndLowEnd(newFixture);
                }

                else if (LazyLoadedAssignedFixture == null)
                {
                    LazyLoadedAssignedFixture = newFixture;
                }
                else
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.LID_InvalidSetMethodCall_InFixtureAssignment);
                }
                // Both the old and the new fixture recount their assignments, so each fixture's
                // tally reflects the move. The new fixture is then hooked, so its wattage changes
                // reach TotalWattage.
                if (oldFixture != null)
                {
                    oldFixture.RecalculateFixtureAssignmentCount(this);
                }
                if (LazyLoadedAssignedFixture != null)
                {
                    LazyLoadedAssignedFixture.RecalculateFixtureAssignmentCount(this);
                }
                HookFixturePropertyChange();
                RaisePropertyChangeAndMarkDirty("AssignedFixture");
                RaisePropertyChangeAndMarkDirty("TotalWattage");
            }
        }
        
        /// <summary>
        /// Does nothing unless the parent is a switch leg.
        /// </summary>
        protected void UpdateSelectedFeed()
        {
            var switchLeg = BelridorParent as SwitchLeg;
            if (switchLeg != null)
            {
                switchLeg.UpdateSelectedFeed();
            }
        }

        /// <summary>
        /// To be implemented in derived classes that have HighEnd and LowEnd values
        /// </summary>
        /// <param name="newFixture"></param>
        protected virtual void SetHighAndLowEnd(Fixture newFixture)
        {
        }

        /// <summary>
        /// Overrides <see cref="ProjectDomainObjectBase.DefaultParentFloor"/>.
        /// </summary>
        /// <remarks>
        /// This will return the floor of this Fixture's DefaultAssignedGraphicalObject (if the default graphical object is not null),
        /// Else if there is an assigned graphical object for this Fixture, it will return its floor,
        /// Else the base ProjectDomainObject.DefaultParentFloor result will be returned.
        /// </remarks>
        /// <seealso cref="GetGraphicalSheet"/>
        public override GraphicalSheet DefaultParentFloor
        {
            get
            {
                // Prefers the sheet of the default graphical object, then that of
                // GetAssignedGraphicalObject (which derived classes may override), and otherwise
                // falls back to the base floor.
                GraphicalSheet gSheet = null;
                if (DefaultAssignedGraphicalObject != null)
                {
                    gSheet = GetGraphicalSheet(DefaultAssignedGraphicalObject);
                }
                else if (GetAssignedGraphicalObject() != null)
                {
                    gSheet = GetGraphicalSheet(GetAssignedGraphicalObject());
                }
                else
                {
                    gSheet = base.DefaultParentFloor;
                }
                return gSheet;
            }
        }

        /// <summary>
        /// Overrides <see cref="ProjectDomainObjectBase.DefaultAssignedGraphicalObject"/>.
        /// </summary>
        /// <remarks>
        /// This will look for an assigned GraphicalFixtureAssignment which is associated with this Fixture,
        /// Returning the first graphical object which meets that criterion.
        /// </remarks>
        /// <seealso cref="GraphicalFixtureAssignment.AssociatedDomainObject"/>
        public override GraphicalDomainObjectBase DefaultAssignedGraphicalObject
        {
            get
            {
                // Every assigned graphical object is cast to GraphicalFixtureAssignment, so an
                // item of another type throws InvalidCastException. Returns null when none is
                // flagged as default and has an associated domain object.
                return AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault
                    (gDO => ((GraphicalFixtureAssignment)gDO).AssociatedDomainObject != null && gDO.IsDefaultGraphicalObject);
            }
            // The getter ignores the base value and recomputes, so the value read back depends on
            // the IsDefaultGraphicalObject flags, not on what was set.
            set { base.DefaultAssignedGraphicalObject = value; }
        }

        private AssociationList<ReceptacleControlStationDevice, FixtureAssignment> AssignedReceptacleDevices
        {
            get
            {
                // Created on first access; InitializeFromDatabase also creates it eagerly, and the
                // list fetches its contents through FetchAssignedReceptacleDevices.
                if (assignedReceptacleDevices == null)
                {
                    CreateAssignedReceptacleDeviceList();
                }
                return assignedReceptacleDevices;
            }
        }

        private AssociationList<ReceptacleControlStationDevice, FixtureAssignment> assignedReceptacleDevices;
        
        public virtual IEnumerable<SwitchLegGroup> AssociatedSwitchLegGroups
        {
            // The base returns a new empty list, so AddGraphicalItem always treats a base
            // assignment as ungrouped.
            get { return new List<SwitchLegGroup>(); }
        }
 
        public DomainObjectBase AutoAssociatedController
        {
            get
            {
                // The controller is the parent of the auto-associated device; since the base
                // device is always null, the base result is always null.
                return AutoAssociatedControllerDevice != null ? AutoAssociatedControllerDevice.BelridorParent : null;
            }
        }
        
        public virtual DomainDeviceBase AutoAssociatedControllerDevice
        {
            get { return null; }
        }
       
        /// <summary>
        /// The members from here down are defaults that derived classes override: normal emergency
        /// mode, no emergency option, and no controller device, ballast link or link colour.
        /// </summary>
        internal virtual EmergencyModeType EmergencyModeType
        {
            get { return EmergencyModeType.Normal; }
        }

        internal virtual bool CanSetAsEmergency
        {
            get { return false; }
        }

        public virtual DomainDeviceBase ControllerDevice
        {
            get { return null; }
        }
        
        public virtual Link AssociatedBallastLink
        {
            get{ return null; }
        }

        public virtual GraphicalLinkColorAssociation AssociatedGraphicalLinkColorAssociation
        {
            get { return null; }
        }

        private static FixtureAssignment FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A pending delete wins: null is returned before the cache or the database is
            // consulted.
            if (DeleteManager.IsContained(ObjectType.FixtureAssignment, id))
            {
                return null;
            }
            // A cached instance is returned as is, so every caller shares one object per id and a
            // passed reader's row is not used.
            FixtureAssignment fixtureAssignment = Cache.GetCache().Get(ObjectType.FixtureAssignment, id) as FixtureAssignment;
            if (fixtureAssignment == null)
            {
                if (reader == null)
                {
                    // Reads only the first row of the stored procedure's result; with no row, null
                    // goes on to ValidateAndReturn.
                    using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_FixtureAssignment"))
                    {
                        dataProvider.Add("@InpFixtureAssignmentID", id);
                        reader = dataProvider.ExecuteReader();
                        if (reader.Read())
                        {
                            fixtureAssignment = FetchFixtureAssignment(reader);
                        }
                    }
                }
                else
                {
                    fixtureAssignment = FetchFixtureAssignment(reader);
                }
            }
            return ValidateAndReturn(fixtureAssignment);
        }

        private static FixtureAssignment FetchFixtureAssignment(IBelridorDataReader reader)
        {
            // The concrete subclass is chosen from the row's ParentType, so the kind of parent
            // decides which derived class is built.
            FixtureAssignment fixtureAssignment = DomainObjectFactory.CreateFixtureAssignment(
                (ObjectType)reader.GetInt16("ParentType").Value);
            fixtureAssignment.InitializeFromDatabase(reader);
            return fixtureAssignment;
        }
        
        internal static FixtureAssignment CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id comes from the reader's current row, so the reader must already be positioned
            // on a row.
            return FetchInternal(GetFixtureAssignmentIdFromReader(reader), reader);
        }

        public static FixtureAssignment Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        private static uint GetFixtureAssignmentIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("FixtureAssignmentID").Value;
        }

        
        internal override void AddGraphicalItem()
        {
            Area owningArea = GetAncestorObject(ObjectType.Area) as Area;
            // A graphic is added only for an assignment outside any switch-leg group, in a
            // warehouse area or an area whose default graphic differs from this assignment's
            // floor, and only when the subclass supports graphics.
            if (!AssociatedSwitchLegGroups.Any()) 
            {
                if (owningArea.IsWarehouseArea || (owningArea.DefaultAssignedGraphicalObject != null
                    && owningArea.DefaultAssignedGraphicalObject != DefaultParentFloor))
                {
                    if (SupportGraphicalObject())
                    {
                        owningArea.AddGraphicalFixtureAssignment(this);
                    }
                }
            }
        }

        internal virtual bool SupportGraphicalObject()
        {
            // The base supports no graphical object, so AddGraphicalItem never adds one for it.
            return false;
        }
        
        internal override void LoadItemInternal(DomainObjectBase child)
        {
            // Receptacle devices are loaded straight into the association list; any other child
            // type goes to the base.
            if (child.ObjectType == ObjectType.ReceptacleDevice)
            {
                AssignedReceptacleDevices.LoadItem((ReceptacleControlStationDevice)child);
            }
            else
            {
                base.LoadItemInternal(child);
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are assigned directly, so loading raises no
            // change notifications.
            SuppressEvent = true;
            id = GetFixtureAssignmentIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            numberOfFixtures = reader.GetNotNullUInt32("NumberOfFixtures");
            SetParent((ObjectType)reader.GetInt16("ParentType").Value, reader.GetUInt32("ParentID"));
            sortOrder = reader.GetNotNullInt32("SortOrder");
            MarkOld();
            SuppressEvent = false;
            // Events are re-enabled just for the cache add and suppressed again afterwards.
            Cache.GetCache().Add(this);
            SuppressEvent = true;
            // needs to be done after this is added to the cache to prevent infinite loop when the library / custom library fixture has a ref to this FT
            assignedFixture = new ReferenceLazyLoad<uint, ObjectType, Fixture>(
                reader.GetNotNullUInt32("FixtureID"), Fixture.Fetch, HookFixturePropertyChange);
            // Marked old again after the fixture reference is set up, so the loaded object starts
            // out clean.
            MarkOld();
            xid = reader.GetString("Xid");
            // Rows stored without an Xid get one generated while loading.
            if (xid == null)
            {
                generateXID(true);
            }
            SuppressEvent = false;
            // Receptacle devices are not read here; the list fetches them on first use.
            CreateAssignedReceptacleDeviceList();
            cloudSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(Id);
        }


        protected override void DeleteInternal()
        {
            if (IsDeleted == false)
            {
                // The fixture, a snapshot of the graphical objects and the floor are captured
                // before the base delete, because the recount afterwards needs the old sheet.
                Fixture oldFixture = null;
                if (AssignedFixture != null)
                {
                    oldFixture = AssignedFixture;
                }
                // ToList copies the collection, so deleting graphics during the loop does not
                // change the sequence being iterated.
                List<GraphicalDomainObjectBase> assignedGraphicalObjects = AssignedGraphicalObjectReadOnlyCollection.ToList();
                GraphicalSheet oldSheet = DefaultParentFloor;
                base.DeleteInternal();
                assignedGraphicalObjects.ForEach(gFA =>
                                                   {
                                                       // Graphics already deleted by the base delete are
                                                       // skipped.
                                                       if (! gFA.IsDeleted)
                                                       {
                                                           gFA.Delete();
                                                       }
                                                   });
                
                if (oldFixture != null)
                {
                    oldFixture.RecalculateFixtureAssignmentCount(this, oldSheet);
                }
            }
        }

        protected override void DeleteDescendants()
        {
            // A non-user-defined fixture belongs to this assignment and is deleted with it. A
            // user-defined fixture is shared, so it is only unhooked.
            if (AssignedFixture != null)
            {
                if (AssignedFixture.IsUserDefined == false)
                {
                    AssignedFixture.Delete();
                }
                else
                {
                    AssignedFixture.PropertyChanged -= fixture_PropertyChanged;
                }
            }

            DeleteCloudSyncableObjectDetails();
        }
        
        internal virtual void RefreshNaturalShowProgramming() { }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // Requires a fixture. A shared user-defined fixture gets the clone as one more
            // assignment, while a non-user-defined fixture copies its properties onto the clone's
            // own fixture.
            FixtureAssignment cloneFixtureAssignment = (FixtureAssignment)target;
            if (AssignedFixture.IsUserDefined)
            {
                AssignedFixture.AssignFixtureAssignment(cloneFixtureAssignment);
            }
            else
            {
                AssignedFixture.CopySingleChildProperty(cloneFixtureAssignment.AssignedFixture);
            }
            // Goes through the setter, so the clone is marked dirty and raises TotalWattage when
            // the counts differ.
            cloneFixtureAssignment.NumberOfFixtures = NumberOfFixtures;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // A copy counts as a clone only with an equal count. A non-user-defined fixture must
            // not be Equals to the clone's, since each assignment keeps its own copy, and a
            // user-defined one must be the very same instance.
            FixtureAssignment cloneFixtureAssignment = (FixtureAssignment)cloneDomainObject;
            if (cloneFixtureAssignment.NumberOfFixtures != NumberOfFixtures ||
                (AssignedFixture.IsUserDefined == false && cloneFixtureAssignment.AssignedFixture.Equals(AssignedFixture))
                || (AssignedFixture.IsUserDefined && cloneFixtureAssignment.AssignedFixture != AssignedFixture))
            {
                return false;
            }
            return true;
        }

        internal override void CloneAssociations()
        {
            // Acts only when the clipboard holds a clone of this assignment. A shared user-defined
            // fixture is then given to the clone through SetProperty, unless the clone is already
            // among that fixture's assignments.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                FixtureAssignment cloneFixtureAssignment = (FixtureAssignment)ClipboardContext.Instance.Cache[this];
                if (AssignedFixture.IsUserDefined && !AssignedFixture.GetAllFixtureAssignments().Contains(cloneFixtureAssignment))
                {
                    cloneFixtureAssignment.SetProperty("AssignedFixture", AssignedFixture);
                }
            }
        }

        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            switch(child.ObjectType) 
            {
                case ObjectType.GraphicalFixtureAssignment:
                        GraphicalFixtureAssignment  gFA = (GraphicalFixtureAssignment)child;
                        // The first graphical object becomes the default and later ones do not, so
                        // exactly one default exists while graphics are only added here.
                        if (AssignedGraphicalObjectReadOnlyCollection.Any())
                        {
                            gFA.IsDefaultGraphicalObject = false;
                        }
                        else
                        {
                            gFA.IsDefaultGraphicalObject = true;
                        }
                        AssignedGraphicalObjects.AddItem(gFA);
                        break;
                case ObjectType.ReceptacleDevice:
                    AssignedReceptacleDevices.AddItem((ReceptacleControlStationDevice)child);
                    break;
                default:
                    // Child types other than graphical fixture assignments and receptacle devices
                    // are rejected.
                    throw new BelridorInvalidArgumentException(I18NStringKey.LID_CalledAssignItemOnAnInvalidType_AssigneeIsncorrectType, typeof(FixtureAssignment).ToString()); 
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules run before any change; internal callers that must skip them call
            // SetPropertyInternalWithoutValidation directly.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue); 
            return SetPropertyInternalWithoutValidation(propertyName, propertyValue);
        }

        internal virtual object SetPropertyInternalWithoutValidation(string propertyName, object propertyValue)
        {
            switch (propertyName)
            {
                case "AssignedFixture":
                    {
                        // The old fixture and controller are captured first, because the
                        // controller delete and the fixture change below alter both.
                        object oldFixture = AssignedFixture;
                        DomainObjectBase oldController = AutoAssociatedController;
                        Fixture newFixture = (Fixture)propertyValue;
                        
                        // The controller is deleted before the fixture changes, while the old
                        // fixture's integrated-controller flag can still be read.
                        if (ShouldDeleteAutoAddedController(AssignedFixture, newFixture, oldController))
                        {
                            oldController.Delete(false);
                            OnPropertyChanged("AutoAssociatedControllerDevice");
                        }

                        if (oldFixture != newFixture)
                        {
                            if(newFixture != null)
                            {
                                // A user-defined fixture performs the association from its own
                                // side; any other fixture is set here through SetAssignedFixture.
                                if(newFixture.IsUserDefined)
                                {
                                    newFixture.AssignItemInternal(this);
                                }
                                else
                                {
                                    SetAssignedFixture(newFixture);
                                }
                            }
                            else
                            {
                                // Clearing relies on a fixture being assigned, since an unchanged
                                // null returns before this point. A user-defined fixture unassigns
                                // from its side; otherwise SetAssignedFixture receives null.
                                if(AssignedFixture.IsUserDefined)
                                {
                                    AssignedFixture.UnassignItemInternal(this);
                                }
                                else
                                {
                                    SetAssignedFixture(newFixture);
                                }
                            }
                            OnAssignedFixtureChanged((Fixture)oldFixture, oldController 
                                                    );
                        }
                        // The previous fixture is returned whether or not anything changed.
                        return oldFixture;
                    }
                case "NumberOfFixtures":
                    {
                        object oldNumberOfFixtures = NumberOfFixtures;
                        // Null is rejected before parsing.
                        if (propertyValue == null)
                        {
                            throw new BelridorInvalidArgumentException(I18NStringKey.LID_PropertyCannotBeNull_NameOfProperty, "propertyValue");
                        }
                        // The value is parsed from its string form, so an int 4 and the text "4"
                        // both work. Text such as "2.5" throws FormatException, and values outside
                        // the uint range throw OverflowException.
                        uint newValue = UInt32.Parse(propertyValue.ToString());
                        
                        if (NumberOfFixtures != newValue)
                        {
                            NumberOfFixtures = newValue;
                        }

                        return oldNumberOfFixtures;
                    }
            }
            // Other property names are handled by the base implementation.
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        /// <summary>
        /// Hook for derived classes; the base adds nothing.
        /// </summary>
        internal virtual void AutoAddDeviceAndAssignLoad()
        {
        }

        internal void DeleteAutoAssociatedDevice()
        {
            // Deletes the controller, that is, the device's parent, not only the device; does
            // nothing when there is none.
            if (AutoAssociatedController != null)
            {
                AutoAssociatedController.Delete(false);
            }
        }
         
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            // A deleted assignment writes only its id; every other field is written only while it
            // exists.
            if (IsDeleted == false)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Template ids are refreshed from the parent before they are written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType); 
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                UInt16 designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                // Assumes a fixture is assigned when a live assignment is written.
                writer.Write("AssignedFixtureID", AssignedFixture.Id);
                writer.Write("NumberOfFixtures", NumberOfFixtures);
                writer.Write("Name", Name);
                writer.Write("Xid", Xid);
                if(cloudSyncableObjectDetails != null)
                {
                    cloudSyncableObjectDetails.Write();
                }
            }
        }

        protected void HookFixturePropertyChange()
        {
            if (LazyLoadedAssignedFixture != null)
            {
                // Removing before adding keeps exactly one subscription, however often this runs.
                LazyLoadedAssignedFixture.PropertyChanged -= fixture_PropertyChanged;
                LazyLoadedAssignedFixture.PropertyChanged += fixture_PropertyChanged;
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // A change of controller device makes the owning area refresh its occupancy group
            // conditions; the null-conditional skips this when there is no Area ancestor.
            if (propertyName == "AutoAssociatedControllerDevice")
            {
                (BelridorParent.GetAncestorObject(ObjectType.Area) as Area)?.UpdateOccupancyGroupConditions();
            }
        }

        /// <summary>
        ///  Fixture change to edit lamp type of a fixture that is linii controlled  
        /// </summary>
        /// <param name="fixtureToSet"></param>
        public Zone ChangeLampType(Fixture fixtureToSet)
        {
            // The zone the command creates is returned to the caller.
            var command = new Gulliver.DomainObjects.Commands.ChangeZoneTypeCommand(this, fixtureToSet);
            command.Execute();
            return command.NewlyCreatedZone;
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.LID_PropertyCannotBeNull_NameOfProperty, "reader");
            }
            // Walks every row of every result set; each row either builds and caches an assignment
            // or resolves to the cached one.
            do
            {
                while (reader.Read())
                {
                    FixtureAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        ///  Change LoadType of fixtureassignments and all its peer to the given load type
        /// </summary>
        /// <param name="loadType"></param>
        public void MakeLoadTypeChangeCompatible(LoadType loadType)
        {            
            Commands.BulkLoadTypeChangeIfLoadTypeChangeToFixtureAssignmentIsIncompatibleCommand command = new Gulliver.DomainObjects.Commands.BulkLoadTypeChangeIfLoadTypeChangeToFixtureAssignmentIsIncompatibleCommand(this, loadType);
            command.Execute();
        }

        public void MakeFixtureChangeCompatible(Fixture fixture)
        {
            Commands.BulkFixtureChangeIfFixtureChangeIsInCompatibleCommand command = new Gulliver.DomainObjects.Commands.BulkFixtureChangeIfFixtureChangeIsInCompatibleCommand(this, fixture);
            command.Execute();
        }
        
        /// <summary>
        /// This method basically returns a fixture assignment class object that contains the data to display in dom viewer  
        /// </summary>
        public virtual FixtureParameters GetFixtureParameters()
        {
            // Takes the fixture's parameters and overwrites their count with this assignment's, so
            // a fixture must be assigned.
            FixtureParameters fixtureAssignmentData = AssignedFixture.GetFixtureParameters();
            fixtureAssignmentData.NumberOfFixtures = NumberOfFixtures;
            return fixtureAssignmentData;
        }

        internal void AssignReceptacleDevice(ReceptacleControlStationDevice receptacleDevice)
        {
            // Receptacle devices are assigned and unassigned through command objects rather than
            // by editing the list directly.
            Commands.AssignItemCommand assignCommand = new Gulliver.DomainObjects.Commands.AssignItemCommand(this, receptacleDevice);
            assignCommand.Execute();
        }

        internal void UnassignReceptacleDevice(ReceptacleControlStationDevice receptacleDevice)
        {
            Commands.UnassignItemCommand unassignCommand = new Gulliver.DomainObjects.Commands.UnassignItemCommand(this, receptacleDevice);
            unassignCommand.Execute();
        }

        public IEnumerable<ReceptacleControlStationDevice> GetAssociatedReceptacleDevices()
        {
            return AssignedReceptacleDevices.GetContents();
        }

        /// <summary>
        /// Checks to see if the processor associated with the order is already assigned to a system.  If so, it assigns
        /// the fixture assignment to the system.
        /// </summary>
        internal ProcessorSystem GetProcessorSystem()
        {
            ProcessorSystem system = null;
            // Only the first processor id is looked up; no ids, a missing mapping or a system id
            // of 0 all return null.
            if (ProcessorsToTransferToIds.Count > 0)
            {
                uint? systemId = ProcessorToSystemMap.Instance.GetSystemIdForProcessor(ProcessorsToTransferToIds.First());
                if (systemId != null && systemId.Value > 0)
                {
                    system = ProcessorSystem.Fetch(systemId.Value);
                }
            }
            
            return system;
        }

        internal virtual GraphicalDomainObjectBase GetDefaultGraphicalObjectOfParent()
        {
            return DefaultAssignedGraphicalObject;
        }

        public virtual IEnumerable<GraphicalDomainObjectBase> GetGraphicalObjectsOfParent()
        {
            return GetAssignedGraphicalObjects();
        }

        protected virtual void ChangeAssociatedControllerModelInfo(Enclosure enclosure)
        {
            // Only the first enclosure device is changed. When it has a link-owner node and the
            // fixture is a smart load, the new model info is applied with that node's link;
            // otherwise it is applied without a link.
            LinkNode ownerLinkNode = enclosure.GetEnclosureDevices()[0].ObservableLinkNodes.FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner);
            if (ownerLinkNode != null && AssignedFixture.IsSmartLoadFixture)
            {
                enclosure.GetEnclosureDevices()[0].ChangeModelInfo(AssignedFixture.FixtureControllerModelInfo, ownerLinkNode.LinkAssignedTo);
            }
            else
            {
                enclosure.GetEnclosureDevices()[0].ChangeModelInfo(AssignedFixture.FixtureControllerModelInfo);
            }
            // Raising this makes OnPropertyChanged refresh the area's occupancy groups.
            OnPropertyChanged("AutoAssociatedControllerDevice");
        }

        /// <summary>
        /// Returns the percentage that Load(Watts) needs to be boosted by, to account for LED drivers potential over drive capabilities. 
        /// </summary>
        internal static double GetLoadBoost(LoadType loadType)
        {
            // Static form of the boost used by TotalWattage.
            return loadType.GetLoadBoost();
        }
        
        #region Receptacle Devices

        private void CreateAssignedReceptacleDeviceList()
        {
            assignedReceptacleDevices = new AssociationList<ReceptacleControlStationDevice, FixtureAssignment>
                                            (this, "AssignedReceptacleDevices",
                                             FetchAssignedReceptacleDevices
                                             );
        }

        private void FetchAssignedReceptacleDevices()
        {
            // Dirty and suppress states are saved so that a lazy load neither raises events nor
            // leaves a clean object dirty.
            bool wasDirty = false;
            bool lastSuppressEventValue = SuppressEvent;
            SuppressEvent = true;
            wasDirty = IsDirty;
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_ReceptacleDevicesForFixtureAssignment"))
            {
                dataProvider.Add("@InpFixtureAssignmentID", Id);
                IBelridorDataReader reader = dataProvider.ExecuteReader();
                while (reader.Read()) 
                {
                    ReceptacleControlStationDevice receptacleDevice = (ReceptacleControlStationDevice)ControlStationDevice.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    // Rows that resolve to no device are skipped.
                    if (receptacleDevice != null)
                    {
                        LoadItemInternal(receptacleDevice);
                    }
                }
            }
            // MarkClean runs only when the object was clean before, so edits made before the load
            // stay dirty.
            if (!wasDirty)
            {
                MarkClean();
            }
            // The caller's suppress setting is restored rather than forced off, so a load that
            // runs during another suppressed step does not re-enable events.
            SuppressEvent = lastSuppressEventValue;
        }
        #endregion Receptacle Devices

        protected bool ShouldDeleteAutoAddedController(Fixture oldFixture, Fixture newFixture, DomainObjectBase oldController)
        {
            // Only an old fixture with an integrated controller, and an existing controller, can
            // lead to a delete. On unassign the controller survives if another connected
            // assignment also has an integrated-controller fixture. On replace it is deleted only
            // when the new fixture has no integrated controller.
            if (oldFixture != null && oldController != null && oldFixture.HasIntegratedController)
            {
                // if connected to other fixture assignments, dont delete the connection
                if (newFixture == null)
                {
                    // The controller must implement IConnectionOwner; this assignment itself is
                    // excluded when looking for other users of the controller.
                    return !(((IConnectionOwner)oldController).GetConnectedObjects().OfType<FixtureAssignment>()
                                                                          .Any(conn =>
                                                                               conn != this
                                                                               && conn.AssignedFixture.HasIntegratedController));
                }
                else
                {
                    return !newFixture.HasIntegratedController;
                }
            }
            return false;
        }
        #endregion

        #region Derived Class Responsibilities

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // The zone kinds listed are loaded as this assignment's fixture; any other child type
            // throws.
            switch (child.ObjectType)
            {
                case ObjectType.ConsolidatedZone:
                case ObjectType.LightingZone:
                case ObjectType.BallastZone:
                case ObjectType.EmergencyBallastZone:
                case ObjectType.HotelLinLiteDualRelayZone:
                case ObjectType.HotelLedZone:
                case ObjectType.FluorescentLampZone:
                case ObjectType.LEDZone:
                case ObjectType.SecondaryZone:
                   
                    SetAssignedFixture((Fixture)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.LID_LoadChildCalledWithInvalidChildType, typeof(Domain).ToString());
            }
        }

        /// <summary>
        /// Getter, setter, unassign and loader below are the callbacks that the association
        /// framework invokes through SetAssociationCallback.
        /// </summary>
        private Fixture GetAssociatedFixture()
        {
            return AssignedFixture;
        }

        protected virtual void SetAssociatedFixture(Fixture newFixture)
        {
            Fixture oldFixture = AssignedFixture;
            // A deleted assignment just drops the reference, with no recount or events.
            if(IsDeleted)
            {
                LazyLoadedAssignedFixture = null;
                return;
            }
            if(oldFixture != newFixture)
            {
                // SetAssignedFixture already recounts both fixtures, and the counts are
                // recalculated again here.
                SetAssignedFixture(newFixture);
                if(oldFixture != null)
                {
                    oldFixture.RecalculateFixtureAssignmentCount(this);
                }
                if(newFixture != null)
                {
                    newFixture.RecalculateFixtureAssignmentCount(this);
                }
            }
        }

        
        private void LoadAssociatedFixture(Fixture fixture)
        {
            // Sets the reference only: no events, no recount and no hook.
            LazyLoadedAssignedFixture = fixture;
        }

        public void SetAssociationCallback (AssociationCallbackMethods<FixtureAssignment, Fixture> callbackMethods)
        {
            // The unassign delegate is bound to the fixture at this moment, the fixture's own
            // method if it is user-defined and the null delegate otherwise, so a later fixture
            // change does not update it.
            callbackMethods.SetCallbackMethods(   
                GetAssociatedFixture,
                SetAssociatedFixture,
                AssignedFixture != null && AssignedFixture.IsUserDefined ? new AssociationBase<FixtureAssignment, Fixture>.UnassignObjectMethod(AssignedFixture.UnassignFixtureAssignment) : callbackMethods.NullUnassignDelegate
                , LoadAssociatedFixture
                );
        }
        
        protected virtual void fixture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Fixture wattage changes refresh TotalWattage; controller model changes recheck
            // daylighting and refresh the controller device, which in turn updates occupancy
            // groups.
            if (e.PropertyName == "FixtureWattage")
            {
                OnPropertyChanged("TotalWattage");
            }
            else if (e.PropertyName == "FixtureControllerModelInfo")
            {
                RemoveDaylightingIfNotCompatible();
                OnPropertyChanged("AutoAssociatedControllerDevice");
            }
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch(child.ObjectType) 
            {
                case ObjectType.GraphicalFixtureAssignment:
                    // After a graphic is removed, the default is reset if needed, and the new
                    // default's connections and cross-floor notes are rebuilt. Child types not
                    // listed are ignored.
                    child.Delete();
                    ResetDefaultAssignedGraphicalObjectIfRequired();
                    if(DefaultAssignedGraphicalObject != null)
                    {
                        DefaultAssignedGraphicalObject.RecreateConnections();
                        DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(new List<GraphicalDomainObjectBase> { DefaultAssignedGraphicalObject });
                    }
                    break;
                case ObjectType.ReceptacleDevice:
                    ReceptacleControlStationDevice receptacleDevice = (ReceptacleControlStationDevice)child;
                    AssignedReceptacleDevices.RemoveItem(receptacleDevice);
                    break;
            }
        }
        public virtual IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            // Only graphics with an associated domain object are returned.
            return AssignedGraphicalObjectReadOnlyCollection.Where(igo => ((IGraphicalDomainObject)igo).GetAssociatedDomainObject() != null);
        }

        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            return ((ProjectDomainObjectBase)BelridorParent).GetLinksAssignedTo();
        }

        public virtual GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            return DefaultAssignedGraphicalObject;
        }

        internal void UpdateAssociatedGraphicalObject()
        {
            UpdateAssociatedGraphicalObject(false);
        }
        
        /// <summary>
        /// This method exists cos, when we deal in canvas with a lot of floors, it is quite expensive (time).
        /// This method ignores recreate connections because we only need to get the record for file delete txn (while deleteing file / folder) processor / enclosure
        /// and delete command would take care of deleting and undeleting connections after the file is deleted / restored
        /// </summary>
        /// <param name="recreateConnections">Tells whether to recreate connections or not</param>
        internal void UpdateAssociatedGraphicalObject(bool recreateConnections)
        {
            // Every associated graphic refreshes its data, then only the default graphic refreshes
            // its cross-sheet references, and its connections when asked.
            foreach (GraphicalDomainObjectBase gFa in GetAssignedGraphicalObjects())
            {
                gFa.UpdateGraphicalData(true);
            }

            GraphicalDomainObjectBase gFixtureAssignment = GetAssignedGraphicalObject();
            if (gFixtureAssignment != null)
            {
                if(recreateConnections)
                {
                    gFixtureAssignment.RecreateConnections();
                }
                gFixtureAssignment.UpdateAllCrossSheetReferences();
            }
        }

        #region IConnectable Members

        public virtual ConnectionResult GetConnections(ConnectionType connectionType)
        {
            throw new NotImplementedException();
        }
        public virtual ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// The connection queries below return new empty lists by default, so a base assignment
        /// reports no connections.
        /// </summary>
        public virtual IEnumerable<IConnectable> GetConnectedObjects()
        {
            return new List<IConnectable>();
        }
        public virtual IEnumerable<IConnection> ConnectedTo(ConnectionType connectionType)
        {
            return new List<IConnection>();
        }
        public virtual IEnumerable<IConnection> ConnectedTo()
        {
            return new List<IConnection>();
        }
        public virtual IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                return new List<ConnectionType>();
            }
        }

        #endregion

        #region IConnectableOwner Members

        public virtual IConnectableOwner ConnectableOwner
        {
            get { return this; }
        }

        #endregion

        #region IConnectionOwner Members

        public bool CanAllowMultipleConnections(ConnectionType connectionType)
        {
            // Never allows more than one connection of any type.
            return false;
        }

        public bool CanConnectOnCanvas
        {
            get
            {
                // Canvas connections are allowed only while no controller device was auto-added.
                return  AutoAssociatedControllerDevice == null;
            }
        }

        public virtual IEnumerable<IConnectable> GetConnectables()
        {
            // The result starts with this assignment, then adds whatever the auto-added controller
            // reports, if that controller owns connectables.
            List<IConnectable> connectableObject = new List<IConnectable>();
            connectableObject.Add(this);
            if (AutoAssociatedController is IConnectableOwner)
            {
                IConnectableOwner connectableOwner = AutoAssociatedController as IConnectableOwner;
                connectableObject.AddRange(connectableOwner.GetConnectables());
            }
            return connectableObject;
        }

        #endregion

        public override bool SupportsMultipleGraphicalObjects()
        {       
            // Smart-load fixtures are limited to one graphical object.
            return !AssignedFixture.IsSmartLoadFixture;
        }

        public bool CanMergeWithFixture(DomainObjectBase newFixtureObject)
        {
            // For a group, only its first fixture is compared, so the group must contain one.
            // Merging needs the same wiring control type for both load types, equal voltage, and a
            // new fixture with no integrated controller that allows multiple fixtures.
            Fixture newFixture = newFixtureObject is FixtureGroup ? ((FixtureGroup) newFixtureObject).ObservableAssignedFixtures[0] : (Fixture) newFixtureObject;
            return
                Gulliver.InfoObjects.ReferenceInfo.LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(newFixture.LoadType) ==
                Gulliver.InfoObjects.ReferenceInfo.LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(AssignedFixture.LoadType) &&
                AssignedFixture.Voltage == newFixture.Voltage
                && !newFixture.HasIntegratedController && newFixture.CanAllowMultipleFixtures;
        }

        #endregion

        public void DeleteCloudSyncableObjectDetails()
        {
            // Deletes the stored details and drops the reference, so a later
            // GetCloudSyncableObjectDetails creates fresh ones.
            if (cloudSyncableObjectDetails != null)
            {
                cloudSyncableObjectDetails.Delete();
                cloudSyncableObjectDetails = null;
            }
        }

        public CloudSyncableObjectDetails GetCloudSyncableObjectDetails() 
        {
            if(cloudSyncableObjectDetails == null) 
            {
                // Created on demand, keyed by this assignment's id and object type.
                cloudSyncableObjectDetails = new CloudSyncableObjectDetails(Id, (ushort)ObjectType, null, null);
            }
            return cloudSyncableObjectDetails;
        }

        protected void AssignLoadOnAutoAssociatedController(Enclosure enclosure)
        {
            // After the load is assigned, the change is raised so the area refreshes its occupancy
            // groups.
            AssignLoad(enclosure);
            OnPropertyChanged("AutoAssociatedControllerDevice");
        }
        /// <summary>
        /// Hook for derived classes; the base assigns nothing.
        /// </summary>
        protected virtual void AssignLoad(Enclosure controller)
        {
        }
    }
}
