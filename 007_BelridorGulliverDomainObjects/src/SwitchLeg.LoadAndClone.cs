/*
 * Loads a switched lighting load from the project database, copies it with its fixture
 * assignments, settings and graphics during paste, relinks the copy's groups, controller and zone,
 * and deletes its children. Loading runs in two steps: the reader first feeds
 * InitializeFromDatabase_Step1, then a dictionary of values feeds InitializeFromDatabase_Step2.
 * Pasting shares ClipboardContext.Instance.Cache, which maps each source object to its copy.
 * CloneInternal must run before CloneAssociations, because the second step only relinks objects
 * the first one has put in the cache. CopySingleChildPropertyInternal and CopySwitchLegProperties
 * carry the settings across, and IsCloneOfInternal checks the same settings.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;
using BelridorDO = Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Preference = Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class SwitchLeg : AssignableObjectBase, IZonable, IEmergencyLoad, IDaylightable
    {
        #region Private Methods

        /// <summary>
        /// Sets fields from values already read, with change events switched off. It then builds
        /// the group association list, the graphical object list and the cloud-sync and
        /// project-item records, all keyed by Id.
        /// </summary>
        private void InitializeFromDatabase_Step2(Dictionary<string, object> readerValues)
        {
            // Field assignments during load raise no notifications until SuppressEvent is reset
            // below.
            SuppressEvent = true;
            highEnd = Convert.ToUInt16(readerValues["HighEnd"]);
            lowEnd = Convert.ToUInt16(readerValues["LowEnd"]);

            // The cast needs either null or a boxed uint; a value of any other type throws
            // InvalidCastException.
            uint? zoneID = (uint?)readerValues["AssociatedZoneID"];
            if (zoneID != null)
            {
                // The zone is not fetched here; Zone.Fetch runs only when the lazy reference is
                // first read.
                associatedZone = new ReferenceLazyLoad<uint, ObjectType, Zone>(zoneID, Zone.Fetch);
            }

            uint? controllerID = (uint?)readerValues["ControllerID"];
            if (controllerID != null)
            {
                // The controller type is read only when a controller id is present.
                SetController(controllerID.Value, (ObjectType)readerValues["ControllerType"]);
            }

            uint? gainGroupID = (uint?)readerValues["GainGroupID"];
            // The handler is removed before the object may be replaced, so the old object stays
            // unwired and the handler is not added twice when this method runs again.
            if (daylightValueObject != null)
            {
                daylightValueObject.PropertyChanged -= DaylightValueObject_PropertyChanged;
            }
            if (gainGroupID != null)
            {
                // With a gain group id, a new object is built for that group and given the stored
                // gain.
                daylightValueObject = new DaylightValueObject((uint)gainGroupID);
                daylightValueObject.Gain = (uint?)readerValues["Gain"];
            }

            //If no associated GainGroup was found then Create a DaylightValueObject with empty GainGroup
            if (daylightValueObject == null)
            {
                // Without a gain group id, an object left from an earlier load is reused as is; a
                // new empty one is built only when none exists.
                daylightValueObject = new DaylightValueObject();
            }

            daylightValueObject.DaylightingDesignType = (DaylightingDesignType)readerValues["DaylightingDesignType"];
            // The handler is attached after the design type is set, so that assignment does not
            // trigger it.
            daylightValueObject.PropertyChanged += DaylightValueObject_PropertyChanged;
            isNightLight = (bool)readerValues["IsNightLight"];
            emergencyModeType = (EmergencyModeType)readerValues["EmergencyModeType"];
            MarkOld();
            SuppressEvent = false;

            // These lists are built after events are switched back on.
            CreateAssignedSwitchLegGroupSwitchLegAssociationsList();
            CreateAssignedGraphicalObjects();
            cloudSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(Id);
            myProjectItemsToDomainObjectMap = MyProjectItemsToDomainObjectMap.Fetch(Id);
        }

        /// <summary>
        /// Step1 takes the raw reader; Step2 takes the dictionary that
        /// GetInitFromDBStep2InfoFromReader extracts from that same reader.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            InitializeFromDatabase_Step1(reader);
            InitializeFromDatabase_Step2(GetInitFromDBStep2InfoFromReader(reader));
        }

        #endregion Private Methods

        #region Internal Methods

        /// <summary>
        /// Removes all fixture assignments, then the cloud-sync details and the project-item map
        /// that were fetched by Id at load.
        /// </summary>
        protected override void DeleteDescendants()
        {
            ChildFixtureAssignments.DeleteAll();
            DeleteCloudSyncableObjectDetails();
            DeleteMyProjectItemsToDomainObjectMap();
        }

        /// <summary>
        /// Copies this switch leg into an Area; for any other parent it returns null. If this
        /// switch leg is already in the clipboard cache, the existing copy is returned, so one
        /// paste never creates it twice. The copy gets the next free name in the area.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            SwitchLeg clonedSwitchLeg = null;
            if (parent is Area parentArea)
            {
                if (ClipboardContext.Instance.Cache.ContainsKey(this))
                {
                    clonedSwitchLeg = ClipboardContext.Instance.Cache[this] as SwitchLeg;
                    return clonedSwitchLeg;
                }

                string name = parentArea.GetNextAvailableNameInList(ObjectType, Name);

                switch (ObjectType)
                {
                    case ObjectType.ShadeSwitchLeg:
                    case ObjectType.VenetianBlindSwitchLeg:
                        // Both shade object types are expected to be ShadeSwitchLeg instances, and
                        // their shade type, fabric and communication type go to the new shade
                        // switch leg.
                        ShadeSwitchLeg shadeSwitchLeg = this as ShadeSwitchLeg;
                        clonedSwitchLeg = parentArea.AddNewShadeSwitchLeg(shadeSwitchLeg.ShadeType, shadeSwitchLeg.Fabric, name, shadeSwitchLeg.ShadeCommunicationType);
                        break;

                    default:
                        if (GetAssociatedSwitchLegGroups().Any())
                        {
                            // The last argument is false when the source belongs to any switch leg
                            // group and true otherwise.
                            clonedSwitchLeg = (SwitchLeg)parentArea.AddNewSwitchLegInternal(name, LoadType, false);
                        }
                        else
                        {
                            clonedSwitchLeg = (SwitchLeg)parentArea.AddNewSwitchLegInternal(name, LoadType, true);
                        }
                        break;
                }

                // During a switch-leg or mixed paste, an integrated controller's communications
                // master device is pasted too, unless it is already cached. The zone is pasted
                // with it only when the load type supports zoning.
                if (Preference.PasteTypesExtensionMethods.IsInProgress(Preference.PasteTypes.SwitchLeg) ||
                    Preference.PasteTypesExtensionMethods.IsInProgress(Preference.PasteTypes.MixedChildObjects))
                {
                    if (HasIntegratedController)
                    {
                        if (!ClipboardContext.Instance.Cache.ContainsKey(ZonableControllerAssignedTo.CommunicationsMasterDevice))
                        {
                            ZonableControllerAssignedTo.CommunicationsMasterDevice.PasteIn(parentArea);

                            if (LoadType.DoesLoadTypeSupportZoning())
                            {
                                AssociatedZone.PasteIn(parentArea);
                            }
                        }
                    }
                }

                // The mapping is cached before the fixtures are copied, so CloneAssociations can
                // later find the copy.
                ClipboardContext.Instance.Cache.Add(this, clonedSwitchLeg);

                // The new switch leg already has one fixture assignment at index 0, so extra ones
                // are added only from index 1. For example, a source with 3 assignments adds 2, at
                // indices 1 and 2.
                for (int assignmentIndex = 0; assignmentIndex < ChildFixtureAssignments.Count; ++assignmentIndex)
                {
                    if (assignmentIndex > 0)
                    {
                        clonedSwitchLeg.AddNewChildInternal(ObjectType.FixtureAssignment);
                    }

                    clonedSwitchLeg.ChildFixtureAssignments[assignmentIndex].AssignedFixture.Voltage = ChildFixtureAssignments[assignmentIndex].AssignedFixture.Voltage;

                    // Each source assignment is mapped to its copy at the same index, so their
                    // associations can be relinked later.
                    ClipboardContext.Instance.Cache.Add(ChildFixtureAssignments[assignmentIndex], clonedSwitchLeg.ChildFixtureAssignments[assignmentIndex]);
                }

                CopySingleChildPropertyInternal(clonedSwitchLeg);
            }

            return clonedSwitchLeg;
        }

        /// <summary>
        /// Copies fixture assignment properties and switch-leg settings. It then copies the
        /// emergency flag of each graphic by position, but only when this is not a mixed paste,
        /// both sides have the same non-zero number of graphics, and the target can be set as
        /// emergency.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            SwitchLeg targetSwitchLeg = (SwitchLeg)target;

            ChildFixtureAssignments.CopyChildrenProperties(targetSwitchLeg.GetFixtureAssignments());

            CopySwitchLegProperties(targetSwitchLeg);

            if (EmergencyModePresetAssignment != null && targetSwitchLeg.EmergencyModePresetAssignment != null)
            {
                targetSwitchLeg.EmergencyModePresetAssignment.UpdateParameter(EmergencyModePresetAssignment.LevelParameter);
            }

            if (NightlightPresetAssignment != null && targetSwitchLeg.NightlightPresetAssignment != null)
            {
                targetSwitchLeg.NightlightPresetAssignment.UpdateParameter(NightlightPresetAssignment.LevelParameter);
            }

            List<GraphicalObjectBase> graphicalObjectBases = GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList();
            List<GraphicalObjectBase> targetGraphicalBases = targetSwitchLeg.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList();

            if (!Preference.PasteTypesExtensionMethods.IsInProgress(Preference.PasteTypes.MixedChildObjects) && graphicalObjectBases.Count == targetGraphicalBases.Count && graphicalObjectBases.Any() && targetGraphicalBases.Any() && targetSwitchLeg.CanSetAsEmergency)
            {
                // The type of the first graphic decides the cast for every item, so all graphics
                // are treated as the same type.
                if (graphicalObjectBases.First().GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    for (int i = 0; i < graphicalObjectBases.Count; ++i)
                    {
                        (targetGraphicalBases[i] as GraphicalFixtureAssignment).IsSetAsEmergency = (graphicalObjectBases[i] as GraphicalFixtureAssignment).IsSetAsEmergency;
                    }
                }
                else if (graphicalObjectBases.First().GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                {
                    for (int i = 0; i < graphicalObjectBases.Count; ++i)
                    {
                        (targetGraphicalBases[i] as GraphicalSwitchLegGroup).IsSetAsEmergency = (graphicalObjectBases[i] as GraphicalSwitchLegGroup).IsSetAsEmergency;
                    }
                }
            }
        }

        /// <summary>
        /// Copies levels, timings, feed, gain, nightlight, AFCI and the high and low ends onto the
        /// target, along with the preset levels where both sides have presets.
        /// </summary>
        internal void CopySwitchLegProperties(SwitchLeg targetSwitchLeg)
        {
            targetSwitchLeg.AbsoluteMaximumLevel = AbsoluteMaximumLevel;
            targetSwitchLeg.AbsoluteMinimumLevel = AbsoluteMinimumLevel;
            targetSwitchLeg.BurnInTime = BurnInTime;
            targetSwitchLeg.ElectronicBypassLevel = ElectronicBypassLevel;
            // A non-emergency mode is always copied. An emergency mode is copied only to a target
            // that can be set as emergency, and it is applied to the target's graphics as well.
            if(!EmergencyModeType.IsEmergencyModeType() || targetSwitchLeg.CanSetAsEmergency)
            {
                targetSwitchLeg.SetEmergencyForSWLAndGraphicalItem(EmergencyModeType, targetSwitchLeg.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
            }
            
            targetSwitchLeg.Feed = Feed;
            // Gain is written through the target's DaylightValueObject.
            targetSwitchLeg.DaylightValueObject.Gain = Gain;
            targetSwitchLeg.InrushDelay = InrushDelay;
            targetSwitchLeg.IsNightLight = IsNightLight;
            targetSwitchLeg.LampRunHoursThreshold = LampRunHoursThreshold;
            targetSwitchLeg.ManualOverrideLevel = ManualOverrideLevel;
            targetSwitchLeg.ProgrammedOffLevel = ProgrammedOffLevel;
            // High and low ends are set in one call, not one property at a time.
            targetSwitchLeg.SetHighEndAndLowEndValues(HighEnd, LowEnd);
            targetSwitchLeg.AFCI = AFCI;

            if (EmergencyModePresetAssignment != null && targetSwitchLeg.EmergencyModePresetAssignment != null)
            {
                targetSwitchLeg.EmergencyModePresetAssignment.UpdateParameter(EmergencyModePresetAssignment.LevelParameter);
            }

            if (NightlightPresetAssignment != null && targetSwitchLeg.NightlightPresetAssignment != null)
            {
                targetSwitchLeg.NightlightPresetAssignment.UpdateParameter(NightlightPresetAssignment.LevelParameter);
            }
        }

        /// <summary>
        /// True only when the fixture assignments match and every setting that
        /// CopySwitchLegProperties copies is equal. Name, presets, graphics and zone are not
        /// compared.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            SwitchLeg clone = (SwitchLeg)cloneDomainObject;
            if (ChildFixtureAssignments.IsCloneOf(clone.ChildFixtureAssignments) &&
          AbsoluteMaximumLevel == clone.AbsoluteMaximumLevel &&
          AbsoluteMinimumLevel == clone.AbsoluteMinimumLevel &&
          BurnInTime == clone.BurnInTime &&
          ElectronicBypassLevel == clone.ElectronicBypassLevel &&
           EmergencyModeType == clone.EmergencyModeType &&
          Feed == clone.Feed &&
          Gain == clone.Gain &&
          InrushDelay == clone.InrushDelay &&
          IsNightLight == clone.IsNightLight &&
          LampRunHoursThreshold == clone.LampRunHoursThreshold &&
          ManualOverrideLevel == clone.ManualOverrideLevel &&
          ProgrammedOffLevel == clone.ProgrammedOffLevel &&
          HighEnd == clone.HighEnd &&
          LowEnd == clone.LowEnd &&
          AFCI == clone.AFCI)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs only for a switch leg copied in the current clipboard operation. It links the copy
        /// to the copies of its group associations, skipping any it already holds, so repeated
        /// calls add no duplicates.
        /// </summary>
        internal override void CloneAssociations()
        {
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                IDictionary<object, object> options = ClipboardContext.Instance.Options;

                SwitchLeg clonedSwitchLeg = (SwitchLeg)ClipboardContext.Instance.Cache[this];

                foreach (SwitchLegGroupSwitchLegAssociation association in GetAssignedSwitchLegGroupSwitchLegAssociations())
                {
                    if (ClipboardContext.Instance.Cache.ContainsKey(association))
                    {
                        SwitchLegGroupSwitchLegAssociation clonedAssociation = (SwitchLegGroupSwitchLegAssociation)ClipboardContext.Instance.Cache[association];

                        if (!clonedSwitchLeg.GetAssignedSwitchLegGroupSwitchLegAssociations().Contains(clonedAssociation))
                        {
                            clonedSwitchLeg.AssignSwitchLegGroupSwitchLegAssociation(clonedAssociation);
                        }
                    }
                }

                // Lets each fixture assignment relink its own copy.
                ChildFixtureAssignments.CloneAssociations();

                if (Preference.PasteTypesExtensionMethods.IsInProgress(Preference.PasteTypes.SwitchLeg) ||
                    Preference.PasteTypesExtensionMethods.IsInProgress(Preference.PasteTypes.MixedChildObjects))
                {
                    if (HasIntegratedController)
                    {
                        // A load type that supports zoning relinks through its zone. Otherwise the
                        // copy is assigned to the first digital link of the first device of the
                        // cached copy of the enclosure. That enclosure is found through the first
                        // fixture assignment's auto-associated controller.
                        if (LoadType.DoesLoadTypeSupportZoning())
                        {
                            AssociatedZone.CloneAssociations();
                        }
                        else
                        {
                            Enclosure clonedEnclosure = (Enclosure)ClipboardContext.Instance.Cache[ObservableFixtureAssignments[0].AutoAssociatedController];

                            if (!clonedEnclosure.ObservableEnclosureDevices[0].GetAssignedSwitchLegs().Contains(clonedSwitchLeg))
                            {
                                Link link = clonedEnclosure.ObservableEnclosureDevices[0].GetDigitalLinks().FirstOrDefault();

                                // With no digital link, the copy stays unassigned.
                                if (link != null)
                                {
                                    clonedSwitchLeg.AssignToLinkInternal(link, null);
                                }
                            }
                        }
                    }
                }

                // Graphics are cloned last, after all associations are in place.
                if (GraphicalData != null)
                {
                    GraphicalData.CloneInternal();
                }
            }
        }

        /// <summary>
        /// Returns AssignedFixture as the fixtures of this zonable load.
        /// </summary>
        public IEnumerable<Fixture> GetAssociatedFixtures()
        {
            return AssignedFixture;
        }

        /// <summary>
        /// Auto-zoning needs both an associated zone and a smart load.
        /// </summary>
        public bool CanAutoZone()
        {
            return AssociatedZone != null && IsSmartLoad;
        }

        /// <summary>
        /// Deleting through the zonable interface is an ordinary Delete.
        /// </summary>
        public void DeleteZonable()
        {
            Delete();
        }

        public string ZonableName => Name;

        #endregion Internal Methods

    }
}
