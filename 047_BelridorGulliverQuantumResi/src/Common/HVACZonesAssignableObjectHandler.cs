/*
 * Applies HVAC preset parameters (set points, deltas, adjust flags, schedule state, operating mode
 * and fan speed) to the preset assignments linked to HVAC zones, either across every zone of an
 * area or to a single assignable object. The area-wide path writes each eligible zone in turn,
 * keeps the zone's previous value, and on a PreValidationException puts that value back and
 * rethrows. When a preset is selected, its assignments are first linked to their zones and pushed
 * into the area summaries and active counts; the area-wide path only touches zones that have such
 * a link. Removing a leaf area's assignment lowers the area's active HVAC count before the base
 * class does the rest.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;
using System.Linq;


namespace Belridor.Gulliver.QuantumResi.Common;

public class HVACZonesAssignableObjectHandler : ZoneAssignObjectTypeHandler
{
    /// <summary>
    /// Passes HVACZone to the base handler so the shared assignment logic treats this handler as
    /// the one for HVAC zones.
    /// </summary>
    public HVACZonesAssignableObjectHandler() : base(AssignObjectType.HVACZone)
    {
    }

    /// <summary>
    /// HVAC zones offer no level values, so this always returns a new, empty list rather than null.
    /// </summary>
    protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(
        AssignableObjectModelViewBase assignableObjectModelView)
    {
        return new List<ParameterValueDisplayObject>();
    }

    protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(
        AreaModelView areaModelView)
    {
        // Reuses the single-object method with the area as the argument, so areas also always get
        // an empty list.
        return GetLevelValueCollectionInternal(areaModelView);
    }

    protected override void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView,
        object value, AssignmentCommandParameterType assignmentCommandParameterType)
    {
        // Each case walks the area's zones and skips any zone with no linked preset assignment or
        // whose ControlType is not HVAC. Parameter types with no case here leave the zones
        // unchanged.
        switch (assignmentCommandParameterType)
        {
            case AssignmentCommandParameterType.HeatSetPoint:
                // An area with no zones, or with no linked HVAC zones, makes this case a no-op.
                foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
                    {
                        // The value is read before the write so the catch block can restore it.
                        // The restore covers only the zone being written when the exception
                        // occurs; rethrowing ends the loop, so later zones are not visited.
                        int oldValue = zoneModelView.AssociatedPresetAssignmentModelView.HeatSetPoint;
                        try
                        {
                            // The unboxing cast requires value to be a boxed int; any other type,
                            // including null, throws InvalidCastException, which this catch does
                            // not handle.
                            zoneModelView.AssociatedPresetAssignmentModelView.HeatSetPoint = (int)value;
                            // For a zone that supports a single set point, heat and cool are kept
                            // equal. For example, setting heat to 72 on such a zone also sets its
                            // cool set point to 72, while a dual set point zone keeps its own cool
                            // value.
                            if (zoneModelView is HVACZoneModelView hvacZoneModelView &&
                                hvacZoneModelView.DoesSupportSingleSetPoint)
                                zoneModelView.AssociatedPresetAssignmentModelView.CoolSetPoint = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            // Only HeatSetPoint is put back here, even when the cool set point was
                            // also written for a single set point zone.
                            zoneModelView.AssociatedPresetAssignmentModelView.HeatSetPoint = oldValue;
                            throw;
                        }
                    }
                }

                break;
            case AssignmentCommandParameterType.CoolSetPoint:
                foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
                    {
                        int oldValue = zoneModelView.AssociatedPresetAssignmentModelView.CoolSetPoint;
                        try
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.CoolSetPoint = (int)value;
                            // Mirrors the heat case: on a single set point zone, the heat set
                            // point follows the new cool value.
                            if (zoneModelView is HVACZoneModelView hvacZoneModelView &&
                                hvacZoneModelView.DoesSupportSingleSetPoint)
                                zoneModelView.AssociatedPresetAssignmentModelView.HeatSetPoint = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.CoolSetPoint = oldValue;
                            throw;
                        }
                    }
                }

                break;
            case AssignmentCommandParameterType.NegativeDelta:
                foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
                    {
                        int oldValue = zoneModelView.AssociatedPresetAssignmentModelView.NegativeDeltaValue;
                        try
                        {
                            // Delta values are written without the single set point coupling that
                            // the set point cases apply.
                            zoneModelView.AssociatedPresetAssignmentModelView.NegativeDeltaValue = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.NegativeDeltaValue = oldValue;
                            throw;
                        }
                    }
                }
                break;
            case AssignmentCommandParameterType.PositiveDelta:
                foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
                    {
                        int oldValue = zoneModelView.AssociatedPresetAssignmentModelView.PositiveDeltaValue;
                        try
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.PositiveDeltaValue = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.PositiveDeltaValue = oldValue;
                            throw;
                        }
                    }
                }
                break;
            case AssignmentCommandParameterType.HvacScheduleState:
                // A reference cast of null yields null, so a null value reaches the check below
                // without throwing. A non-null value of another type throws InvalidCastException.
                var hvacScheduleStateValue = (ParameterValueDisplayObject)value;
                // Returning here, rather than breaking, leaves the method with no zone changed
                // when no schedule state is chosen.
                if (value == null) return;
                foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
                    {
                        HvacScheduleState oldScheduleValue =
                            zoneModelView.AssociatedPresetAssignmentModelView.HvacScheduleStateValue;
                        try
                        {
                            // DisplayValue holds the enum's underlying value, and the cast turns
                            // it back into the schedule state.
                            zoneModelView.AssociatedPresetAssignmentModelView.HvacScheduleStateValue =
                                (HvacScheduleState)hvacScheduleStateValue.DisplayValue;
                        }
                        catch (PreValidationException)
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.HvacScheduleStateValue =
                                oldScheduleValue;
                            throw;
                        }
                    }
                }

                break;
            case AssignmentCommandParameterType.AdjustSetPoints:
                foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    // The hard cast runs only after ControlType is confirmed as HVAC, thanks to
                    // the short-circuit order. It assumes every HVAC zone is an HVACZoneModelView
                    // and throws InvalidCastException otherwise. Zones whose available set point
                    // value is None are skipped, so they keep their flag.
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null &&
                        zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning &&
                        ((HVACZoneModelView)zoneModelView).AvailableSetPointValueForHVACZones !=
                        AvailableSetPointValueForHVACZones.None)
                    {
                        bool oldValue = zoneModelView.AssociatedPresetAssignmentModelView.AdjustSetPoints;
                        try
                        {
                            // The unboxing cast requires a boxed bool; any other value throws
                            // before the zone is changed.
                            zoneModelView.AssociatedPresetAssignmentModelView.AdjustSetPoints = (bool)value;
                        }
                        catch (PreValidationException)
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.AdjustSetPoints = oldValue;
                            throw;
                        }
                    }
                }
                break;
            case AssignmentCommandParameterType.AdjustDeltaValues:
                foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null &&
                        zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning &&
                        ((HVACZoneModelView)zoneModelView).AvailableSetPointValueForHVACZones !=
                        AvailableSetPointValueForHVACZones.None)
                    {
                        bool oldValue = zoneModelView.AssociatedPresetAssignmentModelView.AdjustDeltaValues;
                        try
                        {
                            // Same eligibility as AdjustSetPoints: zones whose available set point
                            // value is None keep their current delta flag.
                            zoneModelView.AssociatedPresetAssignmentModelView.AdjustDeltaValues = (bool)value;
                        }
                        catch (PreValidationException)
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.AdjustDeltaValues = oldValue;
                            throw;
                        }
                    }
                }
                break;
            case AssignmentCommandParameterType.AdjustTarget:
                foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null &&
                        zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning &&
                        ((HVACZoneModelView)zoneModelView).AvailableSetPointValueForHVACZones !=
                        AvailableSetPointValueForHVACZones.None)
                    {
                        bool oldValue = zoneModelView.AssociatedPresetAssignmentModelView.AdjustTarget;
                        try
                        {
                            // Same eligibility rule as the other adjust flags.
                            zoneModelView.AssociatedPresetAssignmentModelView.AdjustTarget = (bool)value;
                        }
                        catch (PreValidationException)
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.AdjustTarget = oldValue;
                            throw;
                        }
                    }
                }
                break;
            case AssignmentCommandParameterType.TargetSetPoint:
                foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    // Unlike the heat and cool cases, the target set point is written only to
                    // zones whose available set point value is not None, and no other set point is
                    // changed with it.
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null &&
                        zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning &&
                        ((HVACZoneModelView)zoneModelView).AvailableSetPointValueForHVACZones !=
                        AvailableSetPointValueForHVACZones.None)
                    {
                        int oldValue = zoneModelView.AssociatedPresetAssignmentModelView.TargetSetPoint;
                        try
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.TargetSetPoint = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.TargetSetPoint =
                                oldValue;
                            throw;
                        }
                    }
                }
                break;
            case AssignmentCommandParameterType.HvacOperatingMode:
                var hvacOperatingModeValue = (ParameterValueDisplayObject)value;
                // As with the schedule state, a null value returns before any zone is visited.
                if (value == null) return;
                foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
                    {
                        HvacOperatingMode oldOperatingModeValue =
                            zoneModelView.AssociatedPresetAssignmentModelView.HvacOperatingModeValue;
                        try
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.HvacOperatingModeValue =
                                (HvacOperatingMode)hvacOperatingModeValue.DisplayValue;
                        }
                        catch (PreValidationException)
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.HvacOperatingModeValue =
                                oldOperatingModeValue;
                            throw;
                        }
                    }
                }

                break;
            case AssignmentCommandParameterType.HvacFanSpeed:
                var hvacFanSpeedValue = (ParameterValueDisplayObject)value;
                // A null fan speed also returns before any zone is visited.
                if (value == null) return;
                foreach (ZoneModelView zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
                    {
                        HvacFanSpeed oldHvacFanSpeedValue =
                            zoneModelView.AssociatedPresetAssignmentModelView.HvacFanSpeedValue;
                        try
                        {
                            // The fan speed enum is recovered from the display object's
                            // DisplayValue in the same way as the schedule state and operating
                            // mode.
                            zoneModelView.AssociatedPresetAssignmentModelView.HvacFanSpeedValue =
                                (HvacFanSpeed)hvacFanSpeedValue.DisplayValue;
                        }
                        catch (PreValidationException)
                        {
                            zoneModelView.AssociatedPresetAssignmentModelView.HvacFanSpeedValue =
                                oldHvacFanSpeedValue;
                            throw;
                        }
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Writes one parameter to one object's linked assignment. Unlike the area-wide method, there
    /// is no HVAC ControlType check, no available set point check, no single set point coupling and
    /// no rollback on PreValidationException.
    /// </summary>
    internal override void UpdateParameterValueOfAssignableObject(
        AssignableObjectModelViewBase assignableObject, object value,
        AssignmentCommandParameterType assignmentCommandParameter)
    {
        // The as cast yields null for any value that is not a ParameterValueDisplayObject, so the
        // enum-based cases below return quietly for such values.
        var parameterValueDisplayObject = value as ParameterValueDisplayObject;
        // Objects with no linked preset assignment are left unchanged for every parameter type.
        if (assignableObject.AssociatedPresetAssignmentModelView == null)
            return;
        switch (assignmentCommandParameter)
        {
            // Lighting-style parameters have no HVAC meaning and are accepted without any change.
            case AssignmentCommandParameterType.None:
                break;
            case AssignmentCommandParameterType.OnOffValue:
                break;
            case AssignmentCommandParameterType.Level:
                break;
            case AssignmentCommandParameterType.LowEndTrim:
                break;
            case AssignmentCommandParameterType.OfDelay:
                break;
            case AssignmentCommandParameterType.OnDelay:
                break;
            case AssignmentCommandParameterType.HeatSetPoint:
                // The unboxing cast requires a boxed int; a boxed long, double or null throws
                // InvalidCastException.
                assignableObject.AssociatedPresetAssignmentModelView.HeatSetPoint = (int)value;
                break;
            case AssignmentCommandParameterType.CoolSetPoint:
                assignableObject.AssociatedPresetAssignmentModelView.CoolSetPoint = (int)value;
                break;
            case AssignmentCommandParameterType.NegativeDelta:
                assignableObject.AssociatedPresetAssignmentModelView.NegativeDeltaValue = (int)value;
                break;
            case AssignmentCommandParameterType.PositiveDelta:
                assignableObject.AssociatedPresetAssignmentModelView.PositiveDeltaValue = (int)value;
                break;
            case AssignmentCommandParameterType.HvacScheduleState:
                // Return and break end the method in the same way here, since nothing follows the
                // switch.
                if (parameterValueDisplayObject == null)
                    return;
                assignableObject.AssociatedPresetAssignmentModelView.HvacScheduleStateValue =
                    (HvacScheduleState)parameterValueDisplayObject.DisplayValue;
                break;
            case AssignmentCommandParameterType.AdjustSetPoints:
                // Requires a boxed bool, as in the area-wide adjust flag cases.
                assignableObject.AssociatedPresetAssignmentModelView.AdjustSetPoints = (bool)value;
                break;
            case AssignmentCommandParameterType.AdjustDeltaValues:
                assignableObject.AssociatedPresetAssignmentModelView.AdjustDeltaValues = (bool)value;
                break;
            case AssignmentCommandParameterType.AdjustTarget:
                assignableObject.AssociatedPresetAssignmentModelView.AdjustTarget = (bool)value;
                break;
            case AssignmentCommandParameterType.TargetSetPoint:
                assignableObject.AssociatedPresetAssignmentModelView.TargetSetPoint = (int)value;
                break;
            case AssignmentCommandParameterType.HvacOperatingMode:
                if (parameterValueDisplayObject == null)
                    return;
                assignableObject.AssociatedPresetAssignmentModelView.HvacOperatingModeValue =
                    (HvacOperatingMode)parameterValueDisplayObject.DisplayValue;
                break;
            case AssignmentCommandParameterType.HvacFanSpeed:
                if (parameterValueDisplayObject == null)
                    return;
                assignableObject.AssociatedPresetAssignmentModelView.HvacFanSpeedValue =
                    (HvacFanSpeed)parameterValueDisplayObject.DisplayValue;
                break;
        }
    }

    /// <summary>
    /// Objects that are not areas are ignored, and the base removal is not called for them.
    /// </summary>
    protected override void RemovePresetAssignmentForLeafAreaInternal(
        AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
    {
        var areaModelView = assignableObjectModelViewBase as AreaModelView;
        if (areaModelView != null)
        {
            // The count drops by the number of descendant HVAC zones. For example, a leaf area
            // with 3 such zones is adjusted by -3 before the base removal runs.
            areaModelView.UpdateTheActiveAssignableObjectCount(
                -areaModelView.DescendantAllHvacZones.Count, AssignObjectType.HVACZone);
            base.RemovePresetAssignmentForLeafAreaInternal(areaModelView, presetModelView);
        }
    }

    /// <summary>
    /// For each assignment of the selected preset that targets an HVAC zone, this links the zone to
    /// it, bumps the owning area's active count by one, and pushes the assignment's values into
    /// that area's summaries. Assignments for other object types or control types are skipped.
    /// </summary>
    protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
    {
        foreach (PresetAssignmentModelView presetAssignment in
                 presetModelView.PresetAssignmentModelViewCollection)
        {
            if (presetAssignment.AssignableObjectModelView is ZoneModelView zoneModelView &&
                zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
            {
                AreaModelView area = zoneModelView.AreaModelView;
                // Linking the assignment here is what makes the zone eligible for the area-wide
                // parameter updates, which skip zones with no linked assignment.
                zoneModelView.AssociatedPresetAssignmentModelView = presetAssignment;
                // The count goes up by one per linked zone, so an area with 2 HVAC zones in this
                // preset ends up 2 higher.
                area.UpdateTheActiveAssignableObjectCount(1, CurrentAssignObjectType);
                if (presetAssignment.AssignmentCommandType == AssignmentCommandType.HVACGoToSystemMode)
                {
                    // Single throws unless exactly one default HVAC GreenOffset parameter matches
                    // both the assignment's GreenOffset value and its command type. A preset
                    // holding a green offset with no matching default entry, or with two, fails
                    // here.
                    ParameterValueDisplayObject greenOffsetParameter =
                        AssignableObjectModelViewBase.GetDefaultListOfParameters(
                                ControlType.HeatingVentilationAirConditioning, AssignmentCommandType.HVACGoToSystemMode)
                            .Single(parameter => parameter.DisplayValue == presetAssignment.GreenOffset && 
                                                 parameter.DisplayObjectCommand == presetAssignment.AssignmentCommandType);
                    area.UpdateGreenOffsetValue(greenOffsetParameter);
                }
                else
                {
                    ControlTypeCommandTypeParameterTypeReference.Instance.GetDisplayParameterStringByDisplayValue(zoneModelView.ControlType,
                        presetAssignment.AssignmentCommandType, presetAssignment.Level);
                    // The schedule state is wrapped in a display object with an empty label and
                    // the enum's int value, the same form the area-wide schedule case reads
                    // through DisplayValue.
                    var hvacSchedule = new ParameterValueDisplayObject("",
                        (int)presetAssignment.HvacScheduleStateValue, presetAssignment.AssignmentCommandType);
                    area.UpdateHvacScheduleStateValue(hvacSchedule);
                    // Only the AdjustSetPoints flag is copied to the area summary here; delta and
                    // target flags are not.
                    area.UpdateAdjustSetPointsValue(presetAssignment.AdjustSetPoints);
                    // Runs once per HVAC assignment in this branch, so an area is refreshed again
                    // for each of its linked zones.
                    area.UpdateValueForAllAreas(AssignmentCommandParameterType.None, AssignObjectType.HVACZone);
                }

                // Fade and delay are copied for both green offset and regular assignments. When
                // several zones share an area, the last assignment processed sets the area's
                // values.
                area.UpdateFadeValue(presetAssignment.Fade);
                area.UpdateDelayValue(presetAssignment.Delay);
            }
        }
    }
}
