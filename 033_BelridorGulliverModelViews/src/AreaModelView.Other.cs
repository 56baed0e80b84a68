/*
 * Rolls preset values up the area tree. Each leaf area builds its value from its zones, shade
 * groups, occupancy group, daylighting group or natural light optimizer. Each parent is then
 * recomputed from all of its children, and the same step repeats on the grandparent until the root
 * is reached. Most values merge by one rule: the first non-null input seeds the area's value and
 * clears its varying flag, a later input that differs sets the flag, and a child that is itself
 * varying makes its parent varying. The HVAC deltas keep no flag, and null marks disagreement. The
 * ...ForAllAreas methods walk down to the leaves, and each leaf then pushes its result upward
 * through ...ForAllNonLeafAreas.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This partial class holds the various collections of other preset assignments (fade, HVAC negative and positive delta, HVAC Schedule State, Trim, and Adjust Set Points) that can be updated from multiple preset assignments.
    /// </summary>
    public abstract partial class AreaModelView
    {
        /// <summary>
        /// Update the Occupied Level Values for All the Non Leaf Areas.
        /// </summary>
        public void UpdateOccupiedLevelValuesForAllNonLeafAreas()
        {
            // These walks are called on a child area and recompute that child's parent.
            // Precondition: the parent must be an AreaModelView, because the result of the cast is
            // dereferenced without a check.
            AreaModelView areaModelView = ParentAreaModelView as AreaModelView;
            PresetAssignmentModelView presetAssignmentModelView = null;
            // ShouldUpdateRootArea is read on the area the call starts from. When it is false,
            // nothing at this level is recomputed and the upward walk ends here.
            if (ShouldUpdateRootArea)
            {
                // The parent's occupied level is cleared before its children are folded back in,
                // so the result depends only on the children's current values and not on what the
                // parent held before.
                areaModelView.ResetOccupiedLevelValue();
                ParameterValueDisplayObject parameterValueDisplayObjectReference = null;
                // Every child of the parent is visited, including the one the call started from,
                // so all siblings are merged again.
                foreach (AreaModelView childAreaModelView in areaModelView.AreaModelViewCollection)
                {
                    if (childAreaModelView.IsLeaf)
                    {
                        if (childAreaModelView.OccupancyGroupModelView != null)
                        {
                            // For a leaf, the value comes from the occupied-level assignment of
                            // its occupancy group.
                            presetAssignmentModelView = childAreaModelView.OccupancyGroupModelView.OccupiedLevelAssociatedPresetAssignment;
                        }
                        // With a real command, the chosen display entry is the first entry in
                        // LevelParameterCollection whose DisplayValue equals the assignment's
                        // Level, and the search stops at that match.
                        if (presetAssignmentModelView != null && presetAssignmentModelView.AssignmentCommandType != AssignmentCommandType.NoAction)
                        {
                            foreach (ParameterValueDisplayObject parameterValueDisplayObject in presetAssignmentModelView.LevelParameterCollection)
                            {
                                if (presetAssignmentModelView.Level == parameterValueDisplayObject.DisplayValue)
                                {
                                    parameterValueDisplayObjectReference = parameterValueDisplayObject;
                                    break;
                                }
                            }
                        }
                        else if (presetAssignmentModelView != null && presetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.NoAction)
                        {
                            // A NoAction assignment has no level to match, so the assignment
                            // builds its own occupied or unoccupied display entry instead.
                            parameterValueDisplayObjectReference = presetAssignmentModelView.UpdateOccupiedUnoccupiedDisplayParameter();
                        }
                        if (parameterValueDisplayObjectReference != null)
                        {
                            // UpdateOccupiedLevel merges the chosen entry into the parent by the
                            // seed-then-compare rule.
                            areaModelView.UpdateOccupiedLevel(parameterValueDisplayObjectReference);
                        }
                    }
                    else
                    {
                        // A non-leaf child already holds its own aggregate, and that aggregate is
                        // merged into the parent along with the child's varying state.
                        areaModelView.UpdateOccupiedLevelValueForNonLeafAreas(childAreaModelView);
                    }
                }
                // The same method now runs on the parent, so the grandparent is recomputed next.
                // Example: for leaf L under B under root R, the call on L recomputes B, then the
                // call on B recomputes R, and because R is root the walk ends after R is done.
                if (!(areaModelView.IsRoot))
                {
                    areaModelView.UpdateOccupiedLevelValuesForAllNonLeafAreas();
                }
            }
        }

        /// <summary>
        /// Update the OccupancyState Values For All the Non Leaf Areas.
        /// </summary>
        public void UpdateOccupancyStateValueForAllNonLeafAreas()
        {
            AreaModelView areaModelView = ParentAreaModelView as AreaModelView;
            PresetAssignmentModelView presetAssignmentModelView = null;
            if (ShouldUpdateRootArea)
            {
                // Occupancy state is cleared through ResetLevelValue, the same reset that the NLO,
                // scene level and target set point walks use.
                areaModelView.ResetLevelValue();
                ParameterValueDisplayObject parameterValueDisplayObjectReference = null;

                foreach (AreaModelView childAreaModelView in areaModelView.AreaModelViewCollection)
                {
                    if (childAreaModelView.IsLeaf)
                    {
                        if (childAreaModelView.OccupancyGroupModelView != null)
                        {
                            // Here the occupancy group's AssociatedPresetAssignmentModelView is
                            // used rather than its occupied-level assignment, and NoAction gets no
                            // special handling.
                            presetAssignmentModelView = childAreaModelView.OccupancyGroupModelView.AssociatedPresetAssignmentModelView;
                        }
                        if (presetAssignmentModelView != null)
                        {
                            foreach (ParameterValueDisplayObject parameterValueDisplayObject in presetAssignmentModelView.LevelParameterCollection)
                            {
                                if (presetAssignmentModelView.Level == parameterValueDisplayObject.DisplayValue)
                                {
                                    parameterValueDisplayObjectReference = parameterValueDisplayObject;
                                    break;
                                }
                            }
                            // An entry is merged only when a matching DisplayValue was found.
                            if (parameterValueDisplayObjectReference != null)
                            {
                                areaModelView.UpdateOccupancyState(parameterValueDisplayObjectReference);
                            }
                        }
                    }
                    else
                    {
                        // A non-leaf child contributes its stored occupancy state through
                        // UpdateOccupancyStateForNonLeafArea.
                        areaModelView.UpdateOccupancyStateForNonLeafArea(childAreaModelView);
                    }
                }
                if (!(areaModelView.IsRoot))
                {
                    // This recurses upward and stops once a root parent has been recomputed.
                    areaModelView.UpdateOccupancyStateValueForAllNonLeafAreas();
                }
            }
        }

        /// <summary>
        /// Update the NLO State Value For All the Leaf and Non Leaf Areas.
        /// </summary>
        public void UpdateNLOStateValueForLeafAndNonLeafAreas()
        {
            AreaModelView areaModelView = ParentAreaModelView as AreaModelView;
            PresetAssignmentModelView presetAssignmentModelView = null;
            if (ShouldUpdateRootArea)
            {
                areaModelView.ResetLevelValue();
                ParameterValueDisplayObject parameterValueDisplayObjectReference = null;
                foreach (AreaModelView childAreaModelView in areaModelView.AreaModelViewCollection)
                {
                    if (childAreaModelView.IsLeaf)
                    {
                        // For this walk the leaf's source is its natural light optimizer rather
                        // than its occupancy group.
                        if (childAreaModelView.NaturalLightOptimizer != null)
                        {
                            presetAssignmentModelView = childAreaModelView.NaturalLightOptimizer.AssociatedPresetAssignmentModelView;
                        }
                        if (presetAssignmentModelView != null)
                        {
                            foreach (ParameterValueDisplayObject parameterValueDisplayObject in presetAssignmentModelView.LevelParameterCollection)
                            {
                                if (presetAssignmentModelView.Level == parameterValueDisplayObject.DisplayValue)
                                {
                                    parameterValueDisplayObjectReference = parameterValueDisplayObject;
                                    break;
                                }
                            }
                            if (parameterValueDisplayObjectReference != null)
                            {
                                // Unlike the other level walks, the leaf child is also given the
                                // entry, so the leaf holds its own NLO state in addition to
                                // passing it to the parent.
                                childAreaModelView.UpdateNLOState(parameterValueDisplayObjectReference);
                                areaModelView.UpdateNLOState(parameterValueDisplayObjectReference);
                            }
                        }
                    }
                    else
                    {
                        // A non-leaf child passes on its stored NLO state through
                        // UpdateNLOStateForNonLeafArea.
                        areaModelView.UpdateNLOStateForNonLeafArea(childAreaModelView);
                    }
                }
                if (!(areaModelView.IsRoot))
                {
                    areaModelView.UpdateNLOStateValueForLeafAndNonLeafAreas();
                }
            }
        }

        /// <summary>
        /// Update the scenewise Level Value for All the Non Leaf Areas.
        /// </summary>
        public void UpdateSceneLevelValueForAllNonLeafAreas()
        {
            AreaModelView areaModelView = ParentAreaModelView as AreaModelView;
            if (ShouldUpdateRootArea)
            {
                areaModelView.ResetLevelValue();
                foreach (AreaModelView childAreaModelView in areaModelView.AreaModelViewCollection)
                {
                    if (childAreaModelView.IsLeaf)
                    {
                        // The scene level comes from the leaf's own
                        // AssociatedPresetAssignmentModelView, not from a group.
                        if (childAreaModelView.AssociatedPresetAssignmentModelView != null)
                        {
                            ParameterValueDisplayObject parameterValueDisplayObjectReference = null;
                            // The lookup matches the assignment's Level against each entry's
                            // DisplayValue and takes the first equal entry.
                            foreach (ParameterValueDisplayObject parameterValueDisplayObject in childAreaModelView.AssociatedPresetAssignmentModelView.LevelParameterCollection)
                            {
                                if (childAreaModelView.AssociatedPresetAssignmentModelView.Level == parameterValueDisplayObject.DisplayValue)
                                {
                                    parameterValueDisplayObjectReference = parameterValueDisplayObject;
                                    break;
                                }
                            }
                            if (parameterValueDisplayObjectReference != null)
                            {
                                // UpdateLevelValue is the same merge that the target set point
                                // walk uses, so both values share the parent's level fields.
                                areaModelView.UpdateLevelValue(parameterValueDisplayObjectReference);
                            }
                        }
                    }
                    else
                    {
                        areaModelView.UpdateLevelValueForNonLeafArea(childAreaModelView);
                    }
                }
                if (!(areaModelView.IsRoot))
                {
                    areaModelView.UpdateSceneLevelValueForAllNonLeafAreas();
                }
            }
        }

        /// <summary>
        /// Update the target set point level value for all the non leaf areas.
        /// </summary>
        public void UpdateTargetSetPointLevelValueForAllNonLeafAreas()
        {
            AreaModelView areaModelView = ParentAreaModelView as AreaModelView;
            if (ShouldUpdateRootArea)
            {
                areaModelView.ResetLevelValue();
                foreach (AreaModelView childAreaModelView in areaModelView.AreaModelViewCollection)
                {
                    if (childAreaModelView.IsLeaf)
                    {
                        // The target set point comes from the leaf's daylighting group assignment.
                        // Precondition: every leaf reached here has a DaylightingGroupModelView,
                        // because it is dereferenced without a check.
                        if (childAreaModelView.DaylightingGroupModelView.AssociatedPresetAssignmentModelView != null)
                        {
                            ParameterValueDisplayObject parameterValueDisplayObjectReference = null;
                            foreach (ParameterValueDisplayObject parameterValueDisplayObject in childAreaModelView.DaylightingGroupModelView.AssociatedPresetAssignmentModelView.LevelParameterCollection)
                            {
                                if (childAreaModelView.DaylightingGroupModelView.AssociatedPresetAssignmentModelView.Level == parameterValueDisplayObject.DisplayValue)
                                {
                                    parameterValueDisplayObjectReference = parameterValueDisplayObject;
                                    break;
                                }
                            }
                            if (parameterValueDisplayObjectReference != null)
                            {
                                areaModelView.UpdateLevelValue(parameterValueDisplayObjectReference);
                            }
                        }
                    }
                    else
                    {
                        // A non-leaf child contributes its stored level through
                        // UpdateLevelValueForNonLeafArea.
                        areaModelView.UpdateLevelValueForNonLeafArea(childAreaModelView);
                    }
                }
                if (!(areaModelView.IsRoot))
                {
                    areaModelView.UpdateTargetSetPointLevelValueForAllNonLeafAreas();
                }
            }
        }

        /// <summary>
        /// Update the delay in target set point value for all the non leaf areas.
        /// </summary>
        public void UpdateDelayInTargetSetPointValueForAllNonLeafAreas()
        {
            AreaModelView areaModelView = ParentAreaModelView as AreaModelView;
            if (ShouldUpdateRootArea)
            {
                // The parent's delay is cleared before the children are merged again.
                areaModelView.ResetDelayValue();
                foreach (AreaModelView childAreaModelView in areaModelView.AreaModelViewCollection)
                {
                    // Only a leaf with StandAlone daylighting supplies the delay from its own
                    // assignment. Every other child, including a leaf with any other daylighting
                    // type, contributes its stored delay through UpdateDelayValueForNonLeafArea.
                    if (childAreaModelView.IsLeaf && childAreaModelView.DaylightingType == DaylightingType.StandAlone)
                    {
                        if (childAreaModelView.DaylightingGroupModelView.AssociatedPresetAssignmentModelView != null)
                        {
                            // Delay is wrapped in an int?, so this input always has a value,
                            // unlike the nullable inputs of the other merges.
                            int? delayParameter = new int?(childAreaModelView.DaylightingGroupModelView.AssociatedPresetAssignmentModelView.Delay);
                            areaModelView.UpdateDelayValue(delayParameter);
                        }
                    }
                    else
                    {
                        areaModelView.UpdateDelayValueForNonLeafArea(childAreaModelView);
                    }
                }
                if (!(areaModelView.IsRoot))
                {
                    areaModelView.UpdateDelayInTargetSetPointValueForAllNonLeafAreas();
                }
            }
        }

        /// <summary>
        /// Update the scenewise Fade Value for All the Non Leaf Areas.
        /// </summary>
        public void UpdateSceneFadeValueForAllNonLeafAreas()
        {
            AreaModelView areaModelView = ParentAreaModelView as AreaModelView;
            // This walk is guarded by the parent not being root, not by ShouldUpdateRootArea, so a
            // root parent is never reset or recomputed here. Example: for leaf L under B under
            // root R, the call on L recomputes B, then the call on B sees that R is root and
            // stops.
            if (!(areaModelView.IsRoot))
            {
                areaModelView.ResetFadeValue();
                foreach (AreaModelView childAreaModelView in areaModelView.AreaModelViewCollection)
                {
                    if (childAreaModelView.IsLeaf)
                    {
                        if (childAreaModelView.AssociatedPresetAssignmentModelView != null)
                        {
                            // A leaf contributes the Fade of its own assignment. A leaf without an
                            // assignment contributes nothing.
                            areaModelView.UpdateFadeValue(childAreaModelView.AssociatedPresetAssignmentModelView.Fade);
                        }
                    }
                    else
                    {
                        areaModelView.UpdateFadeValueForNonLeafArea(childAreaModelView);
                    }
                }
                // This recursion has no condition of its own; the guard at the top of the next
                // call ends it below the root.
                areaModelView.UpdateSceneFadeValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Fade merge. While no value is held, the first non-null input is adopted and the area is
        /// marked not varying, and null inputs are ignored. After that, a non-null input that
        /// differs only sets the flag and never replaces the stored value. Example: inputs 3, null,
        /// 3, 5 leave FadeValue at 3 with IsVaryingFadeValue true, while inputs 3, 3 leave the flag
        /// false.
        /// </summary>
        public void UpdateFadeValue(int? fadeParameter)
        {
            if (!(FadeValue.HasValue))
            {
                if (fadeParameter.HasValue)
                {
                    FadeValue = fadeParameter;
                    IsVaryingFadeValue = false;
                }
                return;
            }
            if (fadeParameter.HasValue && FadeValue != fadeParameter)
            {
                IsVaryingFadeValue = true;
            }
        }

        /// <summary>
        /// The child's aggregated fade is merged first. Then, if the parent is still not varying
        /// and the child has a value, the parent copies the child's flag, so variation lower in the
        /// tree reaches the top. Example: child A at 2 and not varying, plus child B at 2 but
        /// varying because its own children were 2 and 4, gives the parent 2 and marks it varying.
        /// </summary>
        public void UpdateFadeValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            UpdateFadeValue(leafAreaModelView.FadeValue);
            if (!(IsVaryingFadeValue) && leafAreaModelView.FadeValue.HasValue)
            {
                IsVaryingFadeValue = leafAreaModelView.IsVaryingFadeValue;
            }
        }

        /// <summary>
        /// Does nothing at this level. Because it is virtual, a derived area type can supply the
        /// fade recompute for an assignment object type.
        /// </summary>
        public virtual void UpdateFadeValueForAllAreas(AssignObjectType assignObjectType)
        {
        }

        /// <summary>
        /// The same upward walk as UpdateSceneFadeValueForAllNonLeafAreas, but every child, leaf or
        /// not, contributes its stored FadeValue through the non-leaf merge. Leaves must therefore
        /// already hold their fade before this is called, and a root parent is left untouched.
        /// </summary>
        public void UpdateFadeValueForAllNonLeafAreas()
        {
            var parentAreaModelView = ParentAreaModelView as AreaModelView;
            if (!parentAreaModelView.IsRoot)
            {
                parentAreaModelView.ResetFadeValue();

                foreach (AreaModelView childAreaModelView in parentAreaModelView.AreaModelViewCollection)
                {
                    parentAreaModelView.UpdateFadeValueForNonLeafArea(childAreaModelView);
                }
                parentAreaModelView.UpdateFadeValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Builds a leaf-level fade from the area's zones. A zone counts only if it has an
        /// assignment and one of the three sensor control types below; all other zones are skipped.
        /// </summary>
        private void UpdateFadeValueForAreaFromZoneModelViewCollection()
        {
            foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
            {
                if (zoneModelView.AssociatedPresetAssignmentModelView != null)
                {
                    switch(zoneModelView.ControlType)
                    {
                        // The occupancy sensor load, occupancy sensor shade and vacancy sensor
                        // load cases share one merge, and any other ControlType falls out of the
                        // switch.
                        case Gulliver.Infrastructure.DomainObjectFramework.ControlType.OccupancySensorLoad:
                        case Gulliver.Infrastructure.DomainObjectFramework.ControlType.OccupancySensorShade:
                        case Gulliver.Infrastructure.DomainObjectFramework.ControlType.VacancySensorLoad:
                            UpdateFadeValue(zoneModelView.AssociatedPresetAssignmentModelView.Fade);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Every shade group that has an assignment contributes its Fade, with no filter on control
        /// type.
        /// </summary>
        private void UpdateFadeValueForAreaFromShadeGroupModelViewCollection()
        {
            foreach (ShadeGroupModelView shadeGroupModelViewFromCurrentCollection in ShadeGroupModelViewCollection)
            {
                if (shadeGroupModelViewFromCurrentCollection.AssociatedPresetAssignmentModelView != null)
                {
                   UpdateFadeValue(shadeGroupModelViewFromCurrentCollection.AssociatedPresetAssignmentModelView.Fade);
                }
            }
        }

        /// <summary>
        /// A reset leaves the area empty and flagged as varying. The flag is cleared only when an
        /// input seeds a value, so an area whose sources supply nothing stays null with the flag
        /// still set.
        /// </summary>
        public void ResetHeatSetPointValue()
        {
            IsVaryingHeatSetPointValue = true;
            HeatSetPointValue = null;
        }

        /// <summary>
        /// Uses the same seed-then-compare rule as UpdateFadeValue, but the comparison goes through
        /// the temperature conversion below.
        /// </summary>
        public void UpdateHeatSetPointValue(int? heatSetPointParameter)
        {
            if (!HeatSetPointValue.HasValue)
            {
                if (heatSetPointParameter.HasValue)
                {
                    HeatSetPointValue = heatSetPointParameter;
                    IsVaryingHeatSetPointValue = false;
                }
            }
            else
            {
                if (heatSetPointParameter.HasValue)
                {
                    // Both values are converted by
                    // PresetAssignment.GetTargetSetPointInTemperatureUnit before comparing, so two
                    // raw values with equal converted results do not mark the area varying. The
                    // first raw value stays stored.
                    if (!PresetAssignment.GetTargetSetPointInTemperatureUnit(HeatSetPointValue).Equals(PresetAssignment.GetTargetSetPointInTemperatureUnit(heatSetPointParameter)))
                    {
                        IsVaryingHeatSetPointValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// The child's heat set point is merged first. If the parent is still not varying and the
        /// child has a value, the parent takes the child's varying flag.
        /// </summary>
        protected void UpdateHeatSetPointValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            UpdateHeatSetPointValue(leafAreaModelView.HeatSetPointValue);
            if (!(IsVaryingHeatSetPointValue))
            {
                if (leafAreaModelView.HeatSetPointValue.HasValue)
                {
                    IsVaryingHeatSetPointValue = leafAreaModelView.IsVaryingHeatSetPointValue;
                }
            }
        }

        /// <summary>
        /// There is no ShouldUpdateRootArea or root check before the first step, so the parent is
        /// always reset and recomputed. The walk then continues upward until a root parent has been
        /// done.
        /// </summary>
        private void UpdateHeatSetPointValueForAllNonLeafAreas()
        {
            AreaModelView parentAreaModelView = ParentAreaModelView as AreaModelView;
            parentAreaModelView.ResetHeatSetPointValue();
            foreach (AreaModelView childAreaModelView in parentAreaModelView.AreaModelViewCollection)
            {
                parentAreaModelView.UpdateHeatSetPointValueForNonLeafArea(childAreaModelView);
            }
            if (!(parentAreaModelView.IsRoot))
            {
                parentAreaModelView.UpdateHeatSetPointValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// This is the downward entry point. A leaf with HvacZone recomputes itself from its zones
        /// and pushes the result upward, and any other area recurses into its child areas. Each
        /// such leaf recomputes its whole ancestor chain, and every recompute rereads all children,
        /// so the tree is consistent after the last leaf in any order.
        /// </summary>
        protected void UpdateHeatSetPointValueForAllAreas(AssignObjectType assignObjectType)
        {
            if (IsLeaf && assignObjectType == AssignObjectType.HvacZone)
            {
                // The leaf is reset first so that its value reflects only its current zones.
                ResetHeatSetPointValue();
                UpdateHeatSetPointValueForAreaFromZoneModelViewCollection();
                // This must run after the leaf is recomputed, because the ancestors read the
                // leaf's new value.
                UpdateHeatSetPointValueForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childAreaModelView in AreaModelViewCollection)
                {
                    childAreaModelView.UpdateHeatSetPointValueForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// Only zones with the HvacZoneShadeWithSetpoint control type and an assignment supply a
        /// heat set point.
        /// </summary>
        private void UpdateHeatSetPointValueForAreaFromZoneModelViewCollection()
        {
            foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
            {
                if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.HvacZoneShadeWithSetpoint)
                {
                    UpdateHeatSetPointValue(zoneModelView.AssociatedPresetAssignmentModelView.HeatSetPoint);
                }
            }
        }

        /// <summary>
        /// Cool set point merge, with the same rule and unit-converted comparison as
        /// UpdateHeatSetPointValue.
        /// </summary>
        public void UpdateCoolSetPointValue(int? coolSetPointParameter)
        {
            if (!CoolSetPointValue.HasValue)
            {
                if (coolSetPointParameter.HasValue)
                {
                    CoolSetPointValue = coolSetPointParameter;
                    IsVaryingCoolSetPointValue = false;
                }
            }
            else
            {
                if (coolSetPointParameter.HasValue)
                {
                    // The comparison is made on converted values, so raw values that convert
                    // equally do not count as varying.
                    if (!PresetAssignment.GetTargetSetPointInTemperatureUnit(CoolSetPointValue).Equals(PresetAssignment.GetTargetSetPointInTemperatureUnit(coolSetPointParameter)))
                    {
                        IsVaryingCoolSetPointValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// The child's cool set point is merged, and while the parent is not varying, a valued
        /// child's varying flag is inherited.
        /// </summary>
        protected void UpdateCoolSetPointValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            UpdateCoolSetPointValue(leafAreaModelView.CoolSetPointValue);
            if (!(IsVaryingCoolSetPointValue))
            {
                if (leafAreaModelView.CoolSetPointValue.HasValue)
                {
                    IsVaryingCoolSetPointValue = leafAreaModelView.IsVaryingCoolSetPointValue;
                }
            }
        }

        /// <summary>
        /// The parent is always recomputed, and the walk continues upward until a root parent is
        /// done.
        /// </summary>
        private void UpdateCoolSetPointValueForAllNonLeafAreas()
        {
            var parentAreaModelView = ParentAreaModelView as AreaModelView;
            parentAreaModelView.ResetCoolSetPointValue();
            foreach (AreaModelView childAreaModelView in parentAreaModelView.AreaModelViewCollection)
            {
                parentAreaModelView.UpdateCoolSetPointValueForNonLeafArea(childAreaModelView);
            }
            if (!(parentAreaModelView.IsRoot))
            {
                parentAreaModelView.UpdateCoolSetPointValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// At a HvacZone leaf the cool set point is reset, rebuilt from zones and pushed up in that
        /// order; every other area recurses down into its child areas.
        /// </summary>
        protected void UpdateCoolSetPointValueForAllAreas(AssignObjectType assignObjectType)
        {
            if (IsLeaf && assignObjectType == AssignObjectType.HvacZone)
            {
                ResetCoolSetPointValue();
                UpdateCoolSetPointValueForAreaFromZoneModelViewCollection();
                UpdateCoolSetPointValueForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childAreaModelView in AreaModelViewCollection)
                {
                    childAreaModelView.UpdateCoolSetPointValueForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// Only HvacZoneShadeWithSetpoint zones that have an assignment supply a cool set point.
        /// </summary>
        private void UpdateCoolSetPointValueForAreaFromZoneModelViewCollection()
        {
            foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
            {
                if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.HvacZoneShadeWithSetpoint)
                {
                    UpdateCoolSetPointValue(zoneModelView.AssociatedPresetAssignmentModelView.CoolSetPoint);
                }
            }
        }

        /// <summary>
        /// The delta keeps no varying flag, and null on the parent means its children disagree. The
        /// parent takes this area's delta unless a child that has at least one active
        /// single-set-point HVAC zone below it holds a different value; children without such zones
        /// are ignored. Example: this area at 2, a zoned sibling at 2 and an unzoned sibling at 5
        /// give the parent 2, but a zoned sibling at 3 gives null.
        /// </summary>
        private void UpdateNegativeDeltaValueForAllNonLeafAreas()
        {
            AreaModelView parentAreaModelView = ParentAreaModelView as AreaModelView;
            if (parentAreaModelView.AreaModelViewCollection.Any(area => area.DescendantActiveSingleSetPointHvacZoneCount > 0 && area.NegativeDeltaValue != NegativeDeltaValue))
            {
                //Assigning the null value to avoid the corner cases where setting child area negative delta might result in different negative delta of parent area.
                parentAreaModelView.NegativeDeltaValue = null;
            }
            else
            {
                parentAreaModelView.NegativeDeltaValue = NegativeDeltaValue;
            }
            // The next step compares the grandparent's children against the parent's new value, so
            // a null parent next to a zoned sibling holding a number makes the grandparent null as
            // well.
            if (!(parentAreaModelView.IsRoot))
            {
                parentAreaModelView.UpdateNegativeDeltaValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// At a HvacZone leaf, the delta is taken from the first zone in HVACZonesCollection that
        /// has an assignment, then set back to null if any assigned zone differs. Example: deltas 2
        /// and 2 give 2, deltas 2 and 3 give null, and a leaf with no assigned zone gives null.
        /// Other areas recurse into their child areas.
        /// </summary>
        protected void UpdateNegativeDeltaValueForAllAreas(AssignObjectType assignObjectType)
        {
            if (IsLeaf && assignObjectType == AssignObjectType.HvacZone)
            {
                // The delta is cleared first, so a leaf with no assigned zone ends at null rather
                // than keeping its old value.
                NegativeDeltaValue = null;
                ZoneModelView firstEeligibleZone = HVACZonesCollection.FirstOrDefault(zone => zone.AssociatedPresetAssignmentModelView != null);
                if (firstEeligibleZone != null)
                {
                    NegativeDeltaValue = firstEeligibleZone.AssociatedPresetAssignmentModelView.NegativeDeltaValue;
                }
                if (HVACZonesCollection.Any(zone => zone.AssociatedPresetAssignmentModelView != null && zone.AssociatedPresetAssignmentModelView.NegativeDeltaValue != NegativeDeltaValue))
                {
                    NegativeDeltaValue = null;
                }
                // This pushes the leaf's delta upward after the leaf's own value is final.
                UpdateNegativeDeltaValueForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childAreaModelView in AreaModelViewCollection)
                {
                    childAreaModelView.UpdateNegativeDeltaValueForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// Positive delta is handled exactly like the negative delta: first assigned zone, set to
        /// null if any assigned zone differs, then pushed upward.
        /// </summary>
        protected void UpdatePositiveDeltaValueForAllAreas(AssignObjectType assignObjectType)
        {
            if (IsLeaf && assignObjectType == AssignObjectType.HvacZone)
            {
                PositiveDeltaValue = null;
                ZoneModelView firstEeligibleZone = HVACZonesCollection.FirstOrDefault(zone => zone.AssociatedPresetAssignmentModelView != null);
                if (firstEeligibleZone != null)
                {
                    PositiveDeltaValue = firstEeligibleZone.AssociatedPresetAssignmentModelView.PositiveDeltaValue;
                }
                if (HVACZonesCollection.Any(zone => zone.AssociatedPresetAssignmentModelView != null && zone.AssociatedPresetAssignmentModelView.PositiveDeltaValue != PositiveDeltaValue))
                {
                    PositiveDeltaValue = null;
                }
                // The upward push must follow the leaf's recompute, because the parent copies or
                // compares the leaf's PositiveDeltaValue.
                UpdatePositiveDeltaValueForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childAreaModelView in AreaModelViewCollection)
                {
                    childAreaModelView.UpdatePositiveDeltaValueForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// The parent takes this area's positive delta unless a child with active single-set-point
        /// HVAC zones below it differs, in which case the parent gets null. Children without such
        /// zones do not take part.
        /// </summary>
        private void UpdatePositiveDeltaValueForAllNonLeafAreas()
        {
            AreaModelView parentAreaModelView = ParentAreaModelView as AreaModelView;
            if (parentAreaModelView.AreaModelViewCollection.Any(area => area.DescendantActiveSingleSetPointHvacZoneCount > 0 && area.PositiveDeltaValue != PositiveDeltaValue))
            {
                parentAreaModelView.PositiveDeltaValue = null;
            }
            else
            {
                parentAreaModelView.PositiveDeltaValue = PositiveDeltaValue;
            }
            // The walk repeats upward, stopping after a root parent is set.
            if (!(parentAreaModelView.IsRoot))
            {
                parentAreaModelView.UpdatePositiveDeltaValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// A reset leaves the schedule state null and flagged varying until some input seeds it.
        /// </summary>
        public void ResetHvacScheduleStateValue()
        {
            IsVaryingHvacScheduleStateValue = true;
            HvacScheduleStateValue = null;
        }

        /// <summary>
        /// Only DisplayValue is compared, so two entries with the same DisplayValue count as equal
        /// even if their other fields differ. The first entry object is kept.
        /// </summary>
        public void UpdateHvacScheduleStateValue(ParameterValueDisplayObject hvacScheduleStateValueParameter)
        {
            if (HvacScheduleStateValue == null)
            {
                if (hvacScheduleStateValueParameter != null)
                {
                    HvacScheduleStateValue = hvacScheduleStateValueParameter;
                    IsVaryingHvacScheduleStateValue = false;
                }
            }
            else
            {
                if (hvacScheduleStateValueParameter != null && HvacScheduleStateValue.DisplayValue != hvacScheduleStateValueParameter.DisplayValue)
                {
                    IsVaryingHvacScheduleStateValue = true;
                }
            }
        }

        /// <summary>
        /// The child's schedule state is merged, then a still-uniform parent takes a valued child's
        /// varying flag.
        /// </summary>
        private void UpdateHvacScheduleStateValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            UpdateHvacScheduleStateValue(leafAreaModelView.HvacScheduleStateValue);
            if (!(IsVaryingHvacScheduleStateValue) && leafAreaModelView.HvacScheduleStateValue != null)
            {
                IsVaryingHvacScheduleStateValue = leafAreaModelView.IsVaryingHvacScheduleStateValue;
            }
        }

        /// <summary>
        /// The parent is always reset and recomputed, and the walk continues up to the root.
        /// </summary>
        private void UpdateHvacScheduleStateValueForAllNonLeafAreas()
        {
            AreaModelView parentAreaModelView = ParentAreaModelView as AreaModelView;
            parentAreaModelView.ResetHvacScheduleStateValue();
            foreach (AreaModelView childAreaModelView in parentAreaModelView.AreaModelViewCollection)
            {
                parentAreaModelView.UpdateHvacScheduleStateValueForNonLeafArea(childAreaModelView);
            }
            if (!(parentAreaModelView.IsRoot))
            {
                parentAreaModelView.UpdateHvacScheduleStateValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// A zone contributes only if it is a HvacZoneShadeWithSetpoint zone with an assignment
        /// whose command is HVACOccupied or HVACUnoccupied. Under any other command the zone adds
        /// nothing.
        /// </summary>
        private void UpdateHvacScheduleStateValueForAreaFromZoneModelViewCollection()
        {
            foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
            {
                if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.HvacZoneShadeWithSetpoint)
                {
                    if (zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.HVACOccupied || zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.HVACUnoccupied)
                    {
                        // The entry is built from the assignment's schedule state: its string from
                        // BelridorEnum.GetValueString, its integer value and the command type,
                        // giving it the same shape as the entries compared above.
                        ParameterValueDisplayObject parameter = new ParameterValueDisplayObject(BelridorEnum.GetValueString(zoneModelView.AssociatedPresetAssignmentModelView.HvacScheduleStateValue), (int)zoneModelView.AssociatedPresetAssignmentModelView.HvacScheduleStateValue, zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType);
                        UpdateHvacScheduleStateValue(parameter);
                    }
                }
            }
        }
        /// <summary>
        /// This follows the same pattern as heat set points: at a HvacZone leaf it resets, rebuilds
        /// from zones and pushes upward; anywhere else it recurses into child areas.
        /// </summary>
        protected void UpdateHvacScheduleStateValueForAllAreas(AssignObjectType assignObjectType)
        {
            if (IsLeaf && assignObjectType == AssignObjectType.HvacZone)
            {
                ResetHvacScheduleStateValue();
                UpdateHvacScheduleStateValueForAreaFromZoneModelViewCollection();
                UpdateHvacScheduleStateValueForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childAreaModelView in AreaModelViewCollection)
                {
                    childAreaModelView.UpdateHvacScheduleStateValueForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// A reset leaves the trim null and flagged varying until an input seeds it.
        /// </summary>
        public void ResetTrimValue()
        {
            IsVaryingTrimValue = true;
            TrimValue = null;
        }

        /// <summary>
        /// Trim merge. Once seeded, a later entry marks the area varying if either its DisplayValue
        /// or its DisplayObjectCommand differs from the stored entry.
        /// </summary>
        public void UpdateTrimValue(ParameterValueDisplayObject trimValueParameter)
        {
            if (TrimValue == null)
            {
                if (trimValueParameter != null)
                {
                    TrimValue = trimValueParameter;
                    IsVaryingTrimValue = false;
                }
            }
            else
            {
                if (trimValueParameter != null)
                {
                    if (TrimValue.DisplayValue != trimValueParameter.DisplayValue || TrimValue.DisplayObjectCommand != trimValueParameter.DisplayObjectCommand)
                    {
                        IsVaryingTrimValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// The child's trim entry is merged, and while the parent is not varying, a child holding a
        /// trim passes its flag up.
        /// </summary>
        public void UpdateTrimValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            UpdateTrimValue(leafAreaModelView.TrimValue);
            if (!(IsVaryingTrimValue) && leafAreaModelView.TrimValue != null)
            {
                IsVaryingTrimValue = leafAreaModelView.IsVaryingTrimValue;
            }
        }

        /// <summary>
        /// The parent is always recomputed, and the recursion continues until a root parent is
        /// done.
        /// </summary>
        private void UpdateTrimValueForAllNonLeafAreas()
        {
            AreaModelView parentAreaModelView = ParentAreaModelView as AreaModelView;
            parentAreaModelView.ResetTrimValue();
            foreach (AreaModelView childAreaModelView in parentAreaModelView.AreaModelViewCollection)
            {
                parentAreaModelView.UpdateTrimValueForNonLeafArea(childAreaModelView);
            }
            if (!(parentAreaModelView.IsRoot))
            {
                parentAreaModelView.UpdateTrimValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// A leaf recomputes its trim only for OutputAndZoneGroup or
        /// OutputSwitchedShadeBasedQuantumLightingLoad assignments. For any other assignment type
        /// the method only recurses through child areas.
        /// </summary>
        private void UpdateTrimValueForAllAreas(AssignObjectType assignObjectType)
        {
            if (IsLeaf && (assignObjectType == AssignObjectType.OutputAndZoneGroup || assignObjectType == AssignObjectType.OutputSwitchedShadeBasedQuantumLightingLoad))
            {
                ResetTrimValue();
                UpdateTrimValueForAreaFromZoneModelViewCollection();
                UpdateTrimValueForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childAreaModelView in AreaModelViewCollection)
                {
                    childAreaModelView.UpdateTrimValueForAllAreas(assignObjectType);
                }
            }
        }

        private void UpdateTrimValueForAreaFromZoneModelViewCollection()
        {
            foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
            {
                // A zone counts only when it has an assignment, its control type answers true to
                // DoesSupportLoadShed, and its command is SetTrim.
                if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType.DoesSupportLoadShed() && zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.SetTrim)
                {
                    // The entry carries the trim as a percent string from
                    // I18NUtilities.ConvertToTrimPercentString, the raw Trim and the SetTrim
                    // command, so the comparison covers both text and command.
                    ParameterValueDisplayObject parameter = new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(zoneModelView.AssociatedPresetAssignmentModelView.Trim), zoneModelView.AssociatedPresetAssignmentModelView.Trim, zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType);
                    UpdateTrimValue(parameter);
                }
            }
        }

        /// <summary>
        /// AdjustSetPoints merge on a bool?. The first non-null input is stored, and a later
        /// non-null input that differs only sets the flag. Example: true then false keeps true and
        /// marks the area varying.
        /// </summary>
        public void UpdateAdjustSetPointsValue(bool? adjustSetPointsParameter)
        {
            if (!AdjustSetPoints.HasValue)
            {
                if (adjustSetPointsParameter.HasValue)
                {
                    AdjustSetPoints = adjustSetPointsParameter;
                    IsVaryingAdjustSetPoints = false;
                }
                return;
            }
            if (adjustSetPointsParameter.HasValue && AdjustSetPoints != adjustSetPointsParameter)
            {
                IsVaryingAdjustSetPoints = true;
            }
        }

        /// <summary>
        /// The child's AdjustSetPoints is merged, then a still-uniform parent takes a valued
        /// child's varying flag.
        /// </summary>
        private void UpdateAdjustSetpointsValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            UpdateAdjustSetPointsValue(leafAreaModelView.AdjustSetPoints);
            if (!(IsVaryingAdjustSetPoints) && leafAreaModelView.AdjustSetPoints.HasValue)
            {
                IsVaryingAdjustSetPoints = leafAreaModelView.IsVaryingAdjustSetPoints;
            }
        }

        /// <summary>
        /// The parent is always reset and recomputed, and the walk goes on upward until a root
        /// parent is done.
        /// </summary>
        private void UpdateAdjustSetpointsValueForAllNonLeafAreas()
        {
            AreaModelView parentAreaModelView = ParentAreaModelView as AreaModelView;
            parentAreaModelView.ResetAdjustSetPointsValue();
            foreach (AreaModelView childAreaModelView in parentAreaModelView.AreaModelViewCollection)
            {
                parentAreaModelView.UpdateAdjustSetpointsValueForNonLeafArea(childAreaModelView);
            }
            if (!(parentAreaModelView.IsRoot))
            {
                parentAreaModelView.UpdateAdjustSetpointsValueForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Only HvacZoneShadeWithSetpoint zones that have an assignment supply AdjustSetPoints.
        /// Other zones leave the leaf's value untouched.
        /// </summary>
        private void UpdateAdjustSetpointsValueForAreaFromZoneModelViewCollection()
        {
            foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
            {
                if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType == ControlType.HvacZoneShadeWithSetpoint)
                {
                    UpdateAdjustSetPointsValue(zoneModelView.AssociatedPresetAssignmentModelView.AdjustSetPoints);
                }
            }
        }
    }
}
