/*
 * Handles switched-receptacle zones in scene programming. It offers the fixed switched-receptacle
 * level list to single objects and to areas, and it writes a chosen switched level onto every
 * receptacle zone of a leaf area that already has a preset assignment. It reports an area's level
 * only when that level does not vary. Selecting a preset links each receptacle zone to its
 * assignment, raises the area's active count by one and copies level and delay to the area.
 * Removal lowers the count again. AreAllObjectAssigned compares that count with the number of
 * receptacle zones, so the increments and decrements must stay balanced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ReceptacleAssignableObjectHandler : ZoneAssignObjectTypeHandler
    {
        /// <summary>
        /// Registers this handler for the ReceptacleCommand assign-object type.
        /// </summary>
        public ReceptacleAssignableObjectHandler()
            : base(AssignObjectType.ReceptacleCommand)
        {
        }

        /// <summary>
        /// The model view argument is not read: every object gets the default ReceptacleSwitch
        /// list, the same list the area overload below returns.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            return AssignableObjectModelViewBase.GetDefaultListOfParameters(Gulliver.Infrastructure.DomainObjectFramework.ControlType.ReceptacleSwitch);
        }

        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
        {
            return AssignableObjectModelViewBase.GetDefaultListOfParameters(Gulliver.Infrastructure.DomainObjectFramework.ControlType.ReceptacleSwitch);
        }

        /// <summary>
        /// Only the SwitchedLevel parameter is handled. Any other parameter type, or a value that
        /// is not a ParameterValueDisplayObject, leaves every zone unchanged.
        /// </summary>
        protected override void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, object value, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            if (assignmentCommandParameterType == AssignmentCommandParameterType.SwitchedLevel)
            {
                ParameterValueDisplayObject selectedLevel = value as ParameterValueDisplayObject;
                if (selectedLevel != null)
                {
                    // Only zones listed directly in ZoneModelViewCollection are visited, and a
                    // zone with no preset assignment is skipped rather than given a new one.
                    foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                    {
                        if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == Gulliver.Infrastructure.DomainObjectFramework.ControlType.ReceptacleSwitch)
                        {
                            // Command and level are both written before
                            // UpdateCommandAccordingToLevelOptions runs, so that call sees the
                            // complete new pair.
                            zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType = selectedLevel.DisplayObjectCommand;
                            zoneModelView.AssociatedPresetAssignmentModelView.Level = selectedLevel.DisplayValue;
                            zoneModelView.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();
                        }
                    }
                }
            }
        }

        protected override ParameterValueDisplayObject GetSelectedLevelValueForAreaInternal(AreaModelView areaModelView)
        {
            // All three checks must pass: the area has receptacle zones, ReceptacleSwitch is
            // among its available control types, and the switched level is uniform. A null result
            // means there is no single level to show.
            if (areaModelView.DescendantReceptacleZones.Count != 0 && GetControlTypesAvailableInArea(areaModelView).Contains(Gulliver.Infrastructure.DomainObjectFramework.ControlType.ReceptacleSwitch) && !areaModelView.IsVaryingSwitchedLevelValue)
            {
                return areaModelView.SwitchedLevelValue;
            }

            return null;
        }

        /// <summary>
        /// Unlike the method above, this checks only the varying flag, so it returns
        /// SwitchedLevelValue even for an area with no receptacle zones.
        /// </summary>
        protected override ParameterValueDisplayObject GetSelectedSwitchedLevelValueForAreaInternal(AreaModelView areaModelView)
        {
            if (!areaModelView.IsVaryingSwitchedLevelValue)
            {
                return areaModelView.SwitchedLevelValue;
            }

            return null;
        }

        /// <summary>
        /// Any object that is not an AreaModelView is ignored.
        /// </summary>
        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            if (assignableObjectModelViewBase is AreaModelView areaModelView)
            {
                // The dictionary indexer throws KeyNotFoundException if the current assign-object
                // type has no entry.
                IList<Gulliver.Infrastructure.DomainObjectFramework.ControlType> controlTypesSupportedForAssignment = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[CurrentAssignObjectType];
                // The count is lowered by the full number of descendant receptacle zones before
                // the loop, whichever of them pass the control-type filter. This undoes one
                // increment per zone from preset selection.
                areaModelView.UpdateTheActiveAssignableObjectCount(-areaModelView.DescendantReceptacleZones.Count, AssignObjectType.ReceptacleCommand);
                foreach (AssignableObjectModelViewBase descendantReceptacleZone in areaModelView.DescendantReceptacleZones.Values)
                {
                    if (controlTypesSupportedForAssignment.Contains(descendantReceptacleZone.ControlType))
                    {
                        presetModelView.RemovePresetAssignment(descendantReceptacleZone);
                    }
                }
            }
        }

        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            // Only assignments whose object is a ReceptacleSwitch zone take part. Each one
            // adds 1 to its area's active count, so an area with three receptacle zones in the
            // preset gains 3.
            foreach (PresetAssignmentModelView presetAssignment in presetModelView.PresetAssignmentModelViewCollection)
            {
                if (presetAssignment.AssignableObjectModelView is ZoneModelView zoneModelView && zoneModelView.ControlType == Gulliver.Infrastructure.DomainObjectFramework.ControlType.ReceptacleSwitch)
                {
                    AreaModelView areaModelView = zoneModelView.AreaModelView;
                    zoneModelView.AssociatedPresetAssignmentModelView = presetAssignment;
                    areaModelView.UpdateTheActiveAssignableObjectCount(1, AssignObjectType.ReceptacleCommand);
                    // Single throws unless exactly one entry in LevelParameterCollection matches
                    // both the stored Level and the command type. A stored pair that is absent
                    // from the list, or listed twice, stops this loop.
                    ParameterValueDisplayObject matchingLevel = presetAssignment.LevelParameterCollection.Single(parameter => parameter.DisplayValue == presetAssignment.Level && parameter.DisplayObjectCommand == presetAssignment.AssignmentCommandType);
                    areaModelView.UpdateSwitchedLevelValue(matchingLevel);
                    areaModelView.UpdateDelayValue(presetAssignment.Delay);
                }
            }
        }

        /// <summary>
        /// This is true only for an area whose active receptacle count equals its receptacle zone
        /// count. For example, 3 active of 3 zones gives true and 2 of 3 gives false. An area with
        /// no receptacle zones and a count of 0 also gives true.
        /// </summary>
        internal override bool AreAllObjectAssigned(AssignableObjectModelViewBase assignableObjectModelViewBase, bool isSingleSceneProgrammingModelTypeSelected, AssignmentCommandGroup commandGroupOfAssociatedAssignment)
        {
            return assignableObjectModelViewBase is AreaModelView areaModelView && areaModelView.DescendantActiveReceptacleZoneObjectCount == areaModelView.DescendantReceptacleZones.Count;
        }

        /// <summary>
        /// Fade and delay are both reported disabled for this assignment type.
        /// </summary>
        public override bool IsFadeEnabledForAssignObjectType => false;

        public override bool IsDelayEnabledForAssignableObjectType => false;
    }
}
