/*
 * Folds per-zone light level, switched level, colour and chroma settings into each area of an area
 * tree. Each area ends up holding one shared value per property, plus a flag that turns true once
 * any contributing source disagrees. Each property has a scalar Update method that adopts the
 * first non-null value and flags any later different one. A ForNonLeafArea method feeds one child
 * area into its parent and also inherits the child's own varying flag, and for chroma properties a
 * zone-collection method feeds a leaf's chroma zones in. The ForAllAreas methods walk down to leaf
 * areas for a preset; each leaf refills itself from its zones, and then a walk up the
 * ParentAreaModelView chain refolds every ancestor from all its children until the root. Because
 * the Update methods only fill a null value and never clear a varying flag, every fold is preceded
 * by the matching Reset call.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    ///  This view model class is used to represent the Area domain object on some screen (view).
    /// </summary>    
    public abstract partial class AreaModelView
    {
        /// <summary>
        /// Merges one more source's level parameter into LevelValue. The first non-null parameter
        /// is stored as is. A later one counts as a difference when its DisplayValue or
        /// DisplayString differs, or when CompareForLightLevelValue on its command returns false,
        /// with a narrower rule for the fan and shade cases below. A null parameter never changes
        /// anything, and once a first value is held IsVaryingLevelValue is only ever set here,
        /// never cleared.
        /// </summary>
        public void UpdateLevelValue(ParameterValueDisplayObject levelParameter)
        {
            if (LevelValue == null)
            {
                if (levelParameter != null)
                {
                    LevelValue = levelParameter;
                    // The first value's flag is not simply false: it is true whenever
                    // RestoreLevelValue is non-null, so such an area starts out flagged as varying
                    // even with a single source.
                    IsVaryingLevelValue = RestoreLevelValue != null;
                }
            }
            else
            {
                if (levelParameter != null)
                {
                    // Any one of the three checks failing is enough to enter the mismatch path; a
                    // false CompareForLightLevelValue result counts as a mismatch even when
                    // DisplayValue and DisplayString both agree.
                    if ((LevelValue.DisplayValue != levelParameter.DisplayValue)
                        || !LevelValue.DisplayObjectCommand.CompareForLightLevelValue(levelParameter.DisplayObjectCommand)
                        || (LevelValue.DisplayString != levelParameter.DisplayString))
                    {
                        // Update logic in case there is a mismatch of levelParameter value and displayObjectcommand in (only) Fan or SFan areas.
                        var isLevelParamFanOrSfan = levelParameter.DisplayValue == 65280
                            && levelParameter.DisplayObjectCommand == AssignmentCommandType.SetFanLevel;
                        // The fan tests look at both sides: the incoming parameter above and the
                        // stored value here, each needing DisplayValue 65280 with SetFanLevel. The
                        // shade test looks only at the stored value, so an incoming SetShadeLevel
                        // with 65280 does not by itself take the narrower path.
                        var isLevelValueFanOrSfan = LevelValue.DisplayValue == 65280
                            && LevelValue.DisplayObjectCommand == AssignmentCommandType.SetFanLevel;
                        var isShadeSetting = LevelValue.DisplayValue == 65280
                            && LevelValue.DisplayObjectCommand == AssignmentCommandType.SetShadeLevel;

                        // The narrower path also needs equal DisplayString; with different strings
                        // the area is flagged varying straight away in the else branch.
                        if ((isLevelParamFanOrSfan || isLevelValueFanOrSfan || isShadeSetting)
                            && (LevelValue.DisplayString == levelParameter.DisplayString))
                        {
                            // Inside the fan or shade case a -1 on either side suppresses the
                            // flag. Example: stored 65280 with SetFanLevel and an incoming 40 with
                            // the same DisplayString flags varying, while an incoming -1 with that
                            // string leaves the flag as it was.
                            if (levelParameter.DisplayValue != -1
                                && LevelValue.DisplayValue != -1)
                            {
                                IsVaryingLevelValue = true;
                            }
                        }
                        else
                        {
                            // Every other mismatch, including fan or shade values whose
                            // DisplayString differs, marks the area varying.
                            IsVaryingLevelValue = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Folds one child area's already computed LevelValue into this area. The child's value
        /// goes through UpdateLevelValue like any other source, and then the child's own flag is
        /// copied up, so a child that is internally varying makes this area varying even when its
        /// stored value matches.
        /// </summary>
        public void UpdateLevelValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            this.UpdateLevelValue(leafAreaModelView.LevelValue);
            // The copy happens only while this area is not yet varying, so a true flag is never
            // turned back to false, and a child with no LevelValue contributes nothing, not even
            // its flag. Example: child A holds 80 not varying, child B holds 80 but varying; after
            // A the parent holds 80, after B the values match but B's flag makes the parent
            // varying.
            if (!this.IsVaryingLevelValue && leafAreaModelView.LevelValue != null)
            {
                this.IsVaryingLevelValue = leafAreaModelView.IsVaryingLevelValue;
            }
        }

        /// <summary>
        /// Same accumulation as UpdateLevelValue for the switched level, but a difference is judged
        /// only on DisplayValue and the command comparison; DisplayString and the fan and shade
        /// exceptions play no part here.
        /// </summary>
        public void UpdateSwitchedLevelValue(ParameterValueDisplayObject switchedLevelParameter)
        {
            if (SwitchedLevelValue == null)
            {
                if (switchedLevelParameter != null)
                {
                    SwitchedLevelValue = switchedLevelParameter;
                    // As with the main level, the first value starts as varying when
                    // RestoreLevelValueForSwitchedLoads is non-null.
                    IsVaryingSwitchedLevelValue = RestoreLevelValueForSwitchedLoads != null;
                }
            }
            else
            {
                if (switchedLevelParameter != null)
                {
                    if ((SwitchedLevelValue.DisplayValue != switchedLevelParameter.DisplayValue)
                        || !SwitchedLevelValue.DisplayObjectCommand.CompareForLightLevelValue(switchedLevelParameter.DisplayObjectCommand))
                    {
                        IsVaryingSwitchedLevelValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// Accumulates ColorLevelValue: the first non-null parameter starts with the flag false,
        /// and any later parameter whose DisplayValue differs sets it true. The command and
        /// DisplayString are not compared, so two parameters differing only there count as equal.
        /// </summary>
        public void UpdateColorLevelValue(ParameterValueDisplayObject colorLevelParameter)
        {
            if (ColorLevelValue == null)
            {
                if (colorLevelParameter != null)
                {
                    ColorLevelValue = colorLevelParameter;
                    IsVaryingColorLevelValue = false;
                }
            }
            else
            {
                if (colorLevelParameter != null)
                {
                    if (ColorLevelValue.DisplayValue != colorLevelParameter.DisplayValue)
                    {
                        IsVaryingColorLevelValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// Works like UpdateColorLevelValue but for ColorTempLevelValue and its own flag. Example:
        /// inputs with DisplayValue 3000, null, 3000 leave the value at 3000 not varying; a
        /// following 4000 sets the flag while the stored value stays 3000.
        /// </summary>
        public void UpdateColorTempValue(ParameterValueDisplayObject colorTempParameter)
        {
            if (ColorTempLevelValue == null)
            {
                if (colorTempParameter != null)
                {
                    ColorTempLevelValue = colorTempParameter;
                    IsVaryingColorTempLevelValue = false;
                }
            }
            else
            {
                if (colorTempParameter != null)
                {
                    if (ColorTempLevelValue.DisplayValue != colorTempParameter.DisplayValue)
                    {
                        IsVaryingColorTempLevelValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// Child-to-parent fold for the switched level, using the same order as
        /// UpdateLevelValueForNonLeafArea: feed the child's value, then inherit its flag.
        /// </summary>
        public void UpdateSwitchedLevelValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            this.UpdateSwitchedLevelValue(leafAreaModelView.SwitchedLevelValue);
            if (!this.IsVaryingSwitchedLevelValue && leafAreaModelView.SwitchedLevelValue != null)
            {
                this.IsVaryingSwitchedLevelValue = leafAreaModelView.IsVaryingSwitchedLevelValue;
            }
        }

        /// <summary>
        /// Child-to-parent fold for ColorLevelValue; the child's flag is inherited only when the
        /// parent is not yet varying and the child has a value.
        /// </summary>
        public void UpdateColorLevelValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            this.UpdateColorLevelValue(leafAreaModelView.ColorLevelValue);
            if (!this.IsVaryingColorLevelValue && leafAreaModelView.ColorLevelValue != null)
            {
                this.IsVaryingColorLevelValue = leafAreaModelView.IsVaryingColorLevelValue;
            }
        }

        /// <summary>
        /// Child-to-parent fold for ColorTempLevelValue, calling UpdateColorTempValue and then
        /// inheriting the child's flag under the same conditions as the other folds.
        /// </summary>
        public void UpdateColorTempLevelValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            this.UpdateColorTempValue(leafAreaModelView.ColorTempLevelValue);
            if (!this.IsVaryingColorTempLevelValue && leafAreaModelView.ColorTempLevelValue != null)
            {
                this.IsVaryingColorTempLevelValue = leafAreaModelView.IsVaryingColorTempLevelValue;
            }
        }

        /// <summary>
        /// Chroma scalar accumulator, which the CIE1931Y, CCT, vibrancy, swatch, natural show,
        /// display, auto vibrancy and warm dim methods below repeat in shape. A null input is
        /// ignored, the first non-null input is stored with the flag cleared, and any later
        /// differing input sets the flag without changing the stored value.
        /// </summary>
        public void UpdateCIE1931XValue(int? newCIE1931XValue)
        {
            // Only a null stored value lets a new value in, so the first source seen wins, and the
            // order of zones or children decides which value is held when they disagree.
            if (this.CIE1931X == null)
            {
                if (newCIE1931XValue != null)
                {
                    IsVaryingCIE1931XValues = false;
                    this.CIE1931X = newCIE1931XValue;
                }
            }
            else
            {
                if (newCIE1931XValue != null)
                {
                    int? cIE1931XValue = newCIE1931XValue;
                    int? currentCIE1931XValue = this.CIE1931X;
                    // Both sides are non-null here, so this is a plain int comparison. Example:
                    // stored 120 with incoming 120 leaves the flag alone, while incoming 135 sets
                    // it.
                    if (cIE1931XValue != currentCIE1931XValue)
                    {
                        IsVaryingCIE1931XValues = true;
                    }
                }
            }
        }

        /// <summary>
        /// Update Property values of non leaf area like room level with leaf area i.e zone level.
        /// </summary>
        /// <param name="leafAreaModelView"></param>
        protected void UpdateCIE1931XValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // The child's CIE1931X goes through the scalar accumulator first, so a differing child
            // marks this area varying. Only when that leaves it not varying is the child's own
            // flag copied, which carries variation from zones deep in the tree up to rooms and
            // floors.
            this.UpdateCIE1931XValue(leafAreaModelView.CIE1931X);
            // Once true, the flag stays true for the rest of this fold, because this check skips
            // the copy and the accumulator never clears it.
            if (!this.IsVaryingCIE1931XValues)
            {
                if (leafAreaModelView.CIE1931X != null)
                {
                    this.IsVaryingCIE1931XValues = leafAreaModelView.IsVaryingCIE1931XValues;
                }
            }
        }

        /// <summary>
        /// Same accumulation as UpdateCIE1931XValue for CIE1931Y; the two values keep separate
        /// flags, so X can be varying while Y is not.
        /// </summary>
        public void UpdateCIE1931YValue(int? newCIE1931YValue)
        {
            if (this.CIE1931Y == null)
            {
                if (newCIE1931YValue != null)
                {
                    IsVaryingCIE1931YValues = false;
                    this.CIE1931Y = newCIE1931YValue;
                }
            }
            else
            {
                if (newCIE1931YValue != null)
                {
                    int? cIE1931YValue = newCIE1931YValue;
                    int? currentCIE1931YValue = this.CIE1931Y;
                    if (cIE1931YValue != currentCIE1931YValue)
                    {
                        IsVaryingCIE1931YValues = true;
                    }
                }
            }
        }

        /// <summary>
        /// Update Property values of non leaf area like room level with leaf area i.e zone level.
        /// </summary>
        /// <param name="leafAreaModelView"></param>
        protected void UpdateCIE1931YValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // Folds one child's CIE1931Y and then its flag, with the same order and null handling
            // as the CIE1931X fold.
            this.UpdateCIE1931YValue(leafAreaModelView.CIE1931Y);
            if (!this.IsVaryingCIE1931YValues)
            {
                if (leafAreaModelView.CIE1931Y != null)
                {
                    this.IsVaryingCIE1931YValues = leafAreaModelView.IsVaryingCIE1931YValues;
                }
            }
        }

        /// <summary>
        /// Accumulates CCTValue with the first-wins, flag-on-difference rule. Example: sources
        /// 2700, 2700 and null give 2700 not varying; adding 4000 sets IsVaryingCCTValues while
        /// CCTValue stays 2700.
        /// </summary>
        public void UpdateCCTValue(int? newCCTValue)
        {
            if (this.CCTValue == null)
            {
                if (newCCTValue != null)
                {
                    IsVaryingCCTValues = false;
                    this.CCTValue = newCCTValue;
                }
            }
            else
            {
                if (newCCTValue != null)
                {
                    int? cctValue = newCCTValue;
                    int? currentCCTValue = this.CCTValue;
                    if (cctValue != currentCCTValue)
                    {
                        IsVaryingCCTValues = true;
                    }
                }
            }
        }

        /// <summary>
        /// Update Property values of non leaf area like room level with leaf area i.e zone level.
        /// </summary>
        /// <param name="leafAreaModelView"></param>
        protected void UpdateCCTValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // Child-to-parent fold for CCTValue; a child with a null CCTValue is skipped entirely,
            // so an area with no contributing zones never makes its parent varying.
            this.UpdateCCTValue(leafAreaModelView.CCTValue);
            if (!this.IsVaryingCCTValues)
            {
                if (leafAreaModelView.CCTValue != null)
                {
                    this.IsVaryingCCTValues = leafAreaModelView.IsVaryingCCTValues;
                }
            }
        }

        /// <summary>
        /// Accumulates Vibrancy; zero is an ordinary value here, and only null means no
        /// contribution.
        /// </summary>
        public void UpdateVibrancyValue(int? newVibrancyValue)
        {
            if (this.Vibrancy == null)
            {
                if (newVibrancyValue != null)
                {
                    IsVaryingVibrancyValues = false;
                    this.Vibrancy = newVibrancyValue;
                }
            }
            else
            {
                if (newVibrancyValue != null)
                {
                    int? vibrancy = newVibrancyValue;
                    int? currentVibrancy = this.Vibrancy;
                    if (vibrancy != currentVibrancy)
                    {
                        IsVaryingVibrancyValues = true;
                    }
                }
            }
        }

        /// <summary>
        /// Update Property values of non leaf area like room level with leaf area i.e zone level.
        /// </summary>
        /// <param name="leafAreaModelView"></param>
        protected void UpdateVibrancyValueForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // Child-to-parent fold for Vibrancy, following the same feed-then-inherit order as the
            // other folds.
            this.UpdateVibrancyValue(leafAreaModelView.Vibrancy);
            if (!this.IsVaryingVibrancyValues)
            {
                if (leafAreaModelView.Vibrancy != null)
                {
                    this.IsVaryingVibrancyValues = leafAreaModelView.IsVaryingVibrancyValues;
                }
            }
        }

        /// <summary>
        /// Accumulates ColorSwatchTemplateID; IDs are compared only for equality, so any two
        /// different IDs count as a difference.
        /// </summary>
        public void UpdateColorSwatchTemplateIDValue(int? newColorSwatchTemplateID)
        {
            if (this.ColorSwatchTemplateID == null)
            {
                if (newColorSwatchTemplateID != null)
                {
                    IsVaryingColorSwatchTemplateIDValues = false;
                    this.ColorSwatchTemplateID = newColorSwatchTemplateID;
                }
            }
            else
            {
                if (newColorSwatchTemplateID != null)
                {
                    int? colorSwatchTemplateID = newColorSwatchTemplateID;
                    int? currentColorSwatchTemplateID = this.ColorSwatchTemplateID;
                    if (colorSwatchTemplateID != currentColorSwatchTemplateID)
                    {
                        IsVaryingColorSwatchTemplateIDValues = true;
                    }
                }
            }
        }

        /// <summary>
        /// Update Property values of non leaf area like room level with leaf area i.e zone level.
        /// </summary>
        /// <param name="leafAreaModelView"></param>
        protected void UpdateColorSwatchTemplateIDForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // Child-to-parent fold for ColorSwatchTemplateID; like every fold it reads the child's
            // stored result, which the upward walks below refresh before the parent is folded.
            this.UpdateColorSwatchTemplateIDValue(leafAreaModelView.ColorSwatchTemplateID);
            if (!this.IsVaryingColorSwatchTemplateIDValues)
            {
                if (leafAreaModelView.ColorSwatchTemplateID != null)
                {
                    this.IsVaryingColorSwatchTemplateIDValues = leafAreaModelView.IsVaryingColorSwatchTemplateIDValues;
                }
            }
        }

        /// <summary>
        /// Accumulates NaturalShowObjectId with the same rule as the other chroma scalars.
        /// </summary>
        public void UpdateNaturalShowObjectId(int? naturalShowObjectId)
        {
            if (NaturalShowObjectId == null)
            {
                if (naturalShowObjectId != null)
                {
                    IsVaryingNaturalShowObjectIdValues = false;
                    NaturalShowObjectId = naturalShowObjectId;
                }
            }
            else
            {
                if (naturalShowObjectId != null)
                {
                    int? newNaturalShowObjectId = naturalShowObjectId;
                    int? currentNaturalShowObjectId = NaturalShowObjectId;
                    if (newNaturalShowObjectId != currentNaturalShowObjectId)
                    {
                        IsVaryingNaturalShowObjectIdValues = true;
                    }
                }
            }
        }

        /// <summary>
        /// Accumulates KaleidoDisplayID. Unlike the other scalars, a stored int.MinValue is treated
        /// the same as null, so it is replaced by the next non-null input and the flag is cleared.
        /// </summary>
        public void UpdateKaleidoDisplayID(int? kaleidoDisplayID)
        {
            // Only the stored side gets this exception. Example: stored int.MinValue with incoming
            // 7 stores 7 with the flag false, but stored 7 with incoming int.MinValue counts as a
            // difference and sets the flag.
            if (this.KaleidoDisplayID == null || this.KaleidoDisplayID == int.MinValue)
            {
                if (kaleidoDisplayID != null)
                {
                    IsVaryingKaleidoDisplayIDValues = false;
                    this.KaleidoDisplayID = kaleidoDisplayID;
                }
            }
            else
            {
                if (kaleidoDisplayID != null)
                {
                    int? displayID = kaleidoDisplayID;
                    int? currentDisplayID = this.KaleidoDisplayID;
                    if (displayID != currentDisplayID)
                    {
                        IsVaryingKaleidoDisplayIDValues = true;
                    }
                }
            }
        }

        /// <summary>
        /// Update Property values of non leaf area like room level with leaf area i.e zone level.
        /// </summary>
        /// <param name="leafAreaModelView"></param>
        protected void UpdateNaturalShowObjectIdForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // Child-to-parent fold for NaturalShowObjectId.
            this.UpdateNaturalShowObjectId(leafAreaModelView.NaturalShowObjectId);
            if (!this.IsVaryingNaturalShowObjectIdValues)
            {
                if (leafAreaModelView.NaturalShowObjectId != null)
                {
                    this.IsVaryingNaturalShowObjectIdValues = leafAreaModelView.IsVaryingNaturalShowObjectIdValues;
                }
            }
        }

        /// <summary>
        /// Update Property values of non leaf area like room level with leaf area i.e display level.
        /// </summary>
        /// <param name="leafAreaModelView"></param>
        protected void UpdateKaleidoDisplayIDForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // Child-to-parent fold for KaleidoDisplayID; because the int.MinValue handling lives
            // in UpdateKaleidoDisplayID, a parent still holding int.MinValue takes the child's
            // value.
            this.UpdateKaleidoDisplayID(leafAreaModelView.KaleidoDisplayID);
            if (!this.IsVaryingKaleidoDisplayIDValues)
            {
                // Only a null child value skips the flag copy; a child holding int.MinValue still
                // passes its flag up.
                if (leafAreaModelView.KaleidoDisplayID != null)
                {
                    this.IsVaryingKaleidoDisplayIDValues = leafAreaModelView.IsVaryingKaleidoDisplayIDValues;
                }
            }
        }

        /// <summary>
        /// Accumulates IsAutoVibrancyOn as a three-state value: null means no contribution, and one
        /// true with one false marks the area varying while keeping whichever was seen first.
        /// </summary>
        public void UpdateAutoVibrancyValue(bool? newAutoVibrancyValue)
        {
            if (this.IsAutoVibrancyOn == null)
            {
                if (newAutoVibrancyValue != null)
                {
                    IsVaryingAutoVibrancyValues = false;
                    this.IsAutoVibrancyOn = newAutoVibrancyValue;
                }
            }
            else
            {
                if (newAutoVibrancyValue != null)
                {
                    bool? isAutoVibrancyOn = newAutoVibrancyValue;
                    bool? currentIsAutoVibrancyOn = this.IsAutoVibrancyOn;
                    if (isAutoVibrancyOn != currentIsAutoVibrancyOn)
                    {
                        IsVaryingAutoVibrancyValues = true;
                    }
                }
            }
        }

        /// <summary>
        /// Update Property values of non leaf area like room level with leaf area i.e zone level.
        /// </summary>
        /// <param name="leafAreaModelView"></param>
        protected void UpdateAutoVibrancyForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // Child-to-parent fold for IsAutoVibrancyOn.
            this.UpdateAutoVibrancyValue(leafAreaModelView.IsAutoVibrancyOn);
            if (!this.IsVaryingAutoVibrancyValues)
            {
                if (leafAreaModelView.IsAutoVibrancyOn != null)
                {
                    this.IsVaryingAutoVibrancyValues = leafAreaModelView.IsVaryingAutoVibrancyValues;
                }
            }
        }

        /// <summary>
        /// Accumulates WarmDimCurveId with the same first-wins, flag-on-difference rule.
        /// </summary>
        public void UpdateWarmDimCurveIdValue(int? newWarmDimCurveIdValue)
        {
            if (this.WarmDimCurveId == null)
            {
                if (newWarmDimCurveIdValue != null)
                {
                    IsVaryingWarmDimCurveIdValues = false;
                    this.WarmDimCurveId = newWarmDimCurveIdValue;
                }
            }
            else
            {
                if (newWarmDimCurveIdValue != null)
                {
                    int? warmDimCurveIdValue = newWarmDimCurveIdValue;
                    int? currentWarmDimCurveIdValue = this.WarmDimCurveId;
                    if (warmDimCurveIdValue != currentWarmDimCurveIdValue)
                    {
                        IsVaryingWarmDimCurveIdValues = true;
                    }
                }
            }
        }

        /// <summary>
        /// Update Property values of non leaf area like room level with leaf area i.e zone level.
        /// </summary>
        /// <param name="leafAreaModelView"></param>
        protected void UpdateWarmDimCurveIdForNonLeafArea(AreaModelView leafAreaModelView)
        {
            // Child-to-parent fold for WarmDimCurveId, the last of the per-property folds used by
            // the upward walks below.
            this.UpdateWarmDimCurveIdValue(leafAreaModelView.WarmDimCurveId);
            if (!this.IsVaryingWarmDimCurveIdValues)
            {
                if (leafAreaModelView.WarmDimCurveId != null)
                {
                    this.IsVaryingWarmDimCurveIdValues = leafAreaModelView.IsVaryingWarmDimCurveIdValues;
                }
            }
        }

        /// <summary>
        /// This method uses the zone model views in the area and updated the CIE1931X value of area.
        /// </summary>
        private void UpdateCIE1931XValueForAreaFromZoneModelViewCollection()
        {
            // Leaf-level source for CIE1931X. Every zone with an associated preset assignment and
            // a chroma control type feeds its assignment's value, in collection order. Other zones
            // are skipped, so a leaf with no such zones keeps whatever value it held before this
            // loop.
            foreach (ZoneModelView zone in this.ZoneModelViewCollection)
            {
                // The null check comes first, and the && short-circuit means ControlType is only
                // tested for zones that have an assignment.
                if (zone.AssociatedPresetAssignmentModelView != null
                    && zone.ControlType.IsChromaZoneControlType())
                {
                    this.UpdateCIE1931XValue(zone.AssociatedPresetAssignmentModelView.CIE1931X);
                }
            }
        }

        /// <summary>
        /// This method uses the zone model views in the area and updated the CIE1931Y value of area.
        /// </summary>
        private void UpdateCIE1931YValueForAreaFromZoneModelViewCollection()
        {
            // Same zone filter as the CIE1931X loop, feeding CIE1931Y.
            foreach (ZoneModelView zone in this.ZoneModelViewCollection)
            {
                if (zone.AssociatedPresetAssignmentModelView != null
                    && zone.ControlType.IsChromaZoneControlType())
                {
                    this.UpdateCIE1931YValue(zone.AssociatedPresetAssignmentModelView.CIE1931Y);
                }
            }
        }

        /// <summary>
        /// This method uses the zone model views in the area and updated the CCT value of area.
        /// </summary>
        private void UpdateCCTValueForAreaFromZoneModelViewCollection()
        {
            // Feeds the CCT of each assigned chroma zone; an assignment with a null CCTValue is
            // ignored by UpdateCCTValue.
            foreach (ZoneModelView zone in this.ZoneModelViewCollection)
            {
                if (zone.AssociatedPresetAssignmentModelView != null
                    && zone.ControlType.IsChromaZoneControlType())
                {
                    this.UpdateCCTValue(zone.AssociatedPresetAssignmentModelView.CCTValue);
                }
            }
        }

        /// <summary>
        /// This method uses the zone model views in the area and updated the Vibrancy value of area.
        /// </summary>
        private void UpdateVibrancyValueForAreaFromZoneModelViewCollection()
        {
            // Feeds vibrancy from the same filtered zones.
            foreach (ZoneModelView zone in this.ZoneModelViewCollection)
            {
                if (zone.AssociatedPresetAssignmentModelView != null
                    && zone.ControlType.IsChromaZoneControlType())
                {
                    this.UpdateVibrancyValue(zone.AssociatedPresetAssignmentModelView.Vibrancy);
                }
            }
        }

        /// <summary>
        /// This method uses the zone model views in the area and updated the ColorSwatchTemplateID value of area.
        /// </summary>
        private void UpdateColorSwatchTemplateIDValueForAreaFromZoneModelViewCollection()
        {
            // Feeds ColorSwatchTemplateID from the same filtered zones.
            foreach (ZoneModelView zone in this.ZoneModelViewCollection)
            {
                if (zone.AssociatedPresetAssignmentModelView != null
                    && zone.ControlType.IsChromaZoneControlType())
                {
                    this.UpdateColorSwatchTemplateIDValue(zone.AssociatedPresetAssignmentModelView.ColorSwatchTemplateID);
                }
            }
        }

        /// <summary>
        /// This method uses the zone model views in the area and updated the Auto Vibrancy value of area.
        /// </summary>
        private void UpdateAutoVibrancyValueForAreaFromZoneModelViewCollection()
        {
            // Feeds IsAutoVibrancyOn from the same filtered zones; a null on an assignment does
            // not count as off.
            foreach (ZoneModelView zone in this.ZoneModelViewCollection)
            {
                if (zone.AssociatedPresetAssignmentModelView != null
                    && zone.ControlType.IsChromaZoneControlType())
                {
                    this.UpdateAutoVibrancyValue(zone.AssociatedPresetAssignmentModelView.IsAutoVibrancyOn);
                }
            }
        }

        /// <summary>
        /// This method uses the zone model views in the area and updated the WarmDimCurveId value of area.
        /// </summary>
        private void UpdateWarmDimCurveIdValueForAreaFromZoneModelViewCollection()
        {
            // Feeds WarmDimCurveId from the same filtered zones.
            foreach (ZoneModelView zone in this.ZoneModelViewCollection)
            {
                if (zone.AssociatedPresetAssignmentModelView != null
                    && zone.ControlType.IsChromaZoneControlType())
                {
                    this.UpdateWarmDimCurveIdValue(zone.AssociatedPresetAssignmentModelView.WarmDimCurveId);
                }
            }
        }

        /// <summary>
        /// This method uses the zone model views in the area and updated the NaturalShowObjectId value of area.
        /// </summary>
        private void UpdateNaturalShowObjectIdValueForAreaFromZoneModelViewCollection()
        {
            // Feeds NaturalShowObjectId from the same filtered zones.
            foreach (ZoneModelView zone in this.ZoneModelViewCollection)
            {
                if (zone.AssociatedPresetAssignmentModelView != null
                    && zone.ControlType.IsChromaZoneControlType())
                {
                    this.UpdateNaturalShowObjectId(zone.AssociatedPresetAssignmentModelView.NaturalShowObjectId);
                }
            }
        }

        /// <summary>
        /// This method uses the zone model views in the area and updated the KaleidoDisplayID value of area.
        /// </summary>
        private void UpdateKaleidoDisplayIDValueForAreaFromZoneModelViewCollection()
        {
            // Feeds KaleidoDisplayID from the same filtered zones, so the int.MinValue rule
            // applies to zone values too.
            foreach (ZoneModelView zone in this.ZoneModelViewCollection)
            {
                if (zone.AssociatedPresetAssignmentModelView != null
                    && zone.ControlType.IsChromaZoneControlType())
                {
                    this.UpdateKaleidoDisplayID(zone.AssociatedPresetAssignmentModelView.KaleidoDisplayID);
                }
            }
        }

        /// <summary>
        /// Recomputes CIE1931X on every ancestor of this area, nearest first. Called on a leaf, it
        /// takes the parent, resets its value and refolds it from all its child areas. It then
        /// repeats from the parent, so the next pass handles the grandparent, and it stops once the
        /// root has been refolded.
        /// </summary>
        private void UpdateCIE1931XPropertyForAllNonLeafAreas()
        {
            // Needs a non-null ParentAreaModelView; the root is never the area this is called on
            // during the recursion, because the IsRoot check below stops one level earlier.
            AreaModelView tempAreaModelView = this.ParentAreaModelView;
            // The reset must come before the loop: the Update methods only fill a null value and
            // never clear a varying flag, so without it the previous result would linger.
            tempAreaModelView.ResetCIE1931XValue();
            // Every child is refolded, not only the one that changed, so the ancestor reflects all
            // siblings. Example: a floor with three leaf rooms is refolded three times, and the
            // last pass, run after every room is done, gives the final result.
            foreach (AreaModelView childArea in tempAreaModelView.AreaModelViewCollection)
            {
                tempAreaModelView.UpdateCIE1931XValueForNonLeafArea(childArea);
            }
            // Continues upward only while the area just refolded is not the root.
            if (!tempAreaModelView.IsRoot)
            {
                // Called on the parent, so inside that call ParentAreaModelView is the
                // grandparent; each level is refolded after the one below it and reads its
                // children's fresh values.
                this.ParentAreaModelView.UpdateCIE1931XPropertyForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Upward recomputation for CIE1931Y, with the same reset, refold and IsRoot stop as the
        /// CIE1931X walk.
        /// </summary>
        private void UpdateCIE1931YPropertyForAllNonLeafAreas()
        {
            AreaModelView tempAreaModelView = this.ParentAreaModelView;
            tempAreaModelView.ResetCIE1931YValue();
            foreach (AreaModelView childArea in tempAreaModelView.AreaModelViewCollection)
            {
                tempAreaModelView.UpdateCIE1931YValueForNonLeafArea(childArea);
            }
            if (!tempAreaModelView.IsRoot)
            {
                this.ParentAreaModelView.UpdateCIE1931YPropertyForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Upward recomputation for CCTValue; each leaf costs one refold per ancestor, so a whole
        /// tree pass does roughly depth times leaf count refolds.
        /// </summary>
        private void UpdateCCTPropertyForAllNonLeafAreas()
        {
            AreaModelView tempAreaModelView = this.ParentAreaModelView;
            tempAreaModelView.ResetCCTValue();
            foreach (AreaModelView childArea in tempAreaModelView.AreaModelViewCollection)
            {
                tempAreaModelView.UpdateCCTValueForNonLeafArea(childArea);
            }
            if (!tempAreaModelView.IsRoot)
            {
                this.ParentAreaModelView.UpdateCCTPropertyForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Upward recomputation for Vibrancy with the same reset-then-refold order.
        /// </summary>
        private void UpdateVibrancyPropertyForAllNonLeafAreas()
        {
            AreaModelView tempAreaModelView = this.ParentAreaModelView;
            tempAreaModelView.ResetVibrancyValue();
            foreach (AreaModelView childArea in tempAreaModelView.AreaModelViewCollection)
            {
                tempAreaModelView.UpdateVibrancyValueForNonLeafArea(childArea);
            }
            if (!tempAreaModelView.IsRoot)
            {
                this.ParentAreaModelView.UpdateVibrancyPropertyForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Upward recomputation for IsAutoVibrancyOn with the same reset-then-refold order.
        /// </summary>
        private void UpdateAutoVibrancyPropertyForAllNonLeafAreas()
        {
            AreaModelView tempAreaModelView = this.ParentAreaModelView;
            tempAreaModelView.ResetAutoVibrancyValue();
            foreach (AreaModelView childArea in tempAreaModelView.AreaModelViewCollection)
            {
                tempAreaModelView.UpdateAutoVibrancyForNonLeafArea(childArea);
            }
            if (!tempAreaModelView.IsRoot)
            {
                this.ParentAreaModelView.UpdateAutoVibrancyPropertyForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Upward recomputation for ColorSwatchTemplateID with the same reset-then-refold order.
        /// </summary>
        private void UpdateColorSwatchTemplateIDPropertyForAllNonLeafAreas()
        {
            AreaModelView tempAreaModelView = this.ParentAreaModelView;
            tempAreaModelView.ResetColorSwatchTemplateIDValue();
            foreach (AreaModelView childArea in tempAreaModelView.AreaModelViewCollection)
            {
                tempAreaModelView.UpdateColorSwatchTemplateIDForNonLeafArea(childArea);
            }
            if (!tempAreaModelView.IsRoot)
            {
                this.ParentAreaModelView.UpdateColorSwatchTemplateIDPropertyForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Upward recomputation for WarmDimCurveId with the same reset-then-refold order.
        /// </summary>
        private void UpdateWarmDimCurveIdPropertyForAllNonLeafAreas()
        {
            AreaModelView tempAreaModelView = this.ParentAreaModelView;
            tempAreaModelView.ResetWarmDimCurveIdValue();
            foreach (AreaModelView childArea in tempAreaModelView.AreaModelViewCollection)
            {
                tempAreaModelView.UpdateWarmDimCurveIdForNonLeafArea(childArea);
            }
            if (!tempAreaModelView.IsRoot)
            {
                this.ParentAreaModelView.UpdateWarmDimCurveIdPropertyForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Upward recomputation for NaturalShowObjectId with the same reset-then-refold order.
        /// </summary>
        private void UpdateNaturalShowObjectIdPropertyForAllNonLeafAreas()
        {
            AreaModelView tempAreaModelView = this.ParentAreaModelView;
            tempAreaModelView.ResetNaturalShowObjectIdValue();
            foreach (AreaModelView childArea in tempAreaModelView.AreaModelViewCollection)
            {
                tempAreaModelView.UpdateNaturalShowObjectIdForNonLeafArea(childArea);
            }
            if (!tempAreaModelView.IsRoot)
            {
                this.ParentAreaModelView.UpdateNaturalShowObjectIdPropertyForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Upward recomputation for KaleidoDisplayID; the refold goes through
        /// UpdateKaleidoDisplayID, so the int.MinValue rule also applies at each ancestor.
        /// </summary>
        private void UpdateKaleidoDisplayIDPropertyForAllNonLeafAreas()
        {
            AreaModelView tempAreaModelView = this.ParentAreaModelView;
            tempAreaModelView.ResetKaleidoDisplayIDValue();
            foreach (AreaModelView childArea in tempAreaModelView.AreaModelViewCollection)
            {
                tempAreaModelView.UpdateKaleidoDisplayIDForNonLeafArea(childArea);
            }
            if (!tempAreaModelView.IsRoot)
            {
                this.ParentAreaModelView.UpdateKaleidoDisplayIDPropertyForAllNonLeafAreas();
            }
        }

        /// <summary>
        /// Sets CIE1931X, CIE1931Y, CCT, Vibrancy values and calls the method to 
        /// set Chroma properties based on chroma zone property settings for all areas recursively. 
        /// </summary>
        /// <param name="assignObjectType"></param>
        protected void UpdateChromaPropertiesForAllAreas(AssignObjectType assignObjectType)
        {
            // Each property walk runs over the whole tree by itself and touches only its own value
            // and flag, so their order among themselves does not change the area results.
            this.UpdateCIE1931XForAllAreas(assignObjectType);
            this.UpdateCIE1931YForAllAreas(assignObjectType);
            this.UpdateCCTForAllAreas(assignObjectType);
            this.UpdateVibrancyForAllAreas(assignObjectType);
            this.UpdateColorSwatchTemplateIDForAllAreas(assignObjectType);
            this.UpdateAutoVibrancyForAllAreas(assignObjectType);
            this.UpdateWarmDimCurveIdForAllAreas(assignObjectType);
            this.UpdateNaturalShowObjectIdForAllAreas(assignObjectType);
            this.UpdateKaleidoDisplayIDForAllAreas(assignObjectType);
            // The zone layer update runs once, after all nine area walks have finished.
            this.ZoneLayerModelViewCollection.UpdateChromaPropertiesForAllZoneLayers();
        }

        /// <summary>
        /// Sets the CIE1931X value for the preset/PV on all areas 
        /// </summary>
        /// <param name="assignObjectType"></param>
        protected void UpdateCIE1931XForAllAreas(AssignObjectType assignObjectType)
        {
            // Only a leaf area under a Preset assignment is recomputed from its zones; anything
            // else, including a leaf under another AssignObjectType, just recurses into
            // AreaModelViewCollection.
            if (this.IsLeaf && assignObjectType == AssignObjectType.Preset)
            {
                // Order matters: reset, fold the zones, then walk up, so the ancestors read this
                // leaf's new value rather than its old one.
                this.ResetCIE1931XValue();
                this.UpdateCIE1931XValueForAreaFromZoneModelViewCollection();
                // Each leaf triggers a full walk to the root, so ancestors are recomputed many
                // times in one call; for each area, the walk from the last leaf beneath it leaves
                // the final value.
                this.UpdateCIE1931XPropertyForAllNonLeafAreas();
            }
            else
            {
                // Depth-first descent; since each leaf updates its own ancestors, nothing is
                // refolded here after the loop.
                foreach (AreaModelView childArea in this.AreaModelViewCollection)
                {
                    childArea.UpdateCIE1931XForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// Sets the CIE1931Y value for the preset/PV on all areas 
        /// </summary>
        /// <param name="assignObjectType"></param>
        protected void UpdateCIE1931YForAllAreas(AssignObjectType assignObjectType)
        {
            // Same leaf-only Preset recompute and downward recursion for CIE1931Y.
            if (this.IsLeaf && assignObjectType == AssignObjectType.Preset)
            {
                this.ResetCIE1931YValue();
                this.UpdateCIE1931YValueForAreaFromZoneModelViewCollection();
                this.UpdateCIE1931YPropertyForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childArea in this.AreaModelViewCollection)
                {
                    childArea.UpdateCIE1931YForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// Sets the CCT value for the preset/PV on all areas 
        /// </summary>
        /// <param name="assignObjectType"></param>
        protected void UpdateCCTForAllAreas(AssignObjectType assignObjectType)
        {
            // Same leaf-only Preset recompute and downward recursion for CCTValue.
            if (this.IsLeaf && assignObjectType == AssignObjectType.Preset)
            {
                this.ResetCCTValue();
                this.UpdateCCTValueForAreaFromZoneModelViewCollection();
                this.UpdateCCTPropertyForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childArea in this.AreaModelViewCollection)
                {
                    childArea.UpdateCCTForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// Sets the Vibrancy value for the preset/PV on all areas 
        /// </summary>
        /// <param name="assignObjectType"></param>
        protected void UpdateVibrancyForAllAreas(AssignObjectType assignObjectType)
        {
            // Same leaf-only Preset recompute and downward recursion for Vibrancy.
            if (this.IsLeaf && assignObjectType == AssignObjectType.Preset)
            {
                this.ResetVibrancyValue();
                this.UpdateVibrancyValueForAreaFromZoneModelViewCollection();
                this.UpdateVibrancyPropertyForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childArea in this.AreaModelViewCollection)
                {
                    childArea.UpdateVibrancyForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// Sets the Auto Vibrancy value for the preset/PV on all areas 
        /// </summary>
        /// <param name="assignObjectType"></param>
        protected void UpdateAutoVibrancyForAllAreas(AssignObjectType assignObjectType)
        {
            // Same leaf-only Preset recompute and downward recursion for IsAutoVibrancyOn.
            if (this.IsLeaf && assignObjectType == AssignObjectType.Preset)
            {
                this.ResetAutoVibrancyValue();
                this.UpdateAutoVibrancyValueForAreaFromZoneModelViewCollection();
                this.UpdateAutoVibrancyPropertyForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childArea in this.AreaModelViewCollection)
                {
                    childArea.UpdateAutoVibrancyForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// Sets the WarmDimCurve Id value for the preset/PV on all areas 
        /// </summary>
        /// <param name="assignObjectType"></param>
        protected void UpdateWarmDimCurveIdForAllAreas(AssignObjectType assignObjectType)
        {
            // Same leaf-only Preset recompute and downward recursion for WarmDimCurveId.
            if (this.IsLeaf && assignObjectType == AssignObjectType.Preset)
            {
                this.ResetWarmDimCurveIdValue();
                this.UpdateWarmDimCurveIdValueForAreaFromZoneModelViewCollection();
                this.UpdateWarmDimCurveIdPropertyForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childArea in this.AreaModelViewCollection)
                {
                    childArea.UpdateWarmDimCurveIdForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// Sets the NaturalShowObject Id value for the preset/PV on all areas 
        /// </summary>
        /// <param name="assignObjectType"></param>
        protected void UpdateNaturalShowObjectIdForAllAreas(AssignObjectType assignObjectType)
        {
            // Same leaf-only Preset recompute and downward recursion for NaturalShowObjectId.
            if (this.IsLeaf && assignObjectType == AssignObjectType.Preset)
            {
                this.ResetNaturalShowObjectIdValue();
                this.UpdateNaturalShowObjectIdValueForAreaFromZoneModelViewCollection();
                this.UpdateNaturalShowObjectIdPropertyForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childArea in this.AreaModelViewCollection)
                {
                    childArea.UpdateNaturalShowObjectIdForAllAreas(assignObjectType);
                }
            }
        }


        /// <summary>
        /// Sets the KaleidoDisplay Id value for the preset/PV on all areas 
        /// </summary>
        /// <param name="assignObjectType"></param>
        protected void UpdateKaleidoDisplayIDForAllAreas(AssignObjectType assignObjectType)
        {
            // Same leaf-only Preset recompute and downward recursion for KaleidoDisplayID.
            if (this.IsLeaf && assignObjectType == AssignObjectType.Preset)
            {
                this.ResetKaleidoDisplayIDValue();
                this.UpdateKaleidoDisplayIDValueForAreaFromZoneModelViewCollection();
                this.UpdateKaleidoDisplayIDPropertyForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childArea in this.AreaModelViewCollection)
                {
                    childArea.UpdateKaleidoDisplayIDForAllAreas(assignObjectType);
                }
            }
        }

        /// <summary>
        /// Sets the ColorSwatchTemplate Id value for the preset/PV on all areas 
        /// </summary>
        /// <param name="assignObjectType"></param>
        protected void UpdateColorSwatchTemplateIDForAllAreas(AssignObjectType assignObjectType)
        {
            // Same leaf-only Preset recompute and downward recursion for ColorSwatchTemplateID;
            // UpdateChromaPropertiesForAllAreas calls it fifth, and its result does not depend on
            // that position.
            if (this.IsLeaf && assignObjectType == AssignObjectType.Preset)
            {
                this.ResetColorSwatchTemplateIDValue();
                this.UpdateColorSwatchTemplateIDValueForAreaFromZoneModelViewCollection();
                this.UpdateColorSwatchTemplateIDPropertyForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView childArea in this.AreaModelViewCollection)
                {
                    childArea.UpdateColorSwatchTemplateIDForAllAreas(assignObjectType);
                }
            }
        }
    }
}
