/*
 * Handles motorized three-wire shade zones when they are assigned to scene presets. No level
 * values are offered for them, and a delay change goes to the base handler. Every other parameter
 * is written as the zone's motor direction command. Area-level calls fan out to every Motor3Wire
 * zone in the area that already has an assignment, and zones without one are skipped. Selecting a
 * preset or removing an area's assignments keeps each area's active-object count, direction and
 * delay in step with the assignments.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class Motor3WireAssignableObjectHandler : ZoneAssignObjectTypeHandler
    {
        public Motor3WireAssignableObjectHandler()
            : base(AssignObjectType.Motor3Wire)
        {
        }

        /// <summary>
        /// Motor3Wire zones carry no level parameters, so every call returns a new empty list and
        /// never null.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            return new List<ParameterValueDisplayObject>();
        }

        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
        {
            // Areas reuse the per-object rule above, so an area also yields an empty list.
            return GetLevelValueCollectionInternal(areaModelView);
        }

        protected override void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, object value, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            // Delay is left to the base handler. Any other parameter type is treated as a motor
            // direction, and the value is cast to AssignmentCommandType, so a value of another
            // type throws an invalid cast.
            if (assignmentCommandParameterType == AssignmentCommandParameterType.Delay)
            {
                base.UpdateParameterValueForAssignableObjectUsingLeafArea(areaModelView, value, assignmentCommandParameterType);
            }
            else
            {
                foreach (ZoneModelView zone in areaModelView.ZoneModelViewCollection)
                {
                    if (zone.AssociatedPresetAssignmentModelView != null && zone.ControlType == ControlType.Motor3Wire)
                    {
                        // The previous command is kept so that, if the setter's prevalidation
                        // rejects the new value, this zone is set back to it before the exception
                        // is rethrown to the caller.
                        AssignmentCommandType oldValue = zone.AssociatedPresetAssignmentModelView.AssignmentCommandType;
                        try
                        {
                            zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = (AssignmentCommandType)value;
                        }
                        catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException)
                        {
                            zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = oldValue;
                            throw;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Single-object counterpart of the area update. A non-delay value is applied only when the
        /// object is a Motor3Wire with an assignment, and otherwise the call does nothing.
        /// </summary>
        internal override void UpdateParameterValueOfAssignableObject(AssignableObjectModelViewBase assignableObject, object value, AssignmentCommandParameterType assignmentCommandParameter)
        {
            if (assignmentCommandParameter == AssignmentCommandParameterType.Delay)
            {
                base.UpdateParameterValueOfAssignableObject(assignableObject, value, assignmentCommandParameter);
            }
            else
            {
                if (assignableObject.AssociatedPresetAssignmentModelView != null && assignableObject.ControlType == ControlType.Motor3Wire)
                {
                    assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType = (AssignmentCommandType)value;
                }
            }
        }

        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            AreaModelView area = assignableObjectModelViewBase as AreaModelView;
            if (area != null)
            {
                // Subtracts all active motor load zones under the area in one step before the base
                // removal runs. For example, an area whose descendant count is 3 gets -3. Objects
                // that are not areas are ignored entirely.
                area.UpdateTheActiveAssignableObjectCount(-area.DescendantActiveMotorLoadZoneObjectCount, AssignObjectType.Motor3Wire);
                base.RemovePresetAssignmentForLeafAreaInternal(area, presetModelView);
            }
        }

        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            // When a preset is selected, each Motor3Wire zone in it is linked to its assignment.
            // Its parent area then gets +1 to the count plus that assignment's direction and
            // delay, so an area holding two such zones receives two increments and two direction
            // and delay updates.
            foreach (var item in presetModelView.PresetAssignmentModelViewCollection)
            {
                var assignableObject = item.AssignableObjectModelView as ZoneModelView;
                if (assignableObject != null && assignableObject.ControlType == ControlType.Motor3Wire)
                {
                    var parentArea = assignableObject.AreaModelView;
                    assignableObject.AssociatedPresetAssignmentModelView = item;
                    parentArea.UpdateTheActiveAssignableObjectCount(1, AssignObjectType.Motor3Wire);
                    parentArea.UpdateMotorDirectionValue(item.AssignmentCommandType);
                    parentArea.UpdateDelayValue(item.Delay);
                }
            }
        }
    }
}
