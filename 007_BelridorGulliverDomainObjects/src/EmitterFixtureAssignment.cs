/*
 * Binds an emitter's fixture assignment to its parent Emitter, and registers fixture, quantity and
 * zone-type validation rules once per type. Most properties and connection queries are read
 * through ParentEmitter. The exception is when a fixture with an integrated controller has an
 * auto-added Enclosure; then connections come from that controller. Changing the fixture can
 * create that Enclosure, swap its model or refresh natural show programming. Deleting the
 * assignment also deletes the auto-associated controller. Paste goes through CloneAssociations
 * instead of the auto-add path.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents FixtureAssignment used by an Emitter.
    /// </summary>
    public class EmitterFixtureAssignment : FixtureAssignment
    {
        /// <summary>
        /// Registers the rules against the type, not against an instance, so they are set up once
        /// before any instance is used. Rules keyed on "AssignedFixture" check a fixture change and
        /// rules keyed on "NumberOfFixtures" check quantity edits. Rules keyed on
        /// ChangeZoneTypeCommand check a zone type change against existing assignments.
        /// </summary>
        static EmitterFixtureAssignment()
        {
            LoadTypeCompatibleWithLoad.Create(typeof(EmitterFixtureAssignment), "AssignedFixture",
                I18NStringKey.FixturesOfOtherLoadTypes_ValidationFailure);
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(EmitterFixtureAssignment), "AssignedFixture",
                                                               I18NStringKey.FixturesWithDifferentWiring_ValidationFailure);
            FixtureVoltageShouldBeSameWithinLoad.Create(typeof(EmitterFixtureAssignment), "AssignedFixture",
                                                        I18NStringKey.FixturesWithDifferentVoltage_ValidationFailure);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(EmitterFixtureAssignment), "AssignedFixture",
                                                               (I18NStringKey)"validation.mergeLoads.failureMessage");
            LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture.Create(typeof(EmitterFixtureAssignment), "AssignedFixture",
                                                                           I18NStringKey.FixtureLoadWithUsedFixture_ValidationFailure);
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof (EmitterFixtureAssignment), "AssignedFixture",
                                                                        I18NStringKey.ValidationFailure_CannotUpdateFixtureControllerForLoadAlreadyConnected);

            //The assigned fixture should be compatible with the one of the other fixtures of the load
            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof (EmitterFixtureAssignment), "AssignedFixture",
                                                                  I18NStringKey.Error);
            FixtureQuantityEditable.Create(typeof(EmitterFixtureAssignment), "NumberOfFixtures",
                                           I18NStringKey.LoadHavingMultipleFixtures_ValidationFailure);
            MaxNumFixturesPerLoad.Create(typeof(EmitterFixtureAssignment), "NumberOfFixtures",
                                         I18NStringKey.MaxFixsturesPerLoadExceeds_ValidationFailure);

            // Checks this assignment's load against its link when a ChangeZoneTypeCommand runs, in
            // addition to the property-change checks above.
            LoadAssignedToCompatibleLinkRule.Create(typeof(ChangeZoneTypeCommand), typeof(EmitterFixtureAssignment),
                                                    I18NStringKey.ValidationFailure_PrioritiesAreOnlyAvailableForDimmableLoadsInTimeSwitchZones);

            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(EmitterFixtureAssignment), typeof (ChangeZoneTypeCommand),
                                                                  I18NStringKey.Error);

            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(EmitterFixtureAssignment), typeof(ChangeZoneTypeCommand),
                                                                        I18NStringKey.ValidationFailure_CannotUpdateFixtureControllerForLoadAlreadyConnected);
        }

        /// <summary>
        /// Gets the <see cref="Emitter">emitter</see> associated with this fixture assignment.
        /// </summary>
        public Emitter ParentEmitter
        {
            get
            {
                // Returns null when the parent is not an Emitter, and the members below that
                // dereference it would then throw.
                return BelridorParent as Emitter;
            }
        }

        /// <summary>
        /// Gets the emergency mode type of the emitter.
        /// </summary>
        internal override EmergencyModeType EmergencyModeType
        {
            get
            {
                return ParentEmitter.EmergencyModeType;
            }
        }

        /// <summary>
        /// Implements the ControllerDevice property overriden
        /// from the base class.
        /// </summary>
        public override DomainDeviceBase ControllerDevice
        {
            get
            {
                // Follows the emitter's zonable controller up to that controller's parent device;
                // the result is null when the emitter is not assigned to a controller.
                return (ParentEmitter.ZonableControllerAssignedTo)?.BelridorParent as DomainDeviceBase;
            }
        }

        /// <summary>
        /// Gets the connection types using the parent emitters connection types
        /// </summary>
        public override IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                return ParentEmitter.ConnectionTypes;
            }
        }

        /// <summary>
        /// Implements the AssociatedBallastLink property overriden
        /// from the base class.
        /// </summary>
        public override Link AssociatedBallastLink
        {
            get
            {
                return ParentEmitter.AssociatedBallastLink;
            }
        }

        /// <summary>
        /// Returns the GraphicalLinkColorAssociation of the Emitter.
        /// <seealso cref="Emitter.AssociatedGraphicalLinkColorAssociation"/>
        /// </summary>
        public override GraphicalLinkColorAssociation AssociatedGraphicalLinkColorAssociation
        {
            get
            {
                return ParentEmitter.AssociatedGraphicalLinkColorAssociation;
            }
        }

        /// <summary>
        /// Gets the auto associated controller device, if it was auto added with the load.
        /// </summary>
        public override DomainDeviceBase AutoAssociatedControllerDevice
        {
            get
            {
                // Returns a device only when a fixture is assigned, the emitter has a zonable
                // controller, and that controller's communications master was auto-added with the
                // load. Otherwise the result is null, including a master added by hand.
                if (AssignedFixture != null &&
                        ParentEmitter.ZonableControllerAssignedTo is not null)
                {
                    var masterDevice = ParentEmitter.ZonableControllerAssignedTo.CommunicationsMasterDevice;
                    if (masterDevice?.IsAutoAddedWithLoad == true)
                    {
                        return masterDevice;
                    }
                }
                return null;
            }
        }

        #region Constructor

        /// <summary>
        /// Parameterless form is used through Create() when the database framework builds an
        /// instance to populate.
        /// </summary>
        private EmitterFixtureAssignment()
            : base()
        {
        }

        private EmitterFixtureAssignment(string name, Emitter parentEmitter)
            : base(name, parentEmitter)
        {
            // A new assignment always starts with its own "Override Fixture" and a quantity of 1.
            // The fixture's assignment count is recalculated at once so that it includes this
            // assignment.
            SetAssignedFixture(Fixture.Create("Override Fixture", this));
            numberOfFixtures = 1;
            AssignedFixture.RecalculateFixtureAssignmentCount(this, null);
        }

        /// <summary>
        /// Factory method used only for supporting Belridor database framework's CreateAndAdd method.
        /// </summary>
        internal static EmitterFixtureAssignment Create(string name, Emitter parentEmitter)
        {
            return new EmitterFixtureAssignment(name, parentEmitter);
        }

        /// <summary>
        /// Factory method used only for supporting Belridor database framework's CreateAndAdd method.
        /// </summary>
        internal static EmitterFixtureAssignment Create()
        {
            return new EmitterFixtureAssignment();
        }

        #endregion

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Ignores parentObjectType and always resolves the parent lazily as an Emitter, by id,
            // through Emitter.Fetch.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Emitter.Fetch));
        }

        /// <seealso cref="FixtureAssignment.SupportGraphicalObject()"/>
        internal override bool SupportGraphicalObject()
        {
            return true;
        }

        /// <summary>
        /// Returns the <see cref="ConnectionResult"/>
        /// for the requested <see cref="ConnectionType"/> type.
        /// This method overrides the method given in the base.
        /// </summary>
        /// <param name="connectionType">The connection type for
        ///     which the connection is to be retrieved.</param>
        /// <returns><see cref="ConnectionResult"/>.</returns>
        /// <seealso cref="IConnection.GetConnections(ConnectionType)"/>
        public override ConnectionResult GetConnections(ConnectionType connectionType)
        {
            // Connections of a fixture with an auto-added controller that owns connections are
            // answered by that controller. Otherwise they are answered by the parent emitter.
            if (AutoAssociatedController is IConnectionOwner connectionOwner)
            {
                return connectionOwner.GetConnections(connectionType);
            }
            return ParentEmitter.GetConnections(connectionType);
        }

        /// <summary>
        /// Returns the <see cref="ConnectionResult"/>
        /// for the requested <see cref="ConnectionType"/> type. Source
        /// to device connections which are not limited with upper limit are
        /// also returned.        
        /// </summary>
        /// <param name="connectionType">The connection type for
        ///     which the connection is to be retrieved.</param>
        /// <returns><see cref="ConnectionResult"/>.</returns>
        /// <seealso cref="IConnection.GetAllConnections(ConnectionType)"/>
        public override ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            if (AutoAssociatedController is IConnectionOwner connectionOwner)
            {
                return connectionOwner.GetAllConnections(connectionType);
            }
            return ParentEmitter.GetAllConnections(connectionType);
        }

        /// <summary>
        /// Return the list of connections for this fixture assignment
        /// </summary>
        public override IEnumerable<IConnection> ConnectedTo()
        {
            // Collects the daylight connection (gain group) first, then the wiring connection
            // (ballast link); each is added only when present, so the list holds zero, one or two
            // entries.
            List<IConnection> connections = new List<IConnection>();

            GetDaylightConnection(connections);
            GetNonDaylightConnection(connections);

            return connections;
        }

        /// <summary>
        /// Return the connections for a specified connection type
        /// </summary>
        /// <param name="connectionType"> Connection type of link
        ///  which is one of the constants defined in <see cref="ConnectionType"/>
        ///  class.
        /// </param>
        public override IEnumerable<IConnection> ConnectedTo(ConnectionType connectionType)
        {
            List<IConnection> connections = new List<IConnection>();

            // Every type other than Daylight is treated as a wiring request and answered with the
            // ballast link.
            if (connectionType == ConnectionType.Daylight)
            {
                GetDaylightConnection(connections);
            }
            else
            {
                GetNonDaylightConnection(connections);
            }

            return connections;
        }

        private void GetDaylightConnection(List<IConnection> connections)
        {
            GainGroup assignedGainGroup = ParentEmitter.GainGroupAssignedTo;

            if (assignedGainGroup != null)
            {
                connections.Add(assignedGainGroup);
            }
        }

        private void GetNonDaylightConnection(List<IConnection> connections)
        {
            Link link = ParentEmitter.AssociatedBallastLink;

            if (link != null)
            {
                connections.Add(link);
            }
        }

        /// <summary>
        /// Adjust the high and low end of the emitter load
        /// whenever the fixture changes.
        /// </summary>
        /// <param name="newFixture">New fixture.</param>
        protected override void SetHighAndLowEnd(Fixture newFixture)
        {
            Emitter emitter = BelridorParent as Emitter;

            // Only DALC emitters copy the new fixture's physical and logical high/low end; other
            // load types keep their current values.
            if (emitter.LoadType == LoadType.DALC)
            {
                emitter.SetPhysicalHighEndAndPhysicalLowEndValues(newFixture.PhysicalHighEnd, newFixture.PhysicalLowEnd);
                emitter.SetHighEndAndLowEndValues(newFixture.HighEnd, newFixture.LowEnd);
            }
        }

        /// <summary>
        /// Implements the Delete method and removes the associated fixture and the auto associated controller (if any) as well
        /// </summary>
        protected override void DeleteInternal()
        {
            // Makes a repeated delete a no-op.
            if (!IsDeleted)
            {
                // Read before the base delete and before the fixture is cleared, so the controller
                // removed last is the one associated with the fixture being deleted.
                DomainObjectBase autoAssociatedController = AutoAssociatedController;
                ParentEmitter.OnLastFixtureAssignmentDeleted();
                base.DeleteInternal();

                if (AssignedFixture != null)
                {
                    SetAssociatedFixture(null);
                }
                // Delete(false) is called only when a controller was found; an assignment without
                // an integrated-controller fixture deletes nothing further.
                autoAssociatedController?.Delete(false);
            }
        }

        internal override void CloneAssociations()
        {
            // Only assignments registered in the clipboard cache are processed; the cache entry
            // for this object is treated as the assignment whose emitter gets wired.
            if (ClipboardContext.Instance.Cache.ContainsKey((this)))
            {
                base.CloneAssociations();
                EmitterFixtureAssignment originalFixtureAssignment = (EmitterFixtureAssignment)ClipboardContext.Instance.Cache[this];

                //if the fixture assignment have fixtures with integrated constroller
                if (AssignedFixture.HasIntegratedController)
                {
                    // Looks up the enclosure cached for the auto-associated controller. The load
                    // is assigned only if the enclosure's first device does not already list the
                    // emitter, so the same emitter is not assigned twice.
                    Enclosure enclosure = (Enclosure)ClipboardContext.Instance.Cache[AutoAssociatedController];
                    Emitter emitter = originalFixtureAssignment.ParentEmitter;
                    if (!enclosure.ObservableEnclosureDevices[0].GetAssignedEmitters().Contains(emitter))
                    {
                        originalFixtureAssignment.AssignLoadOnAutoAssociatedController(enclosure);
                    }
                }
            }
        }

        /// <summary>
        /// Used to handle the changing of fixture
        /// </summary>
        /// <param name="oldFixture">Old associated fixture.</param>
        /// <param name="oldController">Old associated controller.</param>
        protected override void OnAssignedFixtureChanged(Fixture oldFixture, DomainObjectBase oldController)
        {
            // Cases: with no old fixture, or an old one without an integrated controller, a new
            // one with an integrated controller auto-adds an enclosure. If both have integrated
            // controllers but different controller models, the existing enclosure's model is
            // changed. A switch from integrated to non-integrated triggers neither step here.
            if (oldFixture != AssignedFixture)
            {
                if (oldFixture == null || !oldFixture.HasIntegratedController)
                {
                    if (AssignedFixture != null && AssignedFixture.HasIntegratedController)
                    {
                        AutoAddDeviceAndAssignLoad();
                    }
                }
                else if (oldFixture != null && oldFixture.HasIntegratedController &&
                         AssignedFixture != null && AssignedFixture.HasIntegratedController &&
                         oldFixture.FixtureControllerModelInfo != AssignedFixture.FixtureControllerModelInfo)
                {
                    ChangeAssociatedControllerModelInfo(oldController as Enclosure);
                }

                // Null-safe comparison, so moving between no fixture and a fixture also refreshes
                // programming when that fixture's HasHerculesController is true.
                if (oldFixture?.HasHerculesController != AssignedFixture?.HasHerculesController)
                {
                    RefreshNaturalShowProgramming();
                }

                // Runs on every actual fixture change so that a daylight link no longer suited to
                // the new fixture can be dropped.
                RemoveDaylightingIfNotCompatible();
            }
        }

        /// <summary>
        /// Refreshes Natural Show Programming
        /// </summary>
        internal override void RefreshNaturalShowProgramming()
        {
            ParentEmitter.AssociatedZone.RefreshNaturalShowProgramming();
        }

        /// <summary>
        /// Creates an enclosure and assigns the emitter to an auto associated controller
        /// </summary>
        internal override void AutoAddDeviceAndAssignLoad()
        {
            // Skipped while a paste is in progress, because pasted assignments are wired to their
            // cached enclosure in CloneAssociations instead.
            if (!ClipboardContext.Instance.IsPasteInProgress)
            {
                // Assumes the emitter's parent is an Area; the cast throws for any other parent.
                Area containerArea = (Area)ParentEmitter.BelridorParent;
                ModelInfo autoAssigningEnclosureModelInfo = AssignedFixture.FixtureControllerModelInfo;

                // Nothing is added when the fixture's controller model has no enclosure info, so
                // the load stays unassigned.
                if (autoAssigningEnclosureModelInfo is not null && autoAssigningEnclosureModelInfo.EnclosureInfo is not null)
                {
                    string name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.FixtureEnclosureString, null);
                    Enclosure newEnclosure = containerArea.AddNewEnclosure(containerArea.GetNextDomainObjectListName(ObjectType.Enclosure, name, 3), autoAssigningEnclosureModelInfo, true);

                    // The enclosure is created in the emitter's area; its graphic is moved to this
                    // assignment's floor only when it has one and ended up on a different floor.
                    if (newEnclosure.DefaultAssignedGraphicalObject != null && DefaultParentFloor != null && newEnclosure.DefaultParentFloor != DefaultParentFloor)
                    {
                        DefaultParentFloor.MoveChildInternal(newEnclosure.DefaultAssignedGraphicalObject);
                    }

                    AssignLoadOnAutoAssociatedController(newEnclosure);
                }
            }
        }

        internal void RegisterDeleteDelegateForAutoAssociatedDevice()
        {
            // Passes this assignment's Delete to the auto-associated controller as a delete
            // delegate; the null-conditional call does nothing when there is no controller.
            var deleteDelegate = new DeleteDelegate(Delete);

            ((IAutoAssociatedController)AutoAssociatedController)?.RegisterDeleteDelegate(deleteDelegate);
        }

        protected override void AssignLoad(Enclosure controller)
        {
            // Expects the enclosure to have at least one device with at least one emitter
            // controller, and assigns this emitter to the first of each.
            controller.ObservableEnclosureDevices[0].ObservableEmitterControllers[0].AssignZonable(BelridorParent as IZonable);
            RegisterDeleteDelegateForAutoAssociatedDevice();
        }
    }
}
