/*
 * Links a switch leg to its zone, its zonable controller and its fixture assignments, and keeps
 * dependent state consistent when those links change. SetAssociatedZone and
 * SetAssociatedSwitchLegController are the runtime paths: they change the reference, re-subscribe
 * to zone events, move the switch leg between communication links, and refresh HVAC area
 * associations, emergency mode, licensing, reference notes and channel sort order. The Load*
 * methods are the database-load counterparts: they only set references and wire events, without
 * marking the object dirty. The rest of the file builds power and dimming parameters from the
 * assigned fixtures and manages fixture groups through switch leg group associations, which are
 * fetched lazily from the project database.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class SwitchLeg : AssignableObjectBase, ILampSettingsContainerOwner, IObjectActivationState, IZonable, IBelridorCloudSyncable, IMyProjectSyncable, IEmergencyLoad
    {
        /// <summary>
        /// Gets or sets DaylightingDesignType of switchleg.
        /// on Setting,daylightinvalue object active property will be set based on new daylightingdesigntype property.
        /// </summary>
        public DaylightingDesignType DaylightingDesignType
        {
            // Reads the design type from DaylightValueObject instead of a field on the switch leg
            // itself.
            get { return DaylightValueObject.DaylightingDesignType; }
            // Writes go through SetProperty by name, not directly into DaylightValueObject.
            set { SetProperty("DaylightingDesignType", value); }
        }

        /// <summary>
        ///  returns the max among the least minimum dimming level.
        /// </summary>
        /// <returns>Max among the least minimum dimming level</returns>
        public ushort MinAllowableHighEnd()
        {
            // Takes the highest per-fixture minimum high end so the limit suits every fixture; for
            // load types giving 60 and 75 the result is 75. Enumerable.Max throws
            // InvalidOperationException if no fixture is assigned, so at least one fixture is
            // required.
            return AssignedFixture.Max(fixture => LoadTypeDefaultValues.GetMinAllowableHighEnd(fixture.LoadType));
        }

        /// <summary>
        ///  Returns the max allowable low end value among all the assigned fixtures. 
        /// </summary>
        /// <returns>Max allowable low end.</returns>
        public ushort MaxAllowableLowEnd()
        {
            // The mirror of MinAllowableHighEnd: it takes the lowest per-fixture maximum low end,
            // so load types giving 20 and 10 yield 10. Enumerable.Min also throws when no fixture
            // is assigned.
            return AssignedFixture.Min(fixture => LoadTypeDefaultValues.GetMaxAllowableLowEnd(fixture.LoadType));
        }

        /// <summary>
        /// Runs when a fixture assignment leaves the list. The switch leg deletes itself only when
        /// it may be deleted externally and the owning list is not running a delete-all, so a bulk
        /// clear does not trigger a separate self-delete.
        /// </summary>
        private void OnFixtureAssignmentListClear(FixtureAssignment objectAffected)
        {
            if (CanBeDeletedExternally() && !((FixtureAssignmentList)objectAffected.ParentList).IsDeletingAll)
            {
                Delete();
            }
        }
        /// <summary>
        /// Runs the feed change as a command object, so it goes through the command framework
        /// rather than setting the value in place.
        /// </summary>
        public void UpdateFeedValue(string feed)
        {
            UpdateFeedForDeviceCommand command = new UpdateFeedForDeviceCommand(this, feed);
            command.Execute();
        }

        /// <summary>
        /// The same command-based path as UpdateFeedValue, but it uses the command that targets
        /// this switch leg.
        /// </summary>
        public void UpdateFeedValueOnCurrentSwitchLeg(string feed)
        {
            UpdateFeedToSwitchLegCommand command = new UpdateFeedToSwitchLegCommand(this, feed);
            command.Execute();
        }

        private Zone GetAssociatedZone()
        {
            return AssociatedZone;
        }

        /// <summary>
        /// Moves the switch leg to another zone. The communication links are worked out before
        /// AssociatedZone changes, because each link is read from the first switch leg already
        /// assigned in that zone, through its controller's enclosure device.
        /// </summary>
        private void SetAssociatedZone(Zone newZone)
        {
            Zone oldZone = AssociatedZone;
            Link oldLink = null;
            Link newLink = null;

            if (oldZone != newZone)
            {
                // First() throws when the zone has no assigned switch legs. A null controller or a
                // parent that is not an EnclosureDevice leaves the link null.
                if (oldZone != null && oldZone.ShouldSwitchLegsBeAssignedOnLink())
                {
                    EnclosureDevice enclosureDevice = oldZone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo?.BelridorParent as EnclosureDevice;
                    if (enclosureDevice != null)
                    {
                        oldLink = enclosureDevice.LinkToCommunicationsMasterDevice;
                    }
                }
                if (newZone != null && newZone.ShouldSwitchLegsBeAssignedOnLink())
                {
                    EnclosureDevice enclosureDevice = newZone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo?.BelridorParent as EnclosureDevice;
                    if (enclosureDevice != null)
                    {
                        newLink = enclosureDevice.LinkToCommunicationsMasterDevice;
                    }
                }

                // The handlers are detached from the old zone while AssociatedZone still points to
                // it. Otherwise the old zone would keep raising DisplayName changes on this
                // object.
                if (AssociatedZone != null)
                {
                    AssociatedZone.BelridorListChanged -= newZone_BelridorListChanged;
                    AssociatedZone.PropertyChanged -= associatedZone_PropertyChanged;
                }
                AssociatedZone = newZone;
                RaisePropertyChangeAndMarkDirty("AssociatedZone");
                
                // Link membership changes only when the old and new links differ. Old link to null
                // only unassigns, and null to link only assigns.
                if (newLink != oldLink)
                {
                    UnassignFromLink();
                    if (newLink != null)
                    {
                        AssignToLink(newLink);
                    }
                }
                if (AssociatedZone != null)
                {
                    // The handlers are removed before being added, so they are never attached
                    // twice to the same zone.
                    AssociatedZone.BelridorListChanged -= newZone_BelridorListChanged;
                    AssociatedZone.PropertyChanged -= associatedZone_PropertyChanged;
                    AssociatedZone.BelridorListChanged += newZone_BelridorListChanged;
                    AssociatedZone.PropertyChanged += associatedZone_PropertyChanged;
                    GetAssignedGraphicalObjects().ForEach(gdo => gdo.UpdateGraphicalData(true));
                }
            }
        }

        internal void ResetBallastInterfaceOfAllAssignedSwitchLegsOfZone()
        {
            // Indexes the first child fixture assignment, so at least one assignment must exist.
            // Only that fixture's ballast interface is pushed to the zone, and only for a lighting
            // load that has one.
            Fixture assignedFixture = ChildFixtureAssignments[0].AssignedFixture;
            if (assignedFixture.CurrentLoadTypePropertiesType.IsLighting() && assignedFixture.BallastInterface != null)
            {
                AssociatedZone.SetBallastInterface(assignedFixture.BallastInterface);
            }
        }

        /// <summary>
        /// Load-time counterpart of SetAssociatedZone: it sets the zone and wires events, but
        /// raises no property change, marks nothing dirty and changes no links.
        /// </summary>
        private void LoadAssociatedZone(Zone newZone)
        {
            AssociatedZone = newZone;
            if(AssociatedZone != null)
            {
                AssociatedZone.BelridorListChanged -= newZone_BelridorListChanged;
                AssociatedZone.PropertyChanged -= associatedZone_PropertyChanged;
                AssociatedZone.BelridorListChanged += newZone_BelridorListChanged;
                AssociatedZone.PropertyChanged += associatedZone_PropertyChanged;
            }
        }

        void associatedZone_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // DisplayName depends on the zone, as GetDisplayPath shows, so a zone rename must
            // refresh it.
            if (e.PropertyName == "Name")
            {
                OnPropertyChanged("DisplayName");
            }
        }

        void newZone_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            // The OwnerOfTheList check ignores Zonables changes reported from lists owned by other
            // objects.
            if (e.ListName == "Zonables" && e.OwnerOfTheList == AssociatedZone)
            {
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Updates the custom sort order on the controller when switchleg gets assigned or unassigned
        /// If the previously assigned controller is not null, updates the custom sort order count of
        /// the switchleg from the old controller.
        /// If the newly assigned controller is not null, updates the custom sort order count of
        /// the switchleg from the new controller.
        /// </summary>
        /// <param name="oldSwitchLegController">Old Switchleg Controller</param>
        /// <param name="newSwitchLegController">New Switchleg controller</param>
        private void UpdateCustomSortOrder(SwitchLegController oldSwitchLegController, SwitchLegController newSwitchLegController)
        {
            // Only channel controllers keep a custom sort order. The new controller is updated
            // first, then the old one.
            if (newSwitchLegController is ChannelSwitchLegController newChannelSwitchLegController)
            {
                newChannelSwitchLegController.UpdateCustomSortOrderOnAssign();
            }
            if (oldSwitchLegController is ChannelSwitchLegController oldChannelSwitchLegController)
            {
                oldChannelSwitchLegController.UpdateCustomSortOrderOnUnassign();
            }
        }
        private ZonableControllerBase GetAssociatedZonableController()
        {
            return ZonableControllerAssignedTo;
        }

        /// <summary>
        /// Returns the controller that the processor should see. For a smart-load zone controlled
        /// locally through IsZoneControlledLocallyByGrafikEye, this is the switch leg controller of
        /// the zone's local control UI. When the enclosure's model reports
        /// IsFakeBacNetHvacController, the result is null. Otherwise it is the assigned controller.
        /// </summary>
        public ZonableControllerBase GetAssociatedZonableControllerForProcessor()
        {
            var ret = ZonableControllerAssignedTo;
            if (ret != null && AssociatedZone != null && AssociatedZone.IsZoneControlledLocallyByGrafikEye && AssociatedZone.IsSmartLoadZone())
            {
                ret = (AssociatedZone.LocallyAssignedZoneControlUI).AssociatedSwitchLegController;
            }
            else if ((ret?.BelridorParent as EnclosureDevice)?.ModelInfo.IsFakeBacNetHvacController() == true)
            {
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// Full runtime path for assigning or unassigning a SwitchLegController. Nothing runs when
        /// the controller is unchanged. The old controller is captured first so it can refresh its
        /// connectables, reference note and sort order after the switch.
        /// </summary>
        private void SetAssociatedSwitchLegController(SwitchLegController newSWLC)
        {
            if (ZonableControllerAssignedTo != newSWLC)
            {
                SwitchLegController oldSwitchLegController = SwitchLegControllerAssignedTo;

                // On unassign, the A, B and C channels of a previous channel controller are
                // cleared, along with the output number on the link.
                if (newSWLC == null)
                {
                    if (ZonableControllerAssignedTo is ChannelSwitchLegController oldZonableController)
                    {
                        oldZonableController.AChannel = null;
                        oldZonableController.BChannel = null;
                        oldZonableController.CChannel = null;
                    }
                    OuputNumberOnLink = null;
                }

                // Stays true only when a controller is being assigned; ValidateAreaItemType
                // receives it at the end of the method.
                bool assigningZoneType = false;
                if (newSWLC == null)
                {
                    // Removing the controller drops every HVAC area association of the zone.
                    if (AssociatedZone != null)
                    {
                        AssociatedZone.DeleteAllHvacZoneAreaAssociation();
                    }
                }
                else
                {
                    //this check is implemented to handle move command. areaassociation creation must happen only on move of a switchleg with fixture into controller. 
                    //Need not happen on independent move of the zone.
                    if (LoadType.IsHvac() && AssociatedZone != null
                        && !ClipboardContext.Instance.Cache.Any(item => item.Value == this))
                    {
                        // The product type decides whether the association goes to the root area
                        // or to the zone's parent area. The "as Area" cast gives null if that
                        // parent is not an Area.
                        if (GulliverConfiguration.Instance.ProductType.IsHVACZoneAreaAssociationSupportedWithRootArea())
                        {
                            AssociatedZone.CreateAssociationWithRootArea();
                        }
                        else
                        {
                            AssociatedZone.CreateAreaAssociation(AssociatedZone.BelridorParent as Area);
                        }
                    }
                    assigningZoneType = true;
                }

                // Single-setpoint support is sampled before and after the controller changes. Only
                // a flip triggers AdjustPropertiesOnChangeOfSetPointType. When the zone is not an
                // HVACZone both values are false, so the cast below runs only for HVAC zones.
                bool oldIsSinglePLS = AssociatedZone is HVACZone hvacZone && hvacZone.DoesSupportSingleSetPoint;
                ZonableControllerAssignedTo = newSWLC;
                bool newIsSinglePLS = AssociatedZone is HVACZone hvacZoneNew && hvacZoneNew.DoesSupportSingleSetPoint;
                if (oldIsSinglePLS != newIsSinglePLS)
                {
                    ((HVACZone)AssociatedZone).AdjustPropertiesOnChangeOfSetPointType();
                }
                // Under a ThirdPartyDevice, a PhantomHVACZone loses drift programming the device
                // does not support and any operating mode or fan speed that is no longer valid.
                if (ZonableControllerAssignedTo?.BelridorParent is ThirdPartyDevice device)
                {
                    if (AssociatedZone is PhantomHVACZone atlasZone)
                    {
                        if (!device.DoesSupportDrift) atlasZone.RemoveDriftProgramming();
                        atlasZone.RemoveInvalidOperatingModeAndFanSpeed();
                    }
                }

                // Virtual hook, raised after the new controller is stored, so overrides see the
                // updated assignment.
                RaiseAssignedToPropertyChanges();

                // For a new controller, this refreshes the device's property addresses on its
                // link. OCL channel controllers recompute their free channel numbers, the
                // connection owner's graphic updates its reference note, and triac controllers set
                // the emergency status.
                if (newSWLC != null)
                {
                    ((DomainDeviceBase)newSWLC.BelridorParent).RefreshDevicePropertyAddressesOnAssignedLink();
                    if (newSWLC.ObjectType.Equals(ObjectType.OCL_CHANNEL))
                    {
                        ((ChannelSwitchLegController)newSWLC).SetAvailableChannelNumbers();
                    }
                    if (newSWLC.ConnectionOwner != null)
                    {
                        GraphicalDomainObjectBase graphicalObject = newSWLC.ConnectionOwner.GetAssignedGraphicalObject();
                        if (graphicalObject != null)
                        {
                            graphicalObject.AddOrRemoveReferenceNote();
                        }
                    }

                    if (newSWLC.SwitchLegControllerInfo.IsTriacSwitchLegController)
                    {
                        SetControllerEmergencyStatus();
                    }
                }

                RaisePropertyChangeAndMarkDirty("SwitchLegControllerAssignedTo");
                RaisePropertyChangeAndMarkDirty("ZonableControllerAssignedTo");

                // AreAllSwitchLegsAssignedToSwitchLegController is set whenever a zone exists.
                if (GetAssociatedZone() != null)
                {
                    GetAssociatedZone().AreAllSwitchLegsAssignedToSwitchLegController = true;
                }
                // The load interface, feed, emergency lighting data and graphics are refreshed
                // after the controller fields and notifications have been updated.
                UpdateLoadInterface();
                UpdateSelectedFeed();
                UpdateELCDInfo(false);
                UpdateAssociatedGraphicalObject();
                // The previous controller recomputes its connected connectables and refreshes the
                // reference note on its connection owner's graphic.
                if (oldSwitchLegController != null)
                {
                    oldSwitchLegController.UpdateConnectedConnectables();
                    if (oldSwitchLegController.ConnectionOwner != null)
                    {
                        GraphicalDomainObjectBase graphicalObject = oldSwitchLegController.ConnectionOwner.GetAssignedGraphicalObject();
                        if (graphicalObject != null)
                        {
                            graphicalObject.AddOrRemoveReferenceNote();
                        }
                    }
                }

                // Emergency mode and the license for this load type are re-evaluated for the new
                // controller state.
                UpdateEmergencyStatusBasedOnController();
                QuantumLicenseManager.Instance.ReEvaluateLicenseForLoadType(LoadType);

                //when we remove SW Controller , we have to make sure we don't loose the input/output connectable
                if (!IsDeleted)
                {
                    // Picks the graphic that carries the reference note. If there is no default
                    // graphic and receptacle devices are associated, it uses the graphic marked as
                    // connection representative. Failing that, it uses the first graphic and makes
                    // the first fixture assignment the representative. Without receptacles it uses
                    // the first fixture assignment's graphic, which needs at least one assignment.
                    GraphicalDomainObjectBase gdo = GetDefaultGraphicalObject();
                    if (gdo == null)
                    {
                        //Assign Representative of first ControlStation Assignment
                        if (GetAllAssociatedReceptacleDevices().Any())
                        {
                            gdo = GetAssignedGraphicalObjects().FirstOrDefault(gdo => ((SinglePointData)gdo.GetDrawingData()).IsConnectionRepresentative);
                            if (gdo == null)
                            {
                                gdo = GetAssignedGraphicalObjects().FirstOrDefault(); ;
                                Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetConnectionRepresentative(ObservableFixtureAssignments.First());
                            }
                        }
                        else
                        {
                            gdo = GetFixtureAssignments()[0].GetAssignedGraphicalObject();
                        }
                    }

                    if (gdo != null)
                    {
                        gdo.AddOrRemoveReferenceNote();
                    }
                }
                // Runs after all other refreshes, using the old controller captured at the start.
                UpdateCustomSortOrder(oldSwitchLegController, newSWLC);

                // Only these product types are notified that the eco-system/DALI load flag may
                // have changed. The root area then revalidates its occupancy, guest presence and
                // time clock items.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    QuantumLicenseManager.Instance.OnPropertyChanged(nameof(Project.IsEcoSystemOrDaliLoadAddedOnDevice));
                }
                ((Area)GetAncestorObject(ObjectType.RootArea)).ValidateAreaItemType(assigningZoneType, AreaItemType.OccVacAdvancedSettings, AreaItemType.GuestPresenceDetection, AreaItemType.TimeClock);
                // Third-level programming is reset only once the switch leg has no controller at
                // all.
                if (ZonableControllerAssignedTo == null)
                {
                    ResetThirdLevelProgramming();
                }
            }
        }

        private void ResetThirdLevelProgramming()
        {
            // A fixture keeps its programming while another switch leg on it (not this one) is
            // assigned to a legacy panel interface controller. Otherwise it is reset with
            // validations suspended, so business rules do not run on partly reset data.
            foreach (var fixture in AssignedFixture)
            {
                bool hasOtherAssociatedSwitchLegsFromALegacyController = fixture.ObservableAssociatedFixtureAssignments.OfType<SwitchLegFixtureAssignment>()
                    .Any(fa => !Equals(fa.BelridorParent) && ((SwitchLeg)fa.BelridorParent).SwitchLegControllerAssignedTo?.IsInterfaceForLegacyPanelController == true);
                if (!hasOtherAssociatedSwitchLegsFromALegacyController)
                {
                    using (Singleton<BusinessRuleManager>.Instance.SuspendValidationsBlock())
                    {
                        fixture.ResetThirdLevelProgramming();
                    }
                }
            }
        }

        /// <summary>
        /// Assigns Switchleg to Controller
        /// </summary>
        /// <param name="newZonableController"></param>
        public void SetAssociatedZonableController(ZonableControllerBase newZonableController)
        {
            if (ZonableControllerAssignedTo != newZonableController)
            {
                // SWC is a special device, It assigns itself to switchleg.
                // But switchleg doesnt assign itself to SWC.
                if (ZonableControllerAssignedTo is SwitchLegController || newZonableController is SwitchLegController)
                {
                    // Any change involving a SwitchLegController, on either side, takes the full
                    // path with its link, emergency, license and note refreshes.
                    SetAssociatedSwitchLegController(newZonableController as SwitchLegController);
                }
                else
                {
                    // Other zonable controllers are only stored and marked dirty; none of the
                    // SwitchLegController refreshes run.
                    ZonableControllerAssignedTo = newZonableController;
                    RaisePropertyChangeAndMarkDirty("ZonableControllerAssignedTo");
                }
            }
        }

        internal void UpdateEmergencyStatusBasedOnController()
        {
            // Applies only to load types that support emergency only with an emergency controller.
            // The mode is Emergency when the controller's parent device is an emergency
            // controller, and Normal otherwise, including when there is no controller. The
            // graphics are copied into a new list before they are passed on.
            if (LoadType.SupportsEmergencyOnlyWithEmergencyController())
            {
                var emergencyModeType = (ZonableControllerAssignedTo?.BelridorParent as DomainDeviceBase)?.IsEmergencyController == true
                    ? EmergencyModeType.Emergency
                    : EmergencyModeType.Normal;
                SetEmergencyForSWLAndGraphicalItem(emergencyModeType, new List<GraphicalObjectBase>(GetAssignedGraphicalObjects()));
            }
        }

        /// <summary>
        /// Registers delete delegate against switchleg or switchleg group
        /// for deleting this switchleg if auto associated device is also deleted.
        /// </summary>
        internal void RegisterDeleteDelegateForAutoAssociatedDevice()
        {
            // Works only with the first fixture assignment and only when the switch leg has an
            // integrated controller. By default, deleting the auto-associated controller deletes
            // that assignment. If the switch leg is in a switch leg group, the first group is
            // deleted together with its switch legs instead.
            FixtureAssignment fa = GetFixtureAssignments().FirstOrDefault();
            if (HasIntegratedController && fa != null)
            {
                DeleteDelegate deleteDelegate = fa.Delete;

                if (GetAssociatedSwitchLegGroups().Any())
                {
                    deleteDelegate = GetAssociatedSwitchLegGroups().First().DeleteSwitchLegGroupAndAssociatedSwitchLegs;
                }

                // register deletedelegate against autoAssociatedController of FA.

                if (fa.AutoAssociatedController != null)
                {
                    // The same delegate is registered with both the assignment's auto-associated
                    // controller and its auto-associated controller device, when either exists.
                    ((IAutoAssociatedController)fa.AutoAssociatedController).RegisterDeleteDelegate(deleteDelegate);
                }

                if (fa.AutoAssociatedControllerDevice is IAutoAssociatedController autoAssociatedController)
                {
                    autoAssociatedController.RegisterDeleteDelegate(deleteDelegate);
                }
            }
        }

        /// <summary>
        /// Overridden in SwitchLegController to raise ControllerAssignedTo property change.
        /// </summary>
        protected virtual void RaiseAssignedToPropertyChanges()
        {

        }

        /// <summary>
        /// Load-time counterpart of SetAssociatedZonableController. It sets the reference, sets the
        /// zone flag for SwitchLegControllers and re-registers the auto-associated delete delegate,
        /// but marks nothing dirty.
        /// </summary>
        private void LoadAssociatedZonableController(ZonableControllerBase newZonableController)
        {
            ZonableControllerAssignedTo = newZonableController;
            if (ZonableControllerAssignedTo != null)
            {
                if (GetAssociatedZone() != null && ZonableControllerAssignedTo is SwitchLegController)
                {
                    GetAssociatedZone().AreAllSwitchLegsAssignedToSwitchLegController = true;
                }

                RegisterDeleteDelegateForAutoAssociatedDevice();
            }
        }

        /// <summary>
        /// Gives other classes in the assembly access to the protected OnPropertyChanged.
        /// </summary>
        internal void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public string GetDisplayPath()
        {
            // Without a zone the raw Name is used; with a zone, DisplayName is used. For example,
            // parent path "Building\Floor 1" and name "SL 3" give "Building\Floor 1\SL 3".
            if (AssociatedZone == null)
                return ((ProjectDomainObjectBase)BelridorParent).Path.FullPath + "\\" + Name;
            return ((ProjectDomainObjectBase)BelridorParent).Path.FullPath + "\\" + DisplayName;
        }

        public string GetDisplayPathWithoutRootArea()
        {
            // Same as GetDisplayPath, but starts from the path that excludes the root area.
            if (AssociatedZone == null)
                return ((ProjectDomainObjectBase)BelridorParent).Path.FullPathWithoutRootArea + "\\" + Name;
            return ((ProjectDomainObjectBase)BelridorParent).Path.FullPathWithoutRootArea + "\\" + DisplayName;
        }

        /// <summary>
        /// Move FixtureAssignment to another switchleg.
        /// </summary>
        /// <param name="fixtureAssignment">fa to be moved</param>
        public void MoveFixtureAssignment(FixtureAssignment fixtureAssignment)
        {
            // Runs the move as a MoveChildCommand, which ends in MoveChildInternal on this switch
            // leg.
            ICommand moveFixtureAssignmentCommand = new MoveChildCommand(this, fixtureAssignment);
            moveFixtureAssignmentCommand.Execute();
        }

        /// <summary>
        /// Moves child from source switchleg to this switchleg
        /// </summary>
        /// <param name="child">Child to be moved</param>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            // Only fixture assignments are handled; other child types are ignored.
            if (child.ObjectType == ObjectType.FixtureAssignment)
            {
                FixtureAssignment fa = (FixtureAssignment)child;

                // The assignment's current parent must be a SwitchLeg; otherwise the cast gives
                // null and the next line throws.
                SwitchLeg oldSwitchLeg = fa.BelridorParent as SwitchLeg;

                // The check runs before the move, so a count of 1 means the old switch leg is
                // about to lose its last assignment.
                if (oldSwitchLeg.GetFixtureAssignments().Count == 1)
                {
                    oldSwitchLeg.OnLastFixtureAssignmentDeleted();
                }

                ChildFixtureAssignments.Add(fa);
                if (fa.DefaultAssignedGraphicalObject != null)
                {
                    fa.DefaultAssignedGraphicalObject.AddOrRemoveReferenceNote();
                }

                // Both switch legs refresh their graphics and interface, since each has a
                // different fixture set after the move.
                UpdateGraphicalData();
                UpdateInterface();

                // The old switch leg is refreshed only if it has not been deleted.
                if (!oldSwitchLeg.IsDeleted)
                {
                    oldSwitchLeg.UpdateGraphicalData();
                    oldSwitchLeg.UpdateInterface();
                }
            }
        }

        private void UpdateInterface()
        {
            // Uses the ballast interface on a link and the load interface otherwise.
            if (IsAssignedToLink)
            {
                UpdateBallastInterface();
            }
            else
            {
                UpdateLoadInterface();
            }
        }
        /// <summary>
        /// Get the Zone Parameters i.e. Zone voltage, load type and fixture parameters along with assigned switchleg controller properties.
        /// </summary>
        /// <returns></returns>
        public ZoneParameters GetZoneParameters()
        {
            // Uses the switch leg's current Voltage and LoadType. The overload lets callers
            // evaluate other values without changing them.
            return GetZoneParameters(Voltage, LoadType);
        }

        /// <summary>
        /// Gets the zone parameters for the passed input parameters
        /// </summary>
        /// <param name="voltageTypesToSet">Voltage value</param>
        /// <param name="loadTypeToSet">Loadtype </param>
        /// <returns>Zone parameters</returns>
        public ZoneParameters GetZoneParameters(VoltageTypes voltageTypesToSet, LoadType loadTypeToSet)
        {
            // One FixtureParameters entry is added per child fixture assignment, and only the
            // first BallastInfo entry is used. Power is always in watts.
            ZoneParameters zoneParameters = new ZoneParameters();
            zoneParameters.LoadType = loadTypeToSet;
            zoneParameters.FixtureParameters = new List<FixtureParameters>();
            foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
            {
                zoneParameters.FixtureParameters.Add(fixtureAssignment.GetFixtureParameters());
            }
            if (BallastInfo.Count > 0)
            {
                zoneParameters.BallastInfo = BallastInfo[0];
            }
            zoneParameters.Voltage = voltageTypesToSet;
            zoneParameters.PowerUnitType = PowerUnitType.Watts;

            zoneParameters.LoadCircuitRating = LoadCircuitBreakerRating;
            SwitchLegController switchlegController = GetSwitchLegController();
            if (switchlegController != null)
            {
                DomainDeviceBase enclosureDevice = switchlegController.BelridorParent as DomainDeviceBase;

                // On a GRX legacy enclosure, a maximum power of -1 for this voltage and load type
                // replaces the breaker rating with 9999d.
                if (enclosureDevice != null && enclosureDevice.ModelInfo.IsGRXLegacyDevice())
                {
                    double? maxPower = switchlegController.SwitchLegControllerInfo.GetMaximumPower(voltageTypesToSet, loadTypeToSet, PowerUnitType.Watts, 0);
                    if (maxPower == -1)
                    {
                        zoneParameters.LoadCircuitRating = 9999d;
                    }
                }
            }
            // The feed is left out when the controller's enclosure asks to exclude it from the
            // power calculation.
            zoneParameters.Feed = ShouldExcludeFeedFromPowerCalculation() ? null : Feed;

            return zoneParameters;
        }

        private bool ShouldExcludeFeedFromPowerCalculation()
        {
            // Is false when there is no controller or its parent is not an EnclosureDevice.
            return (ZonableControllerAssignedTo?.BelridorParent as EnclosureDevice)?.ShouldExcludeFeedFromPowerCalculation() == true;
        }

        /// <summary>
        /// Get the switchleg controller applicable for zone.
        /// For Grafikeye zones if switchleg is an smart load and then 
        /// the switchleg controller on the grafikeye zone control ui is used.
        /// </summary>
        /// <returns>SwitchLegController</returns>
        internal SwitchLegController GetSwitchLegController()
        {
            SwitchLegController switchlegController;
            // Only the zone's first control UI is checked. Its controller is used for a smart load
            // when that UI is local and supports loads on a link; otherwise the switch leg's own
            // controller is used.
            if (IsSmartLoad && AssociatedZone != null && AssociatedZone.GetAssignedZoneControlUIs().Count > 0 &&
                !AssociatedZone.GetAssignedZoneControlUIs()[0].IsRemoteZone && AssociatedZone.GetAssignedZoneControlUIs()[0].IsDeviceSupportLoadsOnLink)
            {
                switchlegController = AssociatedZone.GetAssignedZoneControlUIs()[0].AssociatedSwitchLegController;
            }
            else
            {
                switchlegController = SwitchLegControllerAssignedTo;
            }
            return switchlegController;
        }
        /// <summary>
        /// Assigns fixture group to fixture assignment.
        /// </summary>
        /// <param name="fixtureGroup"></param>
        /// <param name="fixtureAssignment"></param>
        public virtual void AssignFixtureGroup(FixtureGroup fixtureGroup, FixtureAssignment fixtureAssignment)
        {
            // Runs as AssignFixtureGroupCommand, which leads to AssignFixtureGroupInternal.
            ICommand assignFixtureGroupCommand = new AssignFixtureGroupCommand(this, fixtureGroup, fixtureAssignment);
            assignFixtureGroupCommand.Execute();
        }
        public bool CanRetainDaylightAssignmentOnLoadChange(LoadType changedLoadType)
        {
            // A deleted switch leg, or one without a gain group, always keeps its daylight
            // assignment.
            bool canRetain = true;
            if (!IsDeleted && GainGroupAssignedTo != null)
            {
                Area rootArea = (Area)GainGroupAssignedTo.GetAncestorObject(ObjectType.RootArea);

                ControlType controlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(changedLoadType);
                // The new load type's control type must match the root area's daylighting type,
                // and the load type must support daylighting. For example, a LightingDim load
                // keeps its assignment under Dimming daylighting but loses it under Switching.
                if ((controlType == ControlType.LightingDim && rootArea.DaylightingType == DaylightingType.Dimming)
                    || (controlType == ControlType.LightingSwitched && rootArea.DaylightingType == DaylightingType.Switching))
                {
                    if (changedLoadType.SupportsDaylighting())
                    {
                        canRetain = true;
                    }
                    else
                    {
                        canRetain = false;
                    }
                }
                else
                {
                    canRetain = false;
                }
            }
            return canRetain;
        }

        /// <summary>
        /// Assigns fixture group for the fixture assignment.
        /// Creates a new switchlegroup if it does not exists
        /// for the fixture group passed.
        /// </summary>
        /// <param name="fixtureGroup">Fixture group to be assigned</param>
        /// <param name="fixtureAssignment">Fixture assignment</param>
        internal void AssignFixtureGroupInternal(FixtureGroup fixtureGroup, FixtureAssignment fixtureAssignment)
        {
            // Looks for an associated switch leg group whose fixture group equals the group of
            // this assignment's fixture. If none exists, a new group is created under the root
            // area and the assignment is passed along. An existing group is assigned without it. A
            // null assignment throws.
            if (fixtureAssignment != null)
            {
                SwitchLegGroup switchLegGroup = GetAssignedSwitchLegGroupSwitchLegAssociations()
                                               .Select(swlgAssociation => (SwitchLegGroup)swlgAssociation.BelridorParent)
                                               .FirstOrDefault(swlg => swlg.AssociatedFixtureGroup.Equals(fixtureAssignment.AssignedFixture.AssociatedFixtureGroup));

                if (switchLegGroup == null)
                {
                    switchLegGroup = ((Area)GetAncestorObject(ObjectType.RootArea)).AddNewSwitchLegGroupAndAssignSwitchLeg(this);
                    switchLegGroup.AssignFixtureGroupInternal(fixtureGroup, fixtureAssignment);
                }
                else
                {
                    switchLegGroup.AssignFixtureGroupInternal(fixtureGroup);
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NullArgument,
                    typeof(SwitchLeg).ToString());
            }
        }

        private void CreateAssignedSwitchLegGroupSwitchLegAssociationsList()
        {
            // The list is built with a fetch delegate, so associations are loaded from the
            // database only when the list needs them.
            assignedSwitchLegGroupSwitchLegAssociations
                = new AssociationList<SwitchLegGroupSwitchLegAssociation, SwitchLeg>(this, "AssignedSwitchLegGroupSwitchLegAssociations",
                    new AssociationBase<SwitchLegGroupSwitchLegAssociation, SwitchLeg>.FetchItemsMethod(FetchAssignedSwitchLegGroupAssociationsForThisSwitchLeg));
        }

        /// <summary>
        /// Fetches assigned switchleg group associations for the switch leg
        /// </summary>
        private void FetchAssignedSwitchLegGroupAssociationsForThisSwitchLeg()
        {
            // Saves SuppressEvent and the dirty flag before loading, so fetching raises no events.
            // If the object was clean beforehand, it stays clean.
            bool isDirty = false;
            bool suppressEvent = SuppressEvent;
            SuppressEvent = true;
            isDirty = IsDirty;

            // A new switch leg has no stored rows, so the database query runs only for persisted
            // objects.
            if (!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_SLGrpAssociationsInSL"))
                {
                    provider.Add("@InpSwitchlegId", this.Id);
                    IBelridorDataReader dataReader = provider.ExecuteReader();
                    while (dataReader.Read())
                    {
                        // Reuses a cached association when one exists, so repeated fetches do not
                        // create duplicate objects.
                        SwitchLegGroupSwitchLegAssociation switchLegGroupSwitchLegAssociation =
                            SwitchLegGroupSwitchLegAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        if (switchLegGroupSwitchLegAssociation != null)
                        {
                            LoadItemInternal(switchLegGroupSwitchLegAssociation);
                        }
                    }
                }
            }

            if (!isDirty)
            {
                MarkClean();
            }
            SuppressEvent = suppressEvent;
        }

        /// <summary>
        /// Assigns the switchleg group switchleg association to the switchleg
        /// </summary>
        /// <param name="switchLegGroupAssociation">Switchleg group switchleg association</param>
        /// <remarks>
        /// NOTE: This method of association should be called only internally.
        /// </remarks>
        internal virtual void AssignSwitchLegGroupSwitchLegAssociation(SwitchLegGroupSwitchLegAssociation switchLegGroupAssociation)
        {
            // Runs as a command so the assignment goes through the command framework.
            AssignItemCommand assignItemCommand = new AssignItemCommand(this, switchLegGroupAssociation);
            assignItemCommand.Execute();
        }

        /// <summary>
        /// Unassign the swicthleg ggoup switchleg association from switchleg
        /// </summary>
        /// <param name="switchLegGroupAssociation">Switchleg group switchleg association</param>
        internal void UnassignSwitchLegGroupSwitchLegAssociation(SwitchLegGroupSwitchLegAssociation switchLegGroupAssociation)
        {
            // Mirrors AssignSwitchLegGroupSwitchLegAssociation, using an UnassignItemCommand.
            UnassignItemCommand unassignItemCommand = new UnassignItemCommand(this,
                switchLegGroupAssociation);
            unassignItemCommand.Execute();
        }

        /// <summary>
        /// Assigned switchleg group switchleg association for current Switchleg.
        /// </summary>
        /// <returns>List of switchleg group switchleg association for current switchleg</returns>
        public ReadOnlyCollection<SwitchLegGroupSwitchLegAssociation> GetAssignedSwitchLegGroupSwitchLegAssociations()
        {
            // Reading AssignedSwitchLegGroupSwitchLegAssociations may trigger the lazy database
            // fetch.
            return AssignedSwitchLegGroupSwitchLegAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<SwitchLegGroupSwitchLegAssociation> ObservableAssignedSwitchLegGroupSwitchLegAssociations => AssignedSwitchLegGroupSwitchLegAssociations.GetObservableContents();
        /// <summary>
        /// Get associated switchlegroup for the current switchleg.
        /// </summary>
        /// <returns>List of switchleg group in the current switchleg with current switchleg associated</returns>
        public ReadOnlyCollection<SwitchLegGroup> GetAssociatedSwitchLegGroups()
        {
            // Each association's parent is its switch leg group. The result is a read-only
            // snapshot that does not follow later changes.
            return GetAssignedSwitchLegGroupSwitchLegAssociations().Select
                (swlgAssociation => (SwitchLegGroup)swlgAssociation.BelridorParent).ToList().AsReadOnly();
        }


        #region Emergency Mode methods

        /// <summary>
        /// Updates the emergency mode and nightlight mode if the swl belongs to the nightlight mode or the emergency mode
        /// during the change of ancestor area for swl.
        /// </summary>
        /// <param name="oldAreaEmergencyMode">The old area emergency mode.</param>
        /// <param name="oldAreaNightLightMode">The old area night light mode.</param>
        /// <param name="newParent">New Parent.</param>
        internal void UpdateEmergencyModeAndNightlightMode(EmergencyMode oldAreaEmergencyMode, NightLightMode oldAreaNightLightMode, Area newParent)
        {
            //check if this switch leg belongs to emergency mode
            if (oldAreaEmergencyMode.ContainsAssignableObjectModeAssignment(this))
            {
                // Moves this switch leg's existing assignment into the new parent area's emergency
                // mode. The night light check below runs independently, so one switch leg can be
                // moved in both modes.
                newParent.EmergencyMode.MoveAreaModePresetAssignment(oldAreaEmergencyMode.GetModeAssignmentForAssignableObject(this));

            }

            //check if this switch leg belongs to nightlight mode
            if (oldAreaNightLightMode.ContainsAssignableObjectModeAssignment(this))
            {
                // Night light counterpart of the emergency mode move above.
                newParent.NightLightMode.MoveAreaModePresetAssignment(oldAreaNightLightMode.GetModeAssignmentForAssignableObject(this));
            }
        }

        #endregion

        internal void OnAncestorAreaUpdated(Area oldParentArea, Area newParentArea)
        {
            // An ancestor area change only refreshes the reference text of connected objects.
            UpdateAllConnectedObjectReferenceText();
        }
    }
}
