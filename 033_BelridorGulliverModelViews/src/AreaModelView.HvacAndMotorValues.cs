/*
 * Keeps tri-state scene values consistent across a tree of areas. Each parameter has a
 * "ForAllAreas" method that recurses down to leaf areas. There the leaf derives its own value from
 * its HVAC zones, motor zones or sensor devices. A matching "NonLeaf" or child-area method then
 * walks up one parent at a time until a root is reached. At each step the parent gets the shared
 * value of its relevant children, or null (or a varying flag for motor direction) when they
 * disagree. A leaf must settle its own value before the upward walk, because each parent step
 * reads the values already stored on its children. The static integration-id helpers set
 * HasIntegrationId-style flags on the members an area exposes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews;

public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>,
    IParentModelViewType<DomainModelView, Domain>, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>,
    ISharedSceneParentModelView
{
    #region Adjust Delta value propagation

    /// <summary>
    /// Upward pass for AdjustDeltaValues, run on a child whose value is already settled. Only
    /// siblings with at least one active single-setpoint HVAC zone are compared with this child's
    /// value; any mismatch gives the parent null, otherwise the parent copies this value. Siblings
    /// without such zones are ignored. Example: A (true, 2 zones), B (false, 0 zones) gives the
    /// parent true. The method reads ParentAreaModelView without a check, so it expects a parent to
    /// exist.
    /// </summary>
    private void UpdateAdjustDeltaValueForAllNonLeafAreas()
    {
        var parentAreaModelView = ParentAreaModelView;

        // The sibling collection includes this area itself, which always matches its own value, so
        // only other siblings can force null.
        if (parentAreaModelView.AreaModelViewCollection.Any(area => area.DescendantActiveSingleSetPointHvacZoneCount > 0 && area.AdjustDeltaValues != AdjustDeltaValues))
        {
            parentAreaModelView.AdjustDeltaValues = null;
        }
        else
        {
            parentAreaModelView.AdjustDeltaValues = AdjustDeltaValues;
        }
        // Recursion climbs from the parent and stops once the parent just updated is a root, so
        // every ancestor up to the root is recomputed.
        if (!parentAreaModelView.IsRoot)
        {
            parentAreaModelView.UpdateAdjustDeltaValueForAllNonLeafAreas();
        }
    }

    #endregion

    #region Adjust Target value propagation

    /// <summary>
    /// Same upward pattern as the adjust-delta pass, applied to AdjustTarget: siblings with no
    /// active single-setpoint HVAC zones are ignored, any disagreement among the rest yields null,
    /// and the walk continues until a root.
    /// </summary>
    private void UpdateAdjustTargetValueForAllNonLeafAreas()
    {
        var parentAreaModelView = ParentAreaModelView;

        if (parentAreaModelView.AreaModelViewCollection.Any(area => area.DescendantActiveSingleSetPointHvacZoneCount > 0 && area.AdjustTarget != AdjustTarget))
        {
            parentAreaModelView.AdjustTarget = null;
        }
        else
        {
            parentAreaModelView.AdjustTarget = AdjustTarget;
        }

        if (!parentAreaModelView.IsRoot)
        {
            parentAreaModelView.UpdateAdjustTargetValueForAllNonLeafAreas();
        }
    }

    #endregion

    #region Target SetPoint value propogation

    /// <summary>
    /// Upward pass for TargetSetPoint. The Where filter keeps only siblings with active
    /// single-setpoint HVAC zones, and those are compared to this area's raw TargetSetPoint with
    /// !=. One mismatch makes the parent null.
    /// </summary>
    private void UpdateTargetSetPointForAllNonLeafAreas()
    {
        var parentAreaModelView = ParentAreaModelView;

        if (parentAreaModelView.AreaModelViewCollection.Where(a => a.DescendantActiveSingleSetPointHvacZoneCount > 0).Any(area => area.TargetSetPoint != TargetSetPoint))
        {
            parentAreaModelView.TargetSetPoint = null;
        }
        else
        {
            parentAreaModelView.TargetSetPoint = TargetSetPoint;
        }
        if (!parentAreaModelView.IsRoot)
        {
            parentAreaModelView.UpdateTargetSetPointForAllNonLeafAreas();
        }
    }

    #endregion
    #region Area scene update delta percentage helpers

    /// <summary>
    /// Updates Zones HVAC Preset's Adjust Delta Value for all the child area under this area.
    /// </summary>
    /// <param name="assignObjectType">The type of control for which the value need to assign</param>
    protected void UpdateAdjustDeltaValueForAllAreas(AssignObjectType assignObjectType)
    {
        // Only a leaf area, when the selected type is HVACZone, computes its own value. Every
        // other case recurses into AreaModelViewCollection, so a leaf asked about another type
        // does nothing unless it has children there.
        if (IsLeaf && assignObjectType == AssignObjectType.HVACZone)
        {
            this.AdjustDeltaValues = false;
            // The first HVAC zone that has a preset assignment seeds the value. With no assigned
            // zone the area stays false, and zones without an assignment never take part in the
            // comparison below.
            var presetAssignmentModelView = this.HVACZonesCollection.FirstOrDefault(zone => zone.AssociatedPresetAssignmentModelView != null);
            if (presetAssignmentModelView != null)
            {
                this.AdjustDeltaValues = presetAssignmentModelView.AssociatedPresetAssignmentModelView.AdjustDeltaValues;
            }
            else
            {
                this.AdjustDeltaValues = false;
            }
            // Any assigned zone whose AdjustDeltaValues differs from the seed makes the area
            // mixed. Example: zones true, true, false give seed true; the third zone differs, so
            // the area becomes null.
            var softZoneWith = this.HVACZonesCollection.FirstOrDefault(zone => zone.AssociatedPresetAssignmentModelView != null && zone.AssociatedPresetAssignmentModelView.AdjustDeltaValues != this.AdjustDeltaValues);
            if (softZoneWith != null)
            {
                this.AdjustDeltaValues = null;
            }

            // The bubble-up runs only after this leaf's value is final, since each parent step
            // reads the value stored here.
            this.UpdateAdjustDeltaValueForAllNonLeafAreas();

        }
        else
        {
            foreach (var areaModelView in this.AreaModelViewCollection)
            {
                areaModelView.UpdateAdjustDeltaValueForAllAreas(assignObjectType);
            }
        }
    }

    #endregion Area scene update delta percentage helpers
    #region Area scene update adjust target value percentage helpers

    /// <summary>
    /// Updates Zones HVAC Preset's Adjust Target Value for all the child area under this area.
    /// </summary>
    /// <param name="assignObjectType">The type of control for which the value need to assign</param>
    protected void UpdateAdjustTargetValueForAllAreas(AssignObjectType assignObjectType)
    {
        // Same leaf-then-parents scheme as the adjust-delta method, but for AdjustTarget: seed
        // from the first assigned HVAC zone, false when none, null when any assigned zone differs.
        if (IsLeaf && assignObjectType == AssignObjectType.HVACZone)
        {
            this.AdjustTarget = false;
            var presetAssignmentModelView = this.HVACZonesCollection.FirstOrDefault(zone => zone.AssociatedPresetAssignmentModelView != null);
            if (presetAssignmentModelView != null)
            {
                this.AdjustTarget = presetAssignmentModelView.AssociatedPresetAssignmentModelView.AdjustTarget;
            }
            else
            {
                this.AdjustTarget = false;
            }
            // Only zones with an assignment are checked. Example: assignments true and true leave
            // true; true and false give null.
            if (this.HVACZonesCollection.Any(zone => zone.AssociatedPresetAssignmentModelView != null && zone.AssociatedPresetAssignmentModelView.AdjustTarget != this.AdjustTarget))
            {
                this.AdjustTarget = null;
            }

            // The parent chain is recomputed from this leaf's settled AdjustTarget.
            this.UpdateAdjustTargetValueForAllNonLeafAreas();
        }
        else
        {
            foreach (var areaModelView in this.AreaModelViewCollection)
            {
                areaModelView.UpdateAdjustTargetValueForAllAreas(assignObjectType);
            }
        }
    }

    #endregion Area scene update adjust target value percentage helpers

    #region Area scene update HVAC target Set Point Value percentage helpers

    /// <summary>
    /// Updates Zones HVAC Preset's Target Set Point Value for all the child area under this area.
    /// </summary>
    /// <param name="assignObjectType">The type of control for which the value need to assign</param>
    public void UpdateTargetSetPointForAllAreas(AssignObjectType assignObjectType)
    {
        // Unlike the flag properties, an area with no assigned HVAC zone ends with a
        // TargetSetPoint of null rather than false.
        if (IsLeaf && assignObjectType == AssignObjectType.HVACZone)
        {
            this.TargetSetPoint = null;
            var presetAssignmentModelView = this.HVACZonesCollection.FirstOrDefault(zone => zone.AssociatedPresetAssignmentModelView != null);
            if (presetAssignmentModelView != null)
            {
                this.TargetSetPoint = presetAssignmentModelView.AssociatedPresetAssignmentModelView.TargetSetPoint;
            }
            else
            {
                this.TargetSetPoint = null;
            }

            // Both sides pass through PresetAssignment.GetTargetSetPointInTemperatureUnit before
            // Equals. Two raw set points count as the same when their converted results are equal,
            // and only a converted mismatch forces null.
            if (this.HVACZonesCollection.Any(zone => zone.AssociatedPresetAssignmentModelView != null && !PresetAssignment.GetTargetSetPointInTemperatureUnit(zone.AssociatedPresetAssignmentModelView.TargetSetPoint).Equals(PresetAssignment.GetTargetSetPointInTemperatureUnit(this.TargetSetPoint))))
            {
                this.TargetSetPoint = null;
            }

            // Starts the upward TargetSetPoint pass once this leaf's value is settled.
            this.UpdateTargetSetPointForAllNonLeafAreas();
        }
        else
        {
            foreach (var areaModelView in this.AreaModelViewCollection)
            {
                areaModelView.UpdateTargetSetPointForAllAreas(assignObjectType);
            }
        }
    }

    #endregion Area scene update target Set Point Value percentage helpers

    #region Sensor Data Logging for AllAreas
    /// <summary>
    /// Evaluates the combined sensor data logging state of the programmable sensor devices
    /// in this area and propagates it to the parent areas.
    /// </summary>
    public void UpdateIsAllSensorDataLoggingEnabledForAllAreas()
    {
        // Starts false. When no device is programmable for sensor mode, the value stays false and
        // no upward pass runs, so ancestors keep whatever they held before.
        this.IsAllSensorDataLoggingEnabled = false;

        var firstAreaLevelSensorDevice = ControlStationSensorModelViewCollection.FirstOrDefault(device => device.IsProgrammableForSensorMode);

        SensorEventHandlerModelView sensorEventHandlerModelView = null;

        if (firstAreaLevelSensorDevice != null)
        {
            // The event handler of the first programmable sensor device seeds the combined state
            // with its IsDataLoggingEnabled.
            sensorEventHandlerModelView = SensorDataLoggingHelper.GetSensorEventHandlerForSensorDevice(firstAreaLevelSensorDevice);

            IsAllSensorDataLoggingEnabled = sensorEventHandlerModelView.IsDataLoggingEnabled;
            // The handler is looked up again for every programmable device. One device whose
            // logging flag differs from the seed makes the area null (mixed).
            if (ControlStationSensorModelViewCollection.Any(device => device.IsProgrammableForSensorMode && SensorDataLoggingHelper.GetSensorEventHandlerForSensorDevice(device).IsDataLoggingEnabled != IsAllSensorDataLoggingEnabled
                ))
            {
                IsAllSensorDataLoggingEnabled = null;
            }
            UpdateIsAllSensorDataLoggingEnabledForAllNonLeafAreas();
        }
    }

    /// <summary>
    /// Upward pass for sensor logging. Siblings count only if HasSensorProgrammableForSensorMode is
    /// true; a disagreeing one makes the parent null, otherwise the parent copies this area's
    /// value. It repeats until a root parent is reached.
    /// </summary>
    protected void UpdateIsAllSensorDataLoggingEnabledForAllNonLeafAreas()
    {
        var parentAreaModelView = this.ParentAreaModelView;


        if (parentAreaModelView.AreaModelViewCollection.Any(area => area.HasSensorProgrammableForSensorMode && area.IsAllSensorDataLoggingEnabled != this.IsAllSensorDataLoggingEnabled))
        {
            parentAreaModelView.IsAllSensorDataLoggingEnabled = null;
        }
        else
        {
            parentAreaModelView.IsAllSensorDataLoggingEnabled = this.IsAllSensorDataLoggingEnabled;
        }

        if (!parentAreaModelView.IsRoot)
        {
            parentAreaModelView.UpdateIsAllSensorDataLoggingEnabledForAllNonLeafAreas();
        }

    }

    /// <summary>
    /// Notifies dependents that the IsAllSensorDataLoggingEnabled property has changed.
    /// </summary>
    public void RefreshIsAllSensorDataLoggingEnabledOnPrevalidationFailure()
    {
        // Leaves the value untouched and only raises the change notification asynchronously at
        // Render priority, so bindings re-read the current IsAllSensorDataLoggingEnabled.
        RaisePropertyChangedEventAsync(nameof(IsAllSensorDataLoggingEnabled), DispatcherPriority.Render);
    }

    #endregion


    /// <summary>
    /// The base implementation always reads false and ignores writes; being virtual, derived area
    /// types can replace both.
    /// </summary>
    public virtual bool? IsSelectedForExtractingDaliParameter
    {
        get => false;
        set {}
    }

    #region MotorDirection

    /// <summary>
    /// Puts the area in the start state for a motor-direction fold: Stop with the varying flag set.
    /// UpdateMotorDirectionValue clears the flag on the first non-Stop value, so an area that
    /// receives no non-Stop value stays Stop and varying.
    /// </summary>
    private void ResetMotorDirectionValue()
    {
        IsVaryingMotorDirectionValue = true;
        MotorDirectionValue = AssignmentCommandType.Stop;
    }

    /// <summary>
    /// Motor direction rolls up differently from the other values. The parent is reset and then
    /// rebuilt from all its children, not just compared against this child. Example: children Raise
    /// and Lower, both not varying: the first sets Raise with varying false, and the second
    /// differs, so varying becomes true.
    /// </summary>
    private void UpdateMotorDirectionValueForAllChildAreas()
    {
        var parentAreaModelView = ParentAreaModelView;
        //resetting to Default(Stop)
        parentAreaModelView.ResetMotorDirectionValue();
        // Each child's direction is folded in with the same rule a leaf uses for its zones.
        foreach (var areaModelView in parentAreaModelView.AreaModelViewCollection)
        {
            //updating
            parentAreaModelView.UpdateMotorDirectionValue(areaModelView.MotorDirectionValue);
            //evaluating
            if (areaModelView.IsVaryingMotorDirectionValue && areaModelView.MotorDirectionValue != AssignmentCommandType.Stop && (!parentAreaModelView.IsVaryingMotorDirectionValue))
            {
                parentAreaModelView.IsVaryingMotorDirectionValue = true;
            }
        }
        //recursive call
        if (!parentAreaModelView.IsRoot)
        {
            // Continues upward until the parent just rebuilt is a root.
            parentAreaModelView.UpdateMotorDirectionValueForAllChildAreas();
        }
    }

    /// <summary>
    /// Updates Zones Scene AssignmentCommand's MotorDirection for all the child area under this area.
    /// </summary>
    /// <param name="assignObjectType">The type of control for which the value need to assign</param>
    private void UpdateMotorDirectionValueForAllAreas(AssignObjectType assignObjectType)
    {
        // Only a leaf with the Zone assign type recomputes its direction; any other area forwards
        // the call to its child areas.
        if (IsLeaf && assignObjectType == AssignObjectType.Zone)
        {
            // Reset must come first, so that the fold starts from Stop and does not mix in the
            // previous direction.
            this.ResetMotorDirectionValue();
            this.UpdateMotorDirectionValueForAreaFromZoneModelViewCollection();
            this.UpdateMotorDirectionValueForAllChildAreas();
        }
        else
        {
            foreach (var areaModelView in this.AreaModelViewCollection)
            {
                areaModelView.UpdateMotorDirectionValueForAllAreas(assignObjectType);
            }
        }

    }

    /// <summary>
    /// Updates the motor direction of this area from the motor zones' scene assignments.
    /// </summary>
    private void UpdateMotorDirectionValueForAreaFromZoneModelViewCollection()
    {
        // Only zones with an assignment, a Motor control type and a MotorLimit command group are
        // folded; all other zones are ignored.
        foreach (ZoneModelView zoneModelView in this.ZoneModelViewCollection)
        {
            if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.Motor && zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandGroup == AssignmentCommandGroup.MotorLimit)
            {
                this.UpdateMotorDirectionValue(zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType);
            }
        }
    }

    /// <summary>
    /// Empty in the base class; virtual, so derived area types can supply the behaviour.
    /// </summary>
    internal virtual void SetIsSelectedForExtractingDaliParameterForChild(bool? value)
    { }
 
    internal virtual void SetIsSelectedForExtractingDaliParameterForParent(bool? value)
    { }

    #endregion MotorDirection


    #region AreaScene

    /// <summary>
    /// Walks every entry of ChildLeafAreaModelViewList and calls each per-property NonLeafArea
    /// update with that leaf. For motor direction that call folds the leaf into this area; nothing
    /// here resets this area's values before the loop.
    /// </summary>
    public void UpdateAllParametersOfChildLeafAreas()
    {
        foreach (AreaModelView childLeafArea in ChildLeafAreaModelViewList)
        {
            UpdateLevelValueForNonLeafArea(childLeafArea);
            UpdateSwitchedLevelValueForNonLeafArea(childLeafArea);
            UpdateColorLevelValueForNonLeafArea(childLeafArea);
            UpdateColorTempLevelValueForNonLeafArea(childLeafArea);
            UpdateDelayValueForNonLeafArea(childLeafArea);
            UpdateFadeValueForNonLeafArea(childLeafArea);
            UpdateHeatSetPointValueForNonLeafArea(childLeafArea);
            UpdateCoolSetPointValueForNonLeafArea(childLeafArea); 
            UpdateHvacScheduleStateValueForNonLeafArea(childLeafArea);
            UpdateAdjustSetpointsValueForNonLeafArea(childLeafArea);
            UpdateTrimValueForNonLeafArea(childLeafArea);
            UpdateGreenOffsetValueForNonLeafArea(childLeafArea);
            UpdateHvacScheduleStateValueForNonLeafArea(childLeafArea); 
            UpdateAdjustSetpointsValueForNonLeafArea(childLeafArea);
            UpdateMotorDirectionValueForNonLeafArea(childLeafArea);
            UpdateLockedLevelValueForNonLeafArea(childLeafArea);
        }
    }

    /// <summary>
    /// Updates all the area scene properties for all the child area under this area.
    /// </summary>
    /// <param name="selectedAssignObjectType">The type of control for which the value need to assign</param>
    public void UpdateAllPropertiesForAllAreas(AssignObjectType selectedAssignObjectType)
    {
        // HVACZone selects the set-point family of roll-ups; every other type selects level, fade,
        // delay, trim, motor and chroma. GreenOffset is refreshed in both branches.
        if (selectedAssignObjectType == AssignObjectType.HVACZone)
        {
            UpdateHeatSetPointValueForAllAreas(selectedAssignObjectType);
            UpdateCoolSetPointValueForAllAreas(selectedAssignObjectType);
            UpdateHvacScheduleStateValueForAllAreas(selectedAssignObjectType);
            UpdateAdjustSetPointsValueForAllAreas(selectedAssignObjectType);
            UpdateGreenOffsetValueForAllAreas(selectedAssignObjectType);
        }
        else
        {
            UpdateLevelValueForAllAreas(selectedAssignObjectType);
            UpdateLockedLevelValueForAllAreas(selectedAssignObjectType);
            UpdateFadeValueForAllAreas(selectedAssignObjectType);
            UpdateDelayValueForAllAreas(selectedAssignObjectType);
            UpdateTrimValueForAllAreas(selectedAssignObjectType);
            UpdateGreenOffsetValueForAllAreas(selectedAssignObjectType);
            UpdateMotorDirectionValueForAllAreas(selectedAssignObjectType);
            UpdateChromaPropertiesForAllAreas(selectedAssignObjectType);
        }
    }

    #region Update scene HVACZone properties for all the child area under area
    /// <summary>
    /// Update Adjust set points value for all the child area under this area
    /// </summary>
    /// <param name="assignObjectType">The type of control for which the value need to assign</param>
    protected void UpdateAdjustSetPointsValueForAllAreas(AssignObjectType assignObjectType)
    {
        // A leaf first resets and then rebuilds its adjust-setpoints value from its zones, then
        // pushes it up the parent chain; non-leaf areas forward the call downward.
        if (IsLeaf && assignObjectType == AssignObjectType.HVACZone)
        {
            ResetAdjustSetPointsValue();
            UpdateAdjustSetpointsValueForAreaFromZoneModelViewCollection();
            this.UpdateAdjustSetpointsValueForAllNonLeafAreas();
            
        }
        else
        {
            foreach (var areaModelView in this.AreaModelViewCollection)
            {
                areaModelView.UpdateAdjustSetPointsValueForAllAreas(assignObjectType);
            }
        }
    }
    #endregion Update scene HVACZone properties for all the child area under area

    /// <summary>
    /// Update MotorDirectionValue for area scene data non leaf property(this)
    /// </summary>
    /// <param name="leafAreaModelView">LeafAreaModelView</param>
    private void UpdateMotorDirectionValueForNonLeafArea(AreaModelView leafAreaModelView)
    {
        // Folds one leaf into this area. The leaf's varying flag is adopted only when this area is
        // not already varying and the leaf holds a non-Stop direction. Example: this Raise not
        // varying, leaf Raise varying, gives this area varying.
        this.UpdateMotorDirectionValue(leafAreaModelView.MotorDirectionValue);
        if (!this.IsVaryingMotorDirectionValue && leafAreaModelView.MotorDirectionValue != AssignmentCommandType.Stop)
        {
            this.IsVaryingMotorDirectionValue = leafAreaModelView.IsVaryingMotorDirectionValue;
        }
    }

    /// <summary>
    /// Fold rule for a direction. Stop input changes nothing. The first non-Stop value on a Stop
    /// area is taken and clears varying. A different non-Stop value sets varying but keeps the
    /// first value. Example: Stop, then Raise (varying false), then Lower (still Raise, varying
    /// true).
    /// </summary>
    public void UpdateMotorDirectionValue(AssignmentCommandType motorDirectionCommandType)
    {
        if (motorDirectionCommandType != AssignmentCommandType.Stop)
        {
            if (this.MotorDirectionValue == AssignmentCommandType.Stop)
            {
                this.MotorDirectionValue = motorDirectionCommandType;
                this.IsVaryingMotorDirectionValue = false;
            }
            else if (this.MotorDirectionValue != motorDirectionCommandType)
            {
                this.IsVaryingMotorDirectionValue = true;
            }
        }
    }

    /// <summary>
    /// Updates all the area scene properties for all the child area under this area based on its cammand type.
    /// </summary>
    /// <param name="assignmentCommandType">Value to be updated for the selected assignment command type.</param>
    /// <param name="selectedAssignObjectType">Type of assignment type it is.</param>
    public void UpdateValueForAllAreas(AssignmentCommandParameterType assignmentCommandType, AssignObjectType selectedAssignObjectType)
    {
        // Routes a parameter type to its roll-ups. Some types refresh two values, such as
        // LevelAndDelay and SwitchedLevel (level plus delay) or LockedLevel (level plus locked
        // level). There is no default branch, so an enum value not listed here does nothing.
        switch (assignmentCommandType)
        {
            case AssignmentCommandParameterType.Level:
                UpdateLevelValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.Fade:
                UpdateFadeValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.Delay:
                UpdateDelayValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.LevelAndDelay:
            case AssignmentCommandParameterType.SwitchedLevel:
                UpdateLevelValueForAllAreas(selectedAssignObjectType);
                UpdateDelayValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.NegativeDelta:
                UpdateNegativeDeltaValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.HeatSetPoint:
                UpdateHeatSetPointValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.PositiveDelta:
                UpdatePositiveDeltaValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.CoolSetPoint:
                UpdateCoolSetPointValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.HvacScheduleState:
                UpdateHvacScheduleStateValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.AdjustSetPoints:
                UpdateAdjustSetPointsValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.AdjustDelta:
                UpdateAdjustDeltaValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.Trim:
                UpdateTrimValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.GreenOffset:
                UpdateGreenOffsetValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.LockedLevel:
                UpdateLevelValueForAllAreas(selectedAssignObjectType);
                UpdateLockedLevelValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.AdjustTarget:
                UpdateAdjustTargetValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.TargetSetPoint:
                UpdateTargetSetPointForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.CIE1931X:
                UpdateCIE1931XForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.CIE1931Y:
                UpdateCIE1931YForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.Vibrancy:
                UpdateVibrancyForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.ColorSwatchTemplateID:
                UpdateColorSwatchTemplateIDForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.AutoVibrancy:
                UpdateAutoVibrancyForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.WarmDimCurveId:
                UpdateWarmDimCurveIdForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.NaturalShowSceneIndex:
                UpdateNaturalShowObjectIdForAllAreas(selectedAssignObjectType);
                UpdateLevelValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.KaleidoDisplayCommand:
                UpdateKaleidoDisplayIDForAllAreas(selectedAssignObjectType);
                UpdateLevelValueForAllAreas(selectedAssignObjectType);
                break;
            case AssignmentCommandParameterType.CCT:
                UpdateCCTForAllAreas(selectedAssignObjectType);
                break;
            // These command and colour-space types have no area roll-up here and return without
            // changes.
            case AssignmentCommandParameterType.XYNone:
            case AssignmentCommandParameterType.OnCommand:
            case AssignmentCommandParameterType.OffCommand:
            case AssignmentCommandParameterType.ToggleCommand:
            case AssignmentCommandParameterType.ColorPulseCommand:
            case AssignmentCommandParameterType.StartRaisingCommand:
            case AssignmentCommandParameterType.StartLoweringCommand:
            case AssignmentCommandParameterType.StopCommand:
            case AssignmentCommandParameterType.PulseRaiseLowerCommand:
            case AssignmentCommandParameterType.PulseCloseCommand:
            case AssignmentCommandParameterType.PulseOpenCommand:
            case AssignmentCommandParameterType.StartRaisingColorTmpCommand:
            case AssignmentCommandParameterType.StartLoweringColorTmpCommand:
            case AssignmentCommandParameterType.PulseColorTmpCommand:
            case AssignmentCommandParameterType.ColorLevel:
            case AssignmentCommandParameterType.CIExyY:
            case AssignmentCommandParameterType.CIEuvY:
            case AssignmentCommandParameterType.RGB:
            case AssignmentCommandParameterType.HSL:
            case AssignmentCommandParameterType.Monochromatic:
            case AssignmentCommandParameterType.RaiseLowerCommand:
            case AssignmentCommandParameterType.WarmDimCurveIndex: 
                break;
            // None refreshes the whole family for the object type. Its HVAC set also includes
            // positive and negative delta, adjust delta, target set point and adjust target, which
            // UpdateAllPropertiesForAllAreas does not call.
            case AssignmentCommandParameterType.None:
                if (selectedAssignObjectType == AssignObjectType.HVACZone)
                {
                    UpdatePositiveDeltaValueForAllAreas(selectedAssignObjectType);
                    UpdateNegativeDeltaValueForAllAreas(selectedAssignObjectType);
                    UpdateHeatSetPointValueForAllAreas(selectedAssignObjectType);
                    UpdateCoolSetPointValueForAllAreas(selectedAssignObjectType);
                    UpdateHvacScheduleStateValueForAllAreas(selectedAssignObjectType);
                    UpdateAdjustDeltaValueForAllAreas(selectedAssignObjectType);
                    UpdateTargetSetPointForAllAreas(selectedAssignObjectType);
                    UpdateAdjustTargetValueForAllAreas(selectedAssignObjectType);
                    UpdateAdjustSetPointsValueForAllAreas(selectedAssignObjectType);
                }
                else
                {
                    UpdateLevelValueForAllAreas(selectedAssignObjectType);
                    UpdateFadeValueForAllAreas(selectedAssignObjectType);
                    UpdateDelayValueForAllAreas(selectedAssignObjectType);
                    UpdateLockedLevelValueForAllAreas(selectedAssignObjectType);
                    UpdateTrimValueForAllAreas(selectedAssignObjectType);
                    UpdateGreenOffsetValueForAllAreas(selectedAssignObjectType);
                    UpdateMotorDirectionValueForAllAreas(selectedAssignObjectType);
                    UpdateChromaPropertiesForAllAreas(selectedAssignObjectType);
                }
                break;
        }
    }

    #endregion AreaScene

    #region Environment based rule engine results

    /// <summary>
    /// Defines that object's representative model view possess integration id or not
    /// </summary>
    /// <param name="objectType">Area/Zone/IsLeaf</param>
    public virtual void ResetIntegrationId(ObjectType objectType)
    {
    }

     /// <summary>
    /// Assign specific value to the IntegrationId property for areas, devices etc.
    /// </summary>
    /// <param name="objectType">Area/Zone/IsLeaf</param>
    public virtual void ResetIntegrationId(ObjectType objectType, bool value)
    {

    }

    /// <summary>
    /// Updates the IntegrationId of leaf area.
    /// </summary>
    /// <param name="areaModelView">AreaModelView</param>
    /// <param name="value">bool</param>
    private static void ResetIntegrationIdForLeafAreas(AreaModelView areaModelView, bool value)
    {
        // Both integration flags of the area itself receive the same value.
        areaModelView.IsIntegrationIdExists = value;
        areaModelView.HasIntegrationId = value;
    }

    private static void ResetIntegrationIdForShadeGroup(AreaModelView areaModelView, bool value)
    {
        // Applies only to leaf areas. For a non-leaf area nothing is changed, even if it has
        // descendant shade groups.
        if (areaModelView.IsLeaf)
        {
            foreach (ShadeGroupModelView shadeGroupModelView in areaModelView.DescendantShadeGroupsCollection)
            {
                shadeGroupModelView.HasIntegrationId = value;
                // Each group's shades are set to the same value as the group.
                ResetIntegrationIdForAllShadesInShadeGroup(shadeGroupModelView, value);
            }
        }
    }

    private static void ResetIntegrationIdForDevices(AreaModelView areaModelView, bool value)
    {
        foreach (DeviceModelViewBase deviceModelView in areaModelView.DeviceModelViewCollection)
        {
            // Setting true reaches every integrable device. Clearing reaches only devices that
            // also report CanRemoveIntegrationId, and devices that are not integrable are never
            // touched.
            if (value || deviceModelView.CanRemoveIntegrationId)
            {
                if (deviceModelView.IsIntegrableDevice)
                {
                    deviceModelView.HasIntegrationId = value;
                }
            }
        }
    }

    private static void ResetIntegrationIdForZones(AreaModelView areaModelView, bool exclude)
    {
        // The descendant zones are iterated as a non-generic IEnumerable, and each element is cast
        // to ZoneModelView. The flag is inverted here: passing true for exclude clears every
        // zone's HasIntegrationId.
        foreach (ZoneModelView zoneModelView in (IEnumerable)areaModelView.DescendantOnlyZones)
        {
            zoneModelView.HasIntegrationId = !exclude;
        }
    }

    private static void ResetIntegrationIdForAreaScene(AreaModelView areaModelView, bool exclude)
    {
        foreach (SceneModelView sceneModelView in (IEnumerable)areaModelView.DescendantAreaScenes)
        {
            // Each descendant area scene takes the parameter as given, with no inversion, and is
            // cast to SceneModelView inside the foreach.
            sceneModelView.HasIntegrationId = exclude;
        }
    }

    /// <summary>
    /// Reset if the partition wall has integration id or not
    /// </summary>
    private static void ResetIntegrationIdForPartitionWalls(AreaModelView areaModelView, bool exclude)
    {
        foreach (var partitionWallModelView in areaModelView.PartitionWallModelViewCollection)
        {
            // Every partition wall in the area takes the parameter value directly.
            partitionWallModelView.HasIntegrationId = exclude;
        }
    }

    protected static void ResetIntegrationIdForThermostatModeComponent(AreaModelView areaModelView, bool value)
    {
        foreach (var sensorEventHandlerModelView in areaModelView.SensorModeManagerCollection)
        {
            // Every entry of SensorModeManagerCollection receives the same value, with no per-item
            // condition.
            sensorEventHandlerModelView.HasIntegrationId = value;
        }
    }

    #endregion Environment based rule engine results
}
