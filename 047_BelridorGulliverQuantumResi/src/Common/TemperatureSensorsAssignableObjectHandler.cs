/*
 * Temperature-sensor variant of the assignable-object handler, where the assignable items are
 * device-sensor associations reached through HVAC zones. Areas and HVAC zones act as parent nodes.
 * Walks go from an area's descendant HVAC zones to each zone's controller, and only a
 * ThirdPartyDeviceModelView controller contributes associations, filtered by having a sensor or an
 * existing preset assignment. The level choices are always the fixed temperature-sensor defaults,
 * and active counts and level values are kept on each association's HVAC zone.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// The constructor passes AssignObjectType.TemperatureSensors to the base.
    /// </summary>
    public class TemperatureSensorsAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        public TemperatureSensorsAssignableObjectHandler() : base(AssignObjectType.TemperatureSensors)
        {
        }

        /// <summary>
        /// Temperature sensors never expose a delay setting.
        /// </summary>
        public override bool IsDelayEnabledForAssignableObjectType => false;

        /// <summary>
        /// Both the object-level and the area-level lists are the default list for
        /// ControlType.TemperatureSensors; the argument does not affect the result.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject>
            GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            return
                AssignableObjectModelViewBase.GetDefaultListOfParameters(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.TemperatureSensors);
        }

        protected override ICollection<ParameterValueDisplayObject>
            GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
        {
            return
                AssignableObjectModelViewBase.GetDefaultListOfParameters(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.TemperatureSensors);
        }

        /// <summary>
        /// For each assignment whose object is a device-sensor association, it links the assignment
        /// back, adds 1 to the zone's active count and asks the zone to refresh its level. Other
        /// assignments are ignored.
        /// </summary>
        protected override void
            UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            foreach (var presetAssignment in presetModelView.PresetAssignmentModelViewCollection)
            {
                var temperatureSensorAssociation =
                    presetAssignment.AssignableObjectModelView as DeviceSensorAssociationModelView;
                if (temperatureSensorAssociation != null)
                {
                    temperatureSensorAssociation.AssociatedPresetAssignmentModelView = presetAssignment;
                    temperatureSensorAssociation.AssociatedHVACZone.UpdateTheActiveAssignableObjectCount(1);

                    temperatureSensorAssociation.AssociatedHVACZone.UpdateLevelValue();
                }
            }
        }

        /// <summary>
        /// Always links the assignment to the object, even for objects that are not sensor
        /// associations. Only associations also refresh their HVAC zone's level value.
        /// </summary>
        protected override void
            AssociatePresetAssignmentWithAssignableObjectInternal(AssignableObjectModelViewBase assignableObject,
                                                              PresetAssignmentModelView presetAssignment)
        {
            assignableObject.AssociatedPresetAssignmentModelView = presetAssignment;

            DeviceSensorAssociationModelView tempSensorLogEntry = assignableObject as DeviceSensorAssociationModelView;
            if (tempSensorLogEntry != null)
            {
                tempSensorLogEntry.AssociatedHVACZone.UpdateLevelValue();
            }
        }

        /// <summary>
        /// Applies only the count delta, to the association's HVAC zone; an object that is not a
        /// sensor association changes nothing.
        /// </summary>
        protected override void UpdateTheActiveAssignableObjectCountInternal(PresetModelView preset,
                                                                             AssignableObjectModelViewBase
                                                                                 assignableObject,
                                                                             AssignmentCommandGroup commandGroup,
                                                                             int count)
        {
            DeviceSensorAssociationModelView tempSensorLogEntry = assignableObject as DeviceSensorAssociationModelView;
            if (tempSensorLogEntry != null)
            {
                tempSensorLogEntry.AssociatedHVACZone.UpdateTheActiveAssignableObjectCount(count);
            }
        }

        /// <summary>
        /// An area expands to all its descendant HVAC zones and a zone expands to itself. Any other
        /// node adds nothing to the list.
        /// </summary>
        protected override void
            GetListOfAllAssignableObjectInLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase,
                                                       ICollection<AssignableObjectModelViewBase>
                                                           listOfAssignableObject)
        {
            if (assignableObjectModelViewBase is AreaModelView)
            {
                var foundHVACZones =
                    ((AreaModelView)assignableObjectModelViewBase).DescendantAllHvacZones.OfType
                                                                  <HVACZoneModelView>();
                foreach (var hvacZone in foundHVACZones)
                {
                    GetListOfAllAssignableObjectInHVACZone(hvacZone, listOfAssignableObject);
                }
            }
            else if (assignableObjectModelViewBase is HVACZoneModelView)
            {
                GetListOfAllAssignableObjectInHVACZone((HVACZoneModelView)assignableObjectModelViewBase, listOfAssignableObject);
            }
        }

        /// <summary>
        /// Adds the controller's associations that have a linked sensor. A zone whose controller is
        /// not a ThirdPartyDeviceModelView contributes nothing.
        /// </summary>
        private void
            GetListOfAllAssignableObjectInHVACZone(HVACZoneModelView hvacZoneModelView,
                                                   ICollection<AssignableObjectModelViewBase>
                                                       listOfAssignableObject)
        {
            var assignedController = hvacZoneModelView.AssignedController
                                                      as ThirdPartyDeviceModelView;
            if (assignedController != null)
            {
                foreach (
                    var deviceSensorAssociation in
                        assignedController.DeviceSensorAssociationModelViewCollection)
                {
                    if (deviceSensorAssociation.AssociatedSensor != null)
                    {
                        listOfAssignableObject.Add(deviceSensorAssociation);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same area-or-zone dispatch as the collector above, so removal covers exactly
        /// the zones that collection would visit.
        /// </summary>
        protected override void
            RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase,
                                                  PresetModelView presetModelView)
        {
            if (assignableObjectModelViewBase is AreaModelView)
            {
                var foundHVACZones =
                    ((AreaModelView)assignableObjectModelViewBase).DescendantAllHvacZones.OfType
                                                                  <HVACZoneModelView>();
                foreach (var hvacZone in foundHVACZones)
                {
                    RemovePresetAssignmentForThirdPartyDevice(hvacZone, presetModelView);
                }
            }
            else if (assignableObjectModelViewBase is HVACZoneModelView)
            {
                RemovePresetAssignmentForThirdPartyDevice((HVACZoneModelView)assignableObjectModelViewBase,
                                                          presetModelView);
            }
        }

        /// <summary>
        /// Each association with a linked sensor loses all its assignments in this preset, and its
        /// zone's active count drops by 1.
        /// </summary>
        private void
            RemovePresetAssignmentForThirdPartyDevice(HVACZoneModelView hvacZoneModelView,
                                                      PresetModelView presetModelView)
        {
            var assignedController = hvacZoneModelView.AssignedController
                                                      as ThirdPartyDeviceModelView;
            if (assignedController != null)
            {
                foreach (
                    var deviceSensorAssociation in
                        assignedController.DeviceSensorAssociationModelViewCollection)
                {
                    if (deviceSensorAssociation.AssociatedSensor != null)
                    {
                        presetModelView.RemoveAllPresetAssignmentsOfAssignableObject(deviceSensorAssociation);
                        deviceSensorAssociation.AssociatedHVACZone.UpdateTheActiveAssignableObjectCount(-1);
                    }
                }
            }
        }

        /// <summary>
        /// Areas and HVAC zones are parent nodes; sensor associations are leaves.
        /// </summary>
        public override bool IsParentNode(AssignableObjectModelViewBase assignableObject)
        {
            return assignableObject is AreaModelView || assignableObject is HVACZoneModelView;
        }

        /// <summary>
        /// Areas use the base rule. A zone counts as fully assigned when its active association
        /// count equals its assignable count, so 3 of 3 gives true and 2 of 3 gives false. Any
        /// other object returns false.
        /// </summary>
        internal override bool AreAllObjectAssigned(AssignableObjectModelViewBase assignableObjectModelViewBase,
                                                    bool isSingleSceneProgrammingModelTypeSelected,
                                                    AssignmentCommandGroup commandGroupOfAssociatedAssignment)
        {
            bool isAssigned = false;
            if (assignableObjectModelViewBase is AreaModelView)
            {
                isAssigned = base.AreAllObjectAssigned(assignableObjectModelViewBase,
                                                       isSingleSceneProgrammingModelTypeSelected,
                                                       commandGroupOfAssociatedAssignment);
            }
            else if (assignableObjectModelViewBase is HVACZoneModelView)
            {
                var hvacZone = assignableObjectModelViewBase as HVACZoneModelView;
                isAssigned = hvacZone.DescendantActiveSensorAssociationCount ==
                             hvacZone.DescendantAssignableSensorAssociationCount;
            }
            return isAssigned;
        }

        /// <summary>
        /// For a zone, the level is written to each association of its controller that already has
        /// a preset assignment, and unassigned ones are left alone. The controller is cast
        /// directly, so here it must be a ThirdPartyDeviceModelView. Other objects use the base
        /// behaviour.
        /// </summary>
        public override void SetSelectedLevelValue(
            AssignableObjectModelViewBase assignableObjectModelView,
            ParameterValueDisplayObject objSelectedLevelValue)
        {
            var hvacZone = assignableObjectModelView as HVACZoneModelView;
            if (hvacZone != null)
            {
                foreach (
                    var temperatureSensorAssociation in
                        ((ThirdPartyDeviceModelView)hvacZone.AssignedController)
                            .DeviceSensorAssociationModelViewCollection)
                {
                    if (temperatureSensorAssociation.AssociatedPresetAssignmentModelView != null)
                    {
                        UpdateParameterValueOfAssignableObject(temperatureSensorAssociation, objSelectedLevelValue,
                                                               AssignmentCommandParameterType.Level);
                    }
                }
            }
            else
            {
                base.SetSelectedLevelValue(assignableObjectModelView, objSelectedLevelValue);
            }
        }


        /// <summary>
        /// Writes the value to every assigned association under the area's HVAC zones. Here the
        /// filter is an existing preset assignment rather than a linked sensor.
        /// </summary>
        protected override void
            UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, object value,
                                                                 AssignmentCommandParameterType
                                                                     assignmentCommandParameterType)
        {
            foreach (var hvaczone in areaModelView.DescendantAllHvacZones.OfType<HVACZoneModelView>())
            {
                var assignedController = hvaczone.AssignedController
                                                 as ThirdPartyDeviceModelView;
                if (assignedController != null)
                {
                    foreach (
                        var deviceSensorAssociation in
                            assignedController.DeviceSensorAssociationModelViewCollection)
                    {
                        if (deviceSensorAssociation.AssociatedPresetAssignmentModelView != null)
                        {
                            UpdateParameterValueOfAssignableObject(deviceSensorAssociation, value,
                                                                   assignmentCommandParameterType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A zone shows its shared level only when it has active associations and its level does
        /// not vary. Any other object reads the level from its own preset assignment.
        /// </summary>
        protected override ParameterValueDisplayObject
            GetSelectedLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ParameterValueDisplayObject parameterValueDisplayObject = null;
            var hvacZone = assignableObjectModelView as HVACZoneModelView;
            if (hvacZone != null)
            {
                if (hvacZone.DescendantActiveSensorAssociationCount != 0 && !hvacZone.IsVaryingLevelValue)
                {
                    parameterValueDisplayObject = hvacZone.LevelValue;
                }
            }
            else
            {
                parameterValueDisplayObject =
                    GetSelectedLevelValueFromPresetAssignment(assignableObjectModelView.AssociatedPresetAssignmentModelView);
            }
            return parameterValueDisplayObject;
        }

        /// <summary>
        /// An area shows its shared level only when some descendant sensor association is active
        /// and the level is uniform; otherwise null.
        /// </summary>
        protected override ParameterValueDisplayObject
            GetSelectedLevelValueForAreaInternal(AreaModelView areaModelView)
        {
            ParameterValueDisplayObject parameterValueDisplayObject = null;
            if (areaModelView.DescendantActiveSensorAssociationCount != 0 && !areaModelView.IsVaryingLevelValue)
            {
                parameterValueDisplayObject = areaModelView.LevelValue;
            }
            return parameterValueDisplayObject;
        }
    }
}
