/*
 * Clears and combines scene settings across a tree of areas, where each area holds one value per
 * setting and an IsVarying flag for it. Reset methods set the value to null and the flag to true.
 * Update methods fold one incoming value in: the first non-null value is kept, and a later one
 * that differs marks the setting as varying. The ...ForAllNonLeafAreas walkers climb from an area
 * through ParentAreaModelView, reset that parent, refold every child area's value and flag into
 * it, and repeat up to the root. Children must therefore be current before their parent is
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews.Collections;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This class represent the Model View class for the Area domain object.
    /// It consists of the properties and methods to manipulate the data of the Area.
    /// </summary>
    public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>, IParentModelViewType<DomainModelView, Domain>, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>, ISharedSceneParentModelView 
    {
        #region Update Value Functions

        /// <summary>
        /// Resets all value in the entire tree
        /// </summary>
        public void ResetAllDescendantValues()
        {
            // Leaves the area blank for a fresh pass. Every combined value becomes null and every
            // varying flag true until update methods fold new values in. The zone layer collection
            // clears its own descendants.
            AssociatedPresetAssignmentModelView = null;
            ResetLevelValue();
            ResetMotorDirectionValue();
            ResetCoolSetPointValue();
            ResetFadeValue();
            ResetGreenOffsetValue();
            ZoneLayerModelViewCollection.ResetAllZoneLayerDescendantValues();

            // These counts are read by
            // UpdateAssignLoadTypeForCurrentAreaFromZoneModelViewCollection. With a count of zero,
            // every matching zone contributes to the load type, not only the zones that carry a
            // preset assignment.
            DescendantActiveZoneObjectCount = 0;
            DescendantActiveContactClosuresZoneObjectCount = 0;
            DescendantActiveFanLoadZoneObjectCount = 0;
            DescendantActiveMotorLoadZoneObjectCount = 0;
            DescendantActiveShadeGroupCount = 0;
            DescendantActiveNLOProgrammedShadeGroupCount = 0;
            DescendantActiveHvacZoneObjectCount = 0;
            DescendantActiveControlThirdPartyDeviceCount = 0;
            DescendantActiveSensorAssociationCount = 0;
            DescendantActiveNLOAreasCount = 0;
            DescendantActiveControlDeviceCount = 0;
            DescendantActivePartitionWallCount = 0;
            DescendantActiveDMXIntegrationZoneObjectCount = 0;
            DescendantActiveHyperionStateCount = 0;
            DescendantActiveDimmingDaylightingAreasCount = 0;
            DescendantActiveReceptacleZoneObjectCount = 0;
            DescendantActiveSpectrumZoneCount = 0;
            // Only the Hyperion state and mode counts get an explicit property-changed
            // notification in this method.
            RaisePropertyChangedEvent("DescendantActiveHyperionStateCount");
            DescendantActiveHyperionModeCount = 0;
            RaisePropertyChangedEvent("DescendantActiveHyperionModeCount");

            ResetHeatSetPointValue();
            ResetHvacScheduleStateValue();
            // Clears the adjust flags, the target and both deltas before ResetAdjustSetPointsValue
            // runs, so the adjust set point state starts empty.
            AdjustDeltaValues = false;
            AdjustTarget = false;
            TargetSetPoint = null;
            NegativeDeltaValue = null;
            PositiveDeltaValue = null;
            ResetAdjustSetPointsValue();
            ResetOccupiedLevelValue();
            ResetUnoccupiedLevelValue();
            ResetDelayValue();
            ResetTrimValue();
            ResetAdjustSetPointsValue();
            ResetHvacScheduleStateValue();
            ResetHyperionStateValue();
            ResetHyperionModeValue();
            ResetChromaProperties();
            ResetLockedLevelValue();
        }

        /// <summary>
        /// Update the Delay parameter of all the non-leaf Areas,
        /// </summary>
        /// <param name="delayParameter">Delay parameter value that need to be update in all ancestor non-leaf Areas</param>
        public void UpdateDelayValue(int? delayParameter)
        {
            // Fold rule shared by most update methods. A null input is ignored. The first non-null
            // value is stored and clears the flag. A later differing value only sets the flag, and
            // the stored value stays. Example after a reset: folding 5 gives 5 and not varying;
            // folding 5 again changes nothing; folding 8 keeps 5 and sets varying; folding null
            // changes nothing.
            if (DelayValue == null)
            {
                if (delayParameter != null)
                {
                    DelayValue = delayParameter;
                    IsVaryingDelayValue = false;
                }
            }
            else
            {
                if (delayParameter != null)
                {
                    // Compares two nullable ints; both are non-null at this point, so this is a
                    // plain value comparison.
                    if (DelayValue != delayParameter)
                    {
                        IsVaryingDelayValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// Update Delay value for all areas - virtual method to be implemented by derived classes
        /// </summary>
        /// <param name="assignObjectType">Object type to identify which presets should be considered while refreshing the delay values</param>
        public virtual void UpdateDelayValueForAllAreas(AssignObjectType assignObjectType) 
        {
        }

        /// <summary>
        /// Updates the Delay parameter for Non-Leaf Area.
        /// </summary>
        /// <param name="leafAreaModelView"></param>
        public void UpdateDelayValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // Folds a child area's combined delay into this area. If the parent still looks
            // uniform and the child has a value, the parent copies the child's own flag. Example:
            // a child showing 5 but varying (its own children hold 5 and 7) folded into an empty
            // parent gives 5 from UpdateDelayValue, then the flag true.
            UpdateDelayValue(leafAreaModelView.DelayValue);

            if (IsVaryingDelayValue == false)
            {
                if (leafAreaModelView.DelayValue != null)
                {
                    IsVaryingDelayValue = leafAreaModelView.IsVaryingDelayValue;
                }
            }
        }

        /// <summary>
        /// Update the Delay parameter of all the non-leaf Areas.
        /// </summary>
        public void UpdateDelayValueForAllNonLeafAreas()
        {
            // The local named childArea is this area's parent. Each pass resets it, refolds all of
            // its child areas, then calls itself on it, so every ancestor up to and including the
            // root is rebuilt. The calling area needs a parent.
            AreaModelView childArea = this.ParentAreaModelView;
            childArea.ResetDelayValue();
            foreach (AreaModelView leafArea in childArea.AreaModelViewCollection)
            {
                childArea.UpdateDelayValueForNonLeafArea(leafArea);
            }
            // The root has already been reset and refolded at this point; returning here ends the
            // climb.
            if (childArea.IsRoot)
            {
                return;
            }
            else
            {
                childArea.UpdateDelayValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Updates the Non leaf Occupied Level value in the Parent.
        /// </summary>
        /// <param name="nonLeafArea">The non leaf area.</param>
        private void UpdateOccupiedLevelValueForNonLeafAreas(AreaModelView nonLeafArea)
        {
            // Same fold-then-inherit pattern as the delay, for the occupied level. This area ends
            // up varying when the children's values differ or when any child that has a value is
            // itself varying.
            UpdateOccupiedLevel(nonLeafArea.OccupiedLevelValue);
            if (IsVaryingOccupiedLevel == false)
            {
                if (nonLeafArea.OccupiedLevelValue != null)
                {
                    IsVaryingOccupiedLevel = nonLeafArea.IsVaryingOccupiedLevel;
                }
            }
        }

        /// <summary>
        /// Reset Green Offset value
        /// </summary>
        public void ResetGreenOffsetValue()
        {
            // Varying stays true until UpdateGreenOffsetValue stores a first non-null value.
            IsVaryingGreenOffsetValue = true;
            GreenOffsetValue = null;
        }

        /// <summary>
        /// Update Green Offset Parameter of all Non leaf Areas.
        /// </summary>
        protected void UpdateGreenOffsetValueForAllNonLeafAreas()
        {
            // Green offset version of the upward walk. It rebuilds the parent from its child areas
            // and recurses until the root has been rebuilt.
            AreaModelView childArea = this.ParentAreaModelView;
            childArea.ResetGreenOffsetValue();
            foreach (AreaModelView leafArea in childArea.AreaModelViewCollection)
            {
                childArea.UpdateGreenOffsetValueForNonLeafArea(leafArea);
            }
            if (childArea.IsRoot)
            {
                return;
            }
            else
            {
                childArea.UpdateGreenOffsetValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Update Green Offset Value
        /// </summary>
        /// <param name="greenOffsetValueParameter">New Green Offset Value</param>
        public void UpdateGreenOffsetValue(ParameterValueDisplayObject greenOffsetValueParameter)
        {
            // Equality here means the same DisplayValue and the same DisplayObjectCommand. Two
            // distinct objects with matching pairs do not mark the setting as varying.
            if (GreenOffsetValue == null)
            {
                if (greenOffsetValueParameter != null)
                {
                    GreenOffsetValue = greenOffsetValueParameter;
                    IsVaryingGreenOffsetValue = false;
                }
            }
            else
            {
                if (greenOffsetValueParameter != null)
                {
                    if (GreenOffsetValue.DisplayValue != greenOffsetValueParameter.DisplayValue ||
                        GreenOffsetValue.DisplayObjectCommand != greenOffsetValueParameter.DisplayObjectCommand)
                    {
                        IsVaryingGreenOffsetValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// Update Green Offset value for all the areas
        /// </summary>
        /// <param name="assignObjectType">Object type to identify which presets should be considered while refreshing the green offset values</param>
        protected void UpdateGreenOffsetValueForAllAreas(AssignObjectType assignObjectType)
        {
            // Descends the whole tree. Only leaves with the GreenMode object type rebuild their
            // offset from their zones and then climb to refresh every ancestor. Each qualifying
            // leaf triggers its own climb, so ancestors are recomputed repeatedly and end up
            // reflecting all children after the last leaf. Other object types only recurse.
            if (IsLeaf && assignObjectType == AssignObjectType.GreenMode)
            {
                ResetGreenOffsetValue();//reset green offset
                UpdateGreenOffsetValueForAreaFromZoneModelViewCollection();
                UpdateGreenOffsetValueForAllNonLeafAreas();
            }

            // Recursion runs even below leaves; with an empty child collection it simply does
            // nothing.
            foreach (AreaModelView area in this.AreaModelViewCollection)
            {
                area.UpdateGreenOffsetValueForAllAreas(assignObjectType);
            }
        }

        /// <summary>
        /// Update Green Offset ofr the Leaf Area from the Zone Model View Collection
        /// </summary>
        private void UpdateGreenOffsetValueForAreaFromZoneModelViewCollection()
        {
            // Only GreenErl zones whose assignment uses the Level command contribute. Each one is
            // wrapped in a ParameterValueDisplayObject built from the GreenOffset's text, the
            // GreenOffset itself and the command type, then folded with the DisplayValue and
            // command comparison.
            foreach (ZoneModelView zone in this.ZoneModelViewCollection)
            {
                if (zone.AssociatedPresetAssignmentModelView != null && zone.ControlType == ControlType.GreenErl && zone.AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.Level)
                {
                    ParameterValueDisplayObject greenOffsetValue = new ParameterValueDisplayObject(zone.AssociatedPresetAssignmentModelView.GreenOffset.ToString(), zone.AssociatedPresetAssignmentModelView.GreenOffset, zone.AssociatedPresetAssignmentModelView.AssignmentCommandType);
                    UpdateGreenOffsetValue(greenOffsetValue);
                }
            }
        }

        /// <summary>
        /// Updates the Green Offset value for Non leaf area.
        /// </summary>
        /// <param name="leafAreaModelView">The leaf area model view.</param>
        public void UpdateGreenOffsetValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // Folds a child area's green offset, then inherits the child's varying flag if this
            // area still looks uniform and the child holds a value.
            UpdateGreenOffsetValue(leafAreaModelView.GreenOffsetValue);

            if (IsVaryingGreenOffsetValue == false)
            {
                if (leafAreaModelView.GreenOffsetValue != null)
                {
                    IsVaryingGreenOffsetValue = leafAreaModelView.IsVaryingGreenOffsetValue;
                }
            }
        }

        /// <summary>
        /// Reset the Locked Level value.
        /// </summary>
        protected void ResetLockedLevelValue()
        {
            // Locked, restore and switched restore levels are cleared together because
            // UpdateLockedLevelValueForNonLeafArea rebuilds all three from each child.
            IsVaryingLockedLevelValue = true;
            LockedLevelValue = null;
            IsVaryingRestoreLevelValue = true;
            RestoreLevelValue = null;
            IsVaryingRestoreLevelForSwitchedLoads = true;
            RestoreLevelValueForSwitchedLoads = null;
        }

        /// <summary>
        /// Update locked level, varient flag for light zone
        /// </summary>
        /// <param name="lockedLevelParameter"></param>
        /// <param name="isSwitchedZone"></param>
        public void UpdateLockedLevelValue(ParameterValueDisplayObject lockedLevelParameter, bool isSwitchedZone)
        {            
            // One parameter feeds two settings. It is always folded into the locked level, and
            // also into either the switched-load restore level or the normal restore level, chosen
            // by isSwitchedZone.
            UpdateLockedLevelValue(lockedLevelParameter);
            if (isSwitchedZone)
            {
                UpdateRestoreSwitchedLevelValue(lockedLevelParameter);
            }
            else
            {
                UpdateRestoreLevelValue(lockedLevelParameter);
            }
        }

        /// <summary>
        /// Updates the Locked Level Value and the Variation flag. Need to call the method when new Locked Level Parameter Object
        /// is received
        /// </summary>
        /// <param name="lockedLevelParameter"></param>
        public void UpdateLockedLevelValue(ParameterValueDisplayObject lockedLevelParameter)
        {
            if (LockedLevelValue == null)
            {
                if (lockedLevelParameter != null)
                {
                    LockedLevelValue = lockedLevelParameter;
                    IsVaryingLockedLevelValue = false;
                }
            }
            else
            {
                if (lockedLevelParameter != null)
                {
                    // Sameness is decided by ParameterValueDisplayObject.Equals, not by the
                    // display value alone.
                    if (!LockedLevelValue.Equals(lockedLevelParameter))
                    {
                        IsVaryingLockedLevelValue = true;
                    }
                }
            }
        }
        /// <summary>
        /// Updates the Level Value and the Variation flag. Need to call the method when new Level Parameter Object
        /// is received
        /// </summary>
        /// <param name="lockedLevelParameter">Restore Level Value</param>
        public void UpdateRestoreLevelValue(ParameterValueDisplayObject lockedLevelParameter)
        {
            if (RestoreLevelValue == null)
            {
                if (lockedLevelParameter != null)
                {
                    RestoreLevelValue = lockedLevelParameter;
                    // The first restore value is marked as varying whenever a LevelValue is
                    // already present, and as uniform only when no level is set. Example:
                    // LevelValue null gives false; LevelValue set gives true.
                    IsVaryingRestoreLevelValue = (LevelValue != null);
                }
            }
            else
            {
                if (lockedLevelParameter != null)
                {
                    if (!RestoreLevelValue.Equals(lockedLevelParameter))
                    {
                        IsVaryingRestoreLevelValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the Level Value and the Variation flag. Need to call the method when new Level Parameter Object
        /// is received
        /// </summary>
        /// <param name="lockedLevelParameter">Restore Level Value For Switched Loads</param>
        public void UpdateRestoreSwitchedLevelValue(ParameterValueDisplayObject lockedLevelParameter)
        {
            if (RestoreLevelValueForSwitchedLoads == null)
            {
                if (lockedLevelParameter != null)
                {
                    RestoreLevelValueForSwitchedLoads = lockedLevelParameter;
                    // Same rule as the normal restore level, but keyed on SwitchedLevelValue, so
                    // switched loads are judged against the switched level.
                    IsVaryingRestoreLevelForSwitchedLoads = (SwitchedLevelValue != null);
                }
            }
            else
            {
                if (lockedLevelParameter != null)
                {
                    if (!RestoreLevelValueForSwitchedLoads.Equals(lockedLevelParameter))
                    {
                        IsVaryingRestoreLevelForSwitchedLoads = true;
                    }
                }
            }
        }


        /// <summary>
        /// Updates the Locked Level value for the Non leaf area.
        /// </summary>
        /// <param name="leafAreaModelView">The non leaf area.</param>
        protected void UpdateLockedLevelValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // Runs the fold-then-inherit pattern three times, for the locked level, the restore
            // level and the switched restore level. Each flag inherits only from the matching
            // child flag.
            UpdateLockedLevelValue(leafAreaModelView.LockedLevelValue);
            if (IsVaryingLockedLevelValue == false)
            {
                if (leafAreaModelView.LockedLevelValue != null)
                {
                    IsVaryingLockedLevelValue = leafAreaModelView.IsVaryingLockedLevelValue;
                }
            }
            UpdateRestoreLevelValue(leafAreaModelView.RestoreLevelValue);
            if (IsVaryingRestoreLevelValue == false)
            {
                if (leafAreaModelView.RestoreLevelValue != null)
                {
                    IsVaryingRestoreLevelValue = leafAreaModelView.IsVaryingRestoreLevelValue;
                }
            }
            UpdateRestoreSwitchedLevelValue(leafAreaModelView.RestoreLevelValueForSwitchedLoads);
            if (IsVaryingRestoreLevelForSwitchedLoads == false)
            {
                if (leafAreaModelView.RestoreLevelValueForSwitchedLoads != null)
                {
                    IsVaryingRestoreLevelForSwitchedLoads = leafAreaModelView.IsVaryingRestoreLevelForSwitchedLoads;
                }
            }
        }

        /// <summary>
        /// Update all areas and its childs with locked level
        /// </summary>
        /// <param name="assignObjectType">Object type to identify which presets should be considered while refreshing the locked values</param>
        public virtual void UpdateLockedLevelValueForAllAreas(AssignObjectType assignObjectType) 
        {
        }

        /// <summary>
        /// Update all locked level values
        /// </summary>
        protected void UpdateLockedLevelValueForAllNonLeafAreas()
        {
            // Upward walk for the three locked and restore settings. It resets them on the parent,
            // refolds from every child area and recurses until the root is done.
            AreaModelView childArea = this.ParentAreaModelView;
            childArea.ResetLockedLevelValue();
            foreach (AreaModelView leafArea in childArea.AreaModelViewCollection)
            {
                childArea.UpdateLockedLevelValueForNonLeafArea(leafArea);
            }
            if (childArea.IsRoot)
            {
                return;
            }
            else
            {
                childArea.UpdateLockedLevelValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Reset the Level Value.
        /// </summary>
        public void ResetLevelValue()
        {
            // Besides the level values and flags, this also clears occupancy state, NLO state and
            // RestoreLevelValue. IsVaryingRestoreLevelValue and LockedLevelValue are not touched
            // here; ResetLockedLevelValue handles those.
            IsVaryingLevelValue = true;
            IsVaryingColorTempLevelValue = true;
            LevelValue = null;
            IsVaryingSwitchedLevelValue = true;
            IsVaryingColorLevelValue = true;
            SwitchedLevelValue = null;
            ColorLevelValue = null;
            ColorTempLevelValue = null;
            OccupancyState = null;
            NLOState = null;
            IsVaryingNLOState = true;
            IsVaryingOccupancyState = true;
            RestoreLevelValue = null;
        }

        /// <summary>
        /// Resets the Occupied Level value.
        /// </summary>
        private void ResetOccupiedLevelValue()
        {
            // Varying stays true until UpdateOccupiedLevel runs.
            OccupiedLevelValue = null;
            IsVaryingOccupiedLevel = true;
        }

        /// <summary>
        /// Resets the Unoccupied Level value.
        /// </summary>
        private void ResetUnoccupiedLevelValue()
        {
            // The unoccupied level is rebuilt by UpdateUnoccupiedLevelValuesForAllNonLeafAreas or
            // UpdateUnoccupiedLevelValuesForNonLeafAreas.
            UnoccupiedLevelValue = null;
            IsVaryingUnoccupiedLevel = true;
        }

        /// <summary>
        /// Resets the Hyperion State value.
        /// </summary>
        public void ResetHyperionStateValue()
        {
            // UpdateHyperionState treats the next value as the first one after this.
            HyperionStateValue = null;
            IsVaryingHyperionStateValue = true;
        }

        /// <summary>
        /// Resets the Hyperion Mode value.
        /// </summary>
        public void ResetHyperionModeValue()
        {
            // UpdateHyperionMode treats the next value as the first one after this.
            HyperionModeValue = null;
            IsVaryingHyperionModeValue = true;
        }

        /// <summary>
        /// Reset all the chroma properties
        /// </summary>
        public void ResetChromaProperties()
        {
            // Clears every color setting through its own reset method, so each value is null and
            // each flag true.
            ResetCIE1931XValue();
            ResetCIE1931YValue();
            ResetCCTValue();
            ResetVibrancyValue();
            ResetAutoVibrancyValue();
            ResetColorSwatchTemplateIDValue();
            ResetWarmDimCurveIdValue();
            ResetNaturalShowObjectIdValue();
            ResetKaleidoDisplayIDValue();
        }

        /// <summary>
        /// Reset CIE 1931 X Value.
        /// </summary>
        public void ResetCIE1931XValue()
        {
            // CIE1931X holds the x chromaticity coordinate; it stays null until a child value is
            // folded in.
            CIE1931X = null;
            IsVaryingCIE1931XValues = true;
        }

        /// <summary>
        /// Reset CIE 1931 Y Value.
        /// </summary>
        public void ResetCIE1931YValue()
        {
            // Same reset pattern for the y coordinate.
            CIE1931Y = null;
            IsVaryingCIE1931YValues = true;
        }

        /// <summary>
        /// Reset CCT Value.
        /// </summary>
        public void ResetCCTValue()
        {
            // Resets the combined CCT value and marks it varying.
            CCTValue = null;
            IsVaryingCCTValues = true;
        }

        /// <summary>
        /// Reset Vibrancy Value.
        /// </summary>
        public void ResetVibrancyValue()
        {
            // Resets the combined vibrancy value and marks it varying.
            Vibrancy = null;
            IsVaryingVibrancyValues = true;
        }

        /// <summary>
        /// Reset Color Swatch Template ID
        /// </summary>
        public void ResetColorSwatchTemplateIDValue()
        {
            // Resets the combined color swatch template ID and marks it varying.
            ColorSwatchTemplateID = null;
            IsVaryingColorSwatchTemplateIDValues = true;
        }

        /// <summary>
        /// AutoVibrancy can be set to NULL when its DPO.IsAutovibrancy is set to NULL
        /// </summary>
        public void ResetAutoVibrancyValue()
        {
            // Nullable for AutoVibrancy
            IsAutoVibrancyOn = null;
            // IsAutoVibrancyOn is nullable, so null here means no child has contributed a setting
            // yet.
            IsVaryingAutoVibrancyValues = true;
        }

        /// <summary>
        /// WarmDim curve can be set to NULL when its DPO is NULL
        /// </summary>
        public void ResetWarmDimCurveIdValue()
        {
            // Nullable for WarmDimCurveId
            WarmDimCurveId = null;
            // The flag is set after the value so that the cleared state reads as varying with no
            // curve.
            IsVaryingWarmDimCurveIdValues = true;
        }

        /// <summary>
        /// Natural show object can be set to NULL when its DPO is NULL
        /// </summary>
        public void ResetNaturalShowObjectIdValue()
        {
            // Nullable for NaturalShowObjectId
            NaturalShowObjectId = null;
            // Same null-and-varying reset as the other chroma settings.
            IsVaryingNaturalShowObjectIdValues = true;
        }

        /// <summary>
        /// Reset Kaleido Display ID
        /// </summary>
        public void ResetKaleidoDisplayIDValue()
        {           
            // Resets the combined Kaleido display ID and marks it varying.
            KaleidoDisplayID = null;
            IsVaryingKaleidoDisplayIDValues = true;
        }

        /// <summary>
        /// Update the level values for the all the ancestor non-leaf areas if this is the only leaf area in the selection
        /// </summary>
        protected void UpdateLevelValueForAllNonLeafAreas()
        {
            // childArea is this area's parent. Each level checks its own ShouldUpdateRootArea, so
            // the climb stops at the first area where that is false. When it runs, the parent's
            // level values are reset, load types are set to Undetermined for non-leaf parents, and
            // then each child folds level, switched, locked, color, color temperature and the
            // three load types.
            AreaModelView childArea = this.ParentAreaModelView;

            if (ShouldUpdateRootArea)
            {
                childArea.ResetLevelValue();

                if (!childArea.IsLeaf)
                {
                    childArea.SetAssignedLoadType(AssignLoadType.Undetermined);
                    childArea.AssignedContactClosureType = AssignLoadType.Undetermined;
                    childArea.AssignedFanLoadType = AssignLoadType.Undetermined;
                }

                foreach (AreaModelView leafArea in childArea.AreaModelViewCollection)
                {
                    childArea.UpdateLevelValueForNonLeafArea(leafArea);
                    childArea.UpdateSwitchedLevelValueForNonLeafArea(leafArea);
                    childArea.UpdateLockedLevelValueForNonLeafArea(leafArea);
                    childArea.UpdateColorLevelValueForNonLeafArea(leafArea);
                    childArea.UpdateColorTempLevelValueForNonLeafArea(leafArea);
                    childArea.UpdateAssignedLoadTypeForAllNonLeafAreas(leafArea);
                    childArea.UpdateAssignedContactClosureTypeForAllNonLeafAreas(leafArea);
                    childArea.UpdateAssignedFanLoadTypeForAllNonLeafAreas(leafArea);
                }

                if (!childArea.IsRoot)
                {
                    // The recursion comes before the refresh below. AssignedLoadType is therefore
                    // refreshed first on the root, then on each area back down to the immediate
                    // parent.
                    childArea.UpdateLevelValueForAllNonLeafAreas();
                }
                childArea.RefreshModelViewData("AssignedLoadType");
            }
        }

        /// <summary>
        /// Update level values for all ancestor non-leaf areas - virtual method to be implemented by derived classes
        /// </summary>
        /// <param name="assignObjectType">Object type to identify which presets should be considered while refreshing the level values</param>
        public virtual void UpdateLevelValueForAllAreas(AssignObjectType assignObjectType) 
        {
        }

        /// <summary>
        /// Gets the active daylighting set point level assignment.
        /// </summary>
        /// <value>The active daylighting set point level assignment.</value>
        public DaylightingSetPointLevelAssignment ActiveDaylightingSetPointLevelAssignment
        {
            get
            {
                // Returns the first child daylighting set point level assignment whose
                // SetPointDefinition equals the area's ActiveTargetSetPoint under ==, or null when
                // none matches or there are no assignments.
                DaylightingSetPointLevelAssignment activeDaylightingSetPointLevelAssignment = null;

                foreach (DaylightingSetPointLevelAssignment daylightingSetPointLevelAssignment in
                    Area.GetChildDaylightingSetPointLevelAssignments())
                {
                    if (daylightingSetPointLevelAssignment.SetPointDefinition == Area.ActiveTargetSetPoint)
                    {
                        activeDaylightingSetPointLevelAssignment = daylightingSetPointLevelAssignment;
                        break;
                    }
                }

                return activeDaylightingSetPointLevelAssignment;
            }
        }

        /// <summary>
        /// Updates the Unoccupied Level values for the non Leaf Area.
        /// </summary>
        /// <param name="nonLeafArea">The non leaf area.</param>
        protected void UpdateUnoccupiedLevelValuesForNonLeafAreas(AreaModelView nonLeafArea)
        {
            // Unoccupied level version of the fold-then-inherit step, used for child areas that
            // are not leaves.
            UpdateUnoccupiedLevelValue(nonLeafArea.UnoccupiedLevelValue);
            if (IsVaryingUnoccupiedLevel == false)
            {
                if (nonLeafArea.UnoccupiedLevelValue != null)
                {
                    IsVaryingUnoccupiedLevel = nonLeafArea.IsVaryingUnoccupiedLevel;
                }
            }
        }

        /// <summary>
        /// Updates the Occupancy State For Non Leaf Area.
        /// </summary>
        /// <param name="nonLeafArea">The non leaf area.</param>
        public void UpdateOccupancyStateForNonLeafArea(AreaModelView nonLeafArea)
        {
            // Folds a child's occupancy state. If this area still looks uniform and the child has
            // a state, it inherits the child's flag.
            UpdateOccupancyState(nonLeafArea.OccupancyState);
            if (IsVaryingOccupancyState == false)
            {
                if (nonLeafArea.OccupancyState != null)
                {
                    IsVaryingOccupancyState = nonLeafArea.IsVaryingOccupancyState;
                }
            }
        }

        /// <summary>
        /// Updates the NLO State For Non Leaf Area.
        /// </summary>
        /// <param name="nonLeafArea">The non leaf area.</param>
        public void UpdateNLOStateForNonLeafArea(AreaModelView nonLeafArea)
        {
            // Same pattern for the NLO state.
            UpdateNLOState(nonLeafArea.NLOState);
            if (IsVaryingNLOState == false)
            {
                if (nonLeafArea.NLOState != null)
                {
                    IsVaryingNLOState = nonLeafArea.IsVaryingNLOState;
                }
            }
        }

        /// <summary>
        /// Updates the Occupied Level value and the Variation flag.
        /// </summary>
        /// <param name="occupancyLevel">Occupied Level value</param>
        protected void UpdateOccupiedLevel(ParameterValueDisplayObject occupancyLevel)
        {
            // Unlike UpdateDelayValue, a null input is accepted when nothing is stored yet.
            // Folding null after a reset leaves the value null but sets the flag to false.
            // Occupancy state and NLO state behave the same way.
            if (OccupiedLevelValue == null)
            {
                OccupiedLevelValue = occupancyLevel;
                IsVaryingOccupiedLevel = false;
            }
            else
            {
                if (occupancyLevel != null && OccupiedLevelValue != null)
                {
                    // Only two non-null values that are unequal under Equals mark the occupied
                    // level as varying; the stored value stays the first one.
                    if (!OccupiedLevelValue.Equals(occupancyLevel))
                    {
                        IsVaryingOccupiedLevel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the Occupancy State.
        /// </summary>
        /// <param name="newOccupancyState">New value of Occupancy State.</param>
        public void UpdateOccupancyState(ParameterValueDisplayObject newOccupancyState)
        {
            // The first call after a reset always clears the varying flag, even for a null state.
            if (OccupancyState == null)
            {
                OccupancyState = newOccupancyState;
                IsVaryingOccupancyState = false;
            }
            else
            {
                if (newOccupancyState != null && OccupancyState != null)
                {
                    if (!OccupancyState.Equals(newOccupancyState))
                    {
                        IsVaryingOccupancyState = true;
                    }
                }
            }
        }

        /// <summary> 
        /// Updates the NLO State.
        /// </summary>
        /// <param name="newNLOState">New value of NLO State.</param>
        public void UpdateNLOState(ParameterValueDisplayObject newNLOState)
        {
            // Same first-value rule as UpdateOccupancyState, applied to the NLO state.
            if (NLOState == null)
            {
                NLOState = newNLOState;
                IsVaryingNLOState = false;
            }
            else
            {
                if (newNLOState != null && NLOState != null)
                {
                    if (!NLOState.Equals(newNLOState))
                    {
                        IsVaryingNLOState = true;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the Hyperion State and the Variation flag.
        /// </summary>
        /// <param name="newHyperionState">New value of Hyperion State.</param>
        private void UpdateHyperionState(ParameterValueDisplayObject newHyperionState)
        {
            // Compares with the != operator rather than Equals. Once a value is held, a null input
            // is not skipped here as it is elsewhere, so it can mark the state as varying.
            if (HyperionStateValue == null)
            {
                HyperionStateValue = newHyperionState;
                IsVaryingHyperionStateValue = false;
            }
            else
            {
                if (HyperionStateValue != null
                    && HyperionStateValue != newHyperionState)
                {
                    IsVaryingHyperionStateValue = true;
                }
            }
        }

        /// <summary>
        /// Updates the Hyperion Mode and the Variation flag.
        /// </summary>
        /// <param name="newHyperionMode">New value of Hyperion Mode.</param>
        private void UpdateHyperionMode(ParameterValueDisplayObject newHyperionMode)
        {
            // Mirrors UpdateHyperionState for the mode value, with the same != comparison and the
            // same handling of null input.
            if (HyperionModeValue == null)
            {
                HyperionModeValue = newHyperionMode;
                IsVaryingHyperionModeValue = false;
            }
            else
            {
                if (HyperionModeValue != null
                    && HyperionModeValue != newHyperionMode)
                {
                    IsVaryingHyperionModeValue = true;
                }
            }
        }

        /// <summary>
        /// Update Assign Load Type For All Areas
        /// </summary>
        /// <param name="assignObjectType">Object type to identify which presets should be considered while refreshing the assign load type values</param>
        public void UpdateLoadTypeForAllAreas(AssignObjectType assignObjectType)
        {
            // A leaf recomputes its load types from its zones, but only for the Area,
            // AreaContactClosure, FanLoad, Choreograph and MotorLoad object types. A non-leaf area
            // resets its three load types, makes each leaf descendant recompute first, then folds
            // that leaf into the matching type: Area and Choreograph fold the general load type,
            // AreaContactClosure the contact closure type and FanLoad the fan load type.
            if (IsLeaf)
            {
                if (assignObjectType == AssignObjectType.Area ||
                    assignObjectType == AssignObjectType.AreaContactClosure ||
                    assignObjectType == AssignObjectType.FanLoad ||
                    assignObjectType == AssignObjectType.Choreograph ||
                    assignObjectType == AssignObjectType.MotorLoad)
                {
                    UpdateAssignLoadTypeForCurrentAreaFromZoneModelViewCollection(assignObjectType);
                }
            }
            else
            {
                SetAssignedLoadType(AssignLoadType.Undetermined);
                AssignedContactClosureType = AssignLoadType.Undetermined;
                AssignedFanLoadType = AssignLoadType.Undetermined;
                foreach (AreaModelView area in this.ChildLeafAreaModelViewList)
                {
                    area.UpdateLoadTypeForAllAreas(assignObjectType);
                    if (assignObjectType == AssignObjectType.Area ||
                        assignObjectType == AssignObjectType.Choreograph)
                    {
                        UpdateAssignedLoadTypeForAllNonLeafAreas(area);
                    }
                    else if (assignObjectType == AssignObjectType.AreaContactClosure)
                    {
                        UpdateAssignedContactClosureTypeForAllNonLeafAreas(area);
                    }
                    else if (assignObjectType == AssignObjectType.FanLoad)
                    {
                        UpdateAssignedFanLoadTypeForAllNonLeafAreas(area);
                    }
                }
                RefreshModelViewData("AssignedLoadType");
            }
        }

        /// <summary>
        /// Update Assign Load Type For Current Area From Zone Model View Collection
        /// </summary>
        /// <param name="assignObjectType">Object type to identify which presets should be considered while refreshing the assign load type values</param>
        private void UpdateAssignLoadTypeForCurrentAreaFromZoneModelViewCollection(AssignObjectType assignObjectType)
        {
            // Selects the control types that count for this object type. A null entry means every
            // zone is considered.
            var controlTypesToConsider = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[assignObjectType];
            // All three load types start as Undetermined, so each zone fold begins from a neutral
            // value.
            SetAssignedLoadType(AssignLoadType.Undetermined);
            AssignedContactClosureType = AssignLoadType.Undetermined;
            AssignedFanLoadType = AssignLoadType.Undetermined;
            foreach (ZoneModelView zone in ZoneModelViewCollection)
            {
                if (controlTypesToConsider == null || controlTypesToConsider.Contains(zone.ControlType))
                {
                    if (zone.ControlType == ControlType.Dimming ||
                        zone.ControlType == ControlType.Switching ||
                        zone.ControlType == ControlType.Temperature ||
                        zone.ControlType == ControlType.Shade ||
                        zone.ControlType == ControlType.LWSDimming ||
                        zone.ControlType.IsChromaZoneControlType())
                    {
                        // When the area has active zone objects, only zones carrying a preset
                        // assignment shape the load type; with a count of zero every matching zone
                        // does. Example: count 2 with one unassigned dimming zone skips that zone;
                        // count 0 includes it.
                        if ((DescendantActiveZoneObjectCount > 0 && zone.AssociatedPresetAssignmentModelView != null)
                            || DescendantActiveZoneObjectCount == 0)
                        {
                            UpdateAssignedLoadTypeForZones(zone);
                        }
                    }
                    // DMX integration zones use their own active count with the same assigned-only
                    // rule, but feed the same general load type.
                    if (zone.ControlType == ControlType.DMXIntegration)
                    {
                        if ((DescendantActiveDMXIntegrationZoneObjectCount > 0 &&
                            zone.AssociatedPresetAssignmentModelView != null)
                            || DescendantActiveDMXIntegrationZoneObjectCount == 0)
                        {
                            UpdateAssignedLoadTypeForZones(zone);
                        }
                    }
                    // Fan load and thermostat fan zones feed the separate fan load type, filtered
                    // by the fan load active count.
                    if (zone.ControlType == ControlType.FanLoad ||
                        zone.ControlType == ControlType.ThermostatFan)
                    {
                        if ((DescendantActiveFanLoadZoneObjectCount > 0 && zone.AssociatedPresetAssignmentModelView != null)
                            || DescendantActiveFanLoadZoneObjectCount == 0)
                        {
                            UpdateAssignedFanLoadTypeForZones(zone);
                        }
                    }
                }
            }
            // Contact closure handling sits outside the control type filter and runs whenever any
            // zone is a CCO type. With no active CCO zones the whole zone collection is passed on;
            // otherwise only CCO zones with an assignment are passed.
            if (ZoneModelViewCollection.Any(zone => zone.ControlType.IsCCOControlType()) == true)
            {
                IEnumerable<ZoneModelView> controlsToConsider = ZoneModelViewCollection;
                if (DescendantActiveContactClosuresZoneObjectCount > 0)
                {
                    controlsToConsider = ZoneModelViewCollection.Where(zone => zone.ControlType.IsCCOControlType() && zone.AssociatedPresetAssignmentModelView != null);
                }
                UpdateAssignedContactClosureTypeForZones(controlsToConsider);
            }
            RefreshModelViewData("AssignedLoadType");
        }

        /// <summary>
        /// Update level value for areas which has partition walls
        /// </summary>
        public void UpdateLevelValueForAreaFromPartitionWallModelViewCollection()
        {
            // For each partition wall with an assignment, this searches the level parameter list
            // for the entry whose DisplayValue equals the assignment's Level and whose command
            // matches the assignment's command type. The first match is used.
            ParameterValueDisplayObject deviceParameterObject = null;

            foreach (PartitionWallModelView partitionWall in PartitionWallModelViewCollection)
            {
                if (partitionWall.AssociatedPresetAssignmentModelView != null)
                {
                    foreach (var parameter in
                        partitionWall.AssociatedPresetAssignmentModelView.LevelParameterCollection)
                    {
                        if (partitionWall.AssociatedPresetAssignmentModelView.Level == parameter.DisplayValue &&
                            partitionWall.AssociatedPresetAssignmentModelView.AssignmentCommandType ==
                            parameter.DisplayObjectCommand)
                        {
                            deviceParameterObject = parameter;
                            break;
                        }
                    }

                    if (deviceParameterObject != null)
                    {
                        UpdateLevelValueForAreaHavingPartitionWall(deviceParameterObject);
                    }
                }
            }
        }

        /// <summary>
        /// Update level value for current area and its childs
        /// </summary>
        /// <param name="deviceParameterObject">Display parameter for which new value need to be updated</param>
        protected void UpdateLevelValueForAreaHavingPartitionWall(ParameterValueDisplayObject deviceParameterObject)
        {
            // Updating parent area
            UpdateLevelValue(deviceParameterObject);

            // The same parameter is folded into each direct child area as well as into this area,
            // so the children show the partition wall level too.
            foreach (AreaModelView leafArea in this.AreaModelViewCollection)
            {
                leafArea.UpdateLevelValue(deviceParameterObject);
            }
        }

        /// <summary>
        /// Update values for the Parameters under Unoccupied Level for the ancestor non-leaf areas if this is the only leaf area in the selection
        /// </summary>
        public void UpdateUnoccupiedLevelValuesForAllNonLeafAreas()
        {
            // childArea is the parent. It runs only when ShouldUpdateRootArea is true and rebuilds
            // the parent's unoccupied level from all of its child areas. Leaf children contribute
            // through their occupancy group's unoccupied assignment; non-leaf children contribute
            // their combined value and flag. The climb continues until the root.
            AreaModelView childArea = ParentAreaModelView;
            PresetAssignmentModelView occupancyGroupPresetAssignment = null;

            if (ShouldUpdateRootArea)
            {
                childArea.ResetUnoccupiedLevelValue();
                ParameterValueDisplayObject occupancyLevel = null;
                foreach (AreaModelView leafArea in childArea.AreaModelViewCollection)
                {
                    if (leafArea.IsLeaf)
                    {
                        if (leafArea.OccupancyGroupModelView != null)
                        {
                            occupancyGroupPresetAssignment = leafArea.OccupancyGroupModelView.UnoccupiedLevelAssociatedPresetAssignment;
                        }

                        // For a non-default assignment, the level parameter whose DisplayValue
                        // matches the assignment's Level is chosen.
                        if (occupancyGroupPresetAssignment != null &&
                            occupancyGroupPresetAssignment.AssignmentCommandType != AssignmentCommandType.SceneOccDefault)
                        {
                            foreach (ParameterValueDisplayObject displayObject in occupancyGroupPresetAssignment.LevelParameterCollection)
                            {
                                if (occupancyGroupPresetAssignment.Level == displayObject.DisplayValue)
                                {
                                    // When the matched parameter carries a different command, a
                                    // new parameter is built with the same text and value but the
                                    // assignment's command type, so the later Equals fold compares
                                    // like with like.
                                    if (occupancyGroupPresetAssignment.AssignmentCommandType !=
                                        displayObject.DisplayObjectCommand && occupancyGroupPresetAssignment.AssignmentCommandType !=
                                        AssignmentCommandType.SceneOccDefault)
                                    {
                                        occupancyLevel = new ParameterValueDisplayObject(displayObject.DisplayString, displayObject.DisplayValue,
                                            occupancyGroupPresetAssignment.AssignmentCommandType);
                                    }
                                    else
                                    {
                                        occupancyLevel = displayObject;
                                    }
                                    break;
                                }
                            }
                        }
                        else if (occupancyGroupPresetAssignment != null &&
                            occupancyGroupPresetAssignment.AssignmentCommandType == AssignmentCommandType.SceneOccDefault)
                        {
                            // SceneOccDefault assignments have their display parameter produced by
                            // the assignment itself instead of the level parameter list.
                            occupancyLevel =
                                occupancyGroupPresetAssignment.UpdateOccupiedUnoccupiedDisplayParameter();
                        }
                        if (occupancyLevel != null)
                        {
                            childArea.UpdateUnoccupiedLevelValue(occupancyLevel);
                        }
                    }
                    else
                    {
                        childArea.UpdateUnoccupiedLevelValuesForNonLeafAreas(leafArea);
                    }
                }

                if (childArea.IsRoot)
                {
                    return;
                }
                else
                {
                    childArea.UpdateUnoccupiedLevelValuesForAllNonLeafAreas();
                }
            }
        }

        /// <summary>
        /// Update the scene delay values for all the ancestor non-leaf areas
        /// </summary>
        public void UpdateSceneDelayValueForAllNonLeafAreas()
        {
            // Unlike UpdateDelayValueForAllNonLeafAreas, this stops before the root, so the root's
            // delay is never reset or rebuilt here. Leaf children contribute the Delay of their
            // own preset assignment and are skipped when they have none. Non-leaf children
            // contribute their combined delay and flag.
            AreaModelView childArea = this.ParentAreaModelView;
            if (!childArea.IsRoot)
            {
                childArea.ResetDelayValue();
                foreach (AreaModelView leafArea in childArea.AreaModelViewCollection)
                {
                    if (leafArea.IsLeaf)
                    {
                        if (leafArea.AssociatedPresetAssignmentModelView != null)
                        {
                            childArea.UpdateDelayValue(leafArea.AssociatedPresetAssignmentModelView.Delay);
                        }
                    }
                    else
                    {
                        childArea.UpdateDelayValueForNonLeafArea(leafArea);
                    }
                }
                childArea.UpdateSceneDelayValueForAllNonLeafAreas();
            }
        }

        #endregion
    }
}
