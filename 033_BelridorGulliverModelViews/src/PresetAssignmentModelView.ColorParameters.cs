/*
 * Holds the editable state of one preset assignment and keeps its colour parameters from
 * conflicting. When one colour parameter is set, UpdateDepenedentParametersForOblaniaProgramming
 * clears the parameters that cannot coexist with it and may derive a vibrancy value. Every such
 * write goes through UpdatePresetAssignmentParameterForOblaniaProgramming, which updates the
 * PresetAssignment domain object first and then the matching backing field and its change
 * notification. int.MinValue marks an integer parameter as unset throughout. Other helpers zero
 * fade or delay when they are disabled for the control type, clear the temperature and warm-dim
 * fields, and find the enclosing Natural Light Optimizer stage through the parent chain.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This will work as an wrapper class to the actual preset assignment domain object
    /// It will also have all the states for the various properties to be shown for the preset programming
    /// </summary>
    public partial class PresetAssignmentModelView : DomainObjectModelViewBase, IParentModelViewType<PresetModelView, Preset>, IParentModelViewType<SceneModelView, Scene>
    {
        /// <summary>
        /// int.MinValue marks the level as not yet set, the same unset marker the colour parameters
        /// use.
        /// </summary>
        private int level = int.MinValue;
        /// <summary>
        /// Each HVAC and blind value starts at its Null or None member, so nothing is reported as
        /// chosen until a value is assigned.
        /// </summary>
        private HvacScheduleState hvacScheduleStateValue = HvacScheduleState.Null;
        private HvacOperatingMode hvacOperatingModeValue = HvacOperatingMode.Null;
        private HvacFanSpeed hvacFanSpeedValue = HvacFanSpeed.Null;
        private VenetianBlindAffectedProperties venetianBlindAffectedValue = VenetianBlindAffectedProperties.None;

        /// <summary>
        /// Contains commands specific to Soft Sheer fabric
        /// </summary>
        private static Dictionary<AssignmentCommandParameterType, List<ParameterValueDisplayObject>> softSheerParameters = new Dictionary<AssignmentCommandParameterType, List<ParameterValueDisplayObject>>();

        /// <summary>
        /// The two checks are independent: a chroma zone control type with fade disabled gets Fade
        /// 0, and a white-tune smart lamp with delay disabled gets Delay 0. A type that matches
        /// neither keeps both values.
        /// </summary>
        private void UpdateFadeAndDelayValueIfNeeded()
        {
            // Making fade as 0 (as Applicable To reset fade value which are not as per xml configuration)
            if (AssignmentControlType.IsChromaZoneControlType() && FadeEnabled == false)
            {
                Fade = 0;
            }

            if (AssignmentControlType.IsWhiteTuneSmartLamp() && DelayEnabled == false)
            {
                Delay = 0;
            }
        }

        /// <summary>
        /// Only the view's backing fields and notifications change here; unlike
        /// UpdatePresetAssignmentParameterForOblaniaProgramming, PresetAssignment itself is not
        /// written.
        /// </summary>
        private void ResetConflictingGoToLoadStateParameters()
        {
            cctValue = int.MinValue;
            warmDimCurveId = int.MinValue;

            // The fields were assigned directly and not through the property setters, so the
            // notifications have to be raised by hand for bound controls to refresh.
            OnPropertyChanged("CCTValue");
            OnPropertyChanged("WarmDimCurveId");
        }


        /// <summary>
        /// Function to get the Natural Light Optimizer Stage Model view
        /// </summary>
        /// <returns></returns>
        private NaturalLightOptimizerStageModelView GetNLOStageModelView()
        {
            // The result is non-null only when the parent chain is exactly PresetModelView, then
            // ProgrammingModelView, then NaturalLightOptimizerStageModelView. A missing link or a
            // parent of any other type at any level returns null.
            NaturalLightOptimizerStageModelView nloModelView = null;

            PresetModelView presetModelView = ParentModelView as PresetModelView;

            if (presetModelView != null)
            {
                ProgrammingModelView programmingModelView = presetModelView.ParentModelView as ProgrammingModelView;
                if (programmingModelView != null)
                {
                    NaturalLightOptimizerStageModelView nloStageModelView = programmingModelView.ParentModelView as NaturalLightOptimizerStageModelView;

                    if (nloStageModelView != null)
                    {
                        nloModelView = nloStageModelView;
                    }
                }
            }

            return nloModelView;
        }


        /// <summary>
        /// This will handle the dependent parameter updates for the input command parameter for Oblania Programming
        /// </summary>
        /// <param name="assignmentCommandParameterType"></param>
        private void UpdateDepenedentParametersForOblaniaProgramming(AssignmentCommandParameterType assignmentCommandParameterType)
        {
            // Each case acts only when the parameter that just changed holds a real value.
            // Clearing a parameter to int.MinValue therefore never clears its partners, except in
            // the WhiteOverride case, which has no such check. The calls below write through
            // UpdatePresetAssignmentParameterForOblaniaProgramming, which does not call back into
            // this method, so clearing one parameter never sets off a second round of clearing.
            switch (assignmentCommandParameterType)
            {
                case AssignmentCommandParameterType.CCTValue:

                    if (this.CCTValue != int.MinValue)
                    {
                        //Need to set the dependent parameters cie1931X, cie1931Y, WarmDimCurveId & ColorSwatchTemplateId to Null (0xFFFF)
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.CIE1931X, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.CIE1931Y, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.WarmDimCurveId, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.ColorSwatchTemplateID, int.MinValue);

                        // With auto vibrancy on, the vibrancy is derived from the new colour
                        // temperature, which was just kept while every other colour source was
                        // cleared.
                        if (this.IsAutoVibrancyOn)
                        {
                            UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.Vibrancy, ColorConversion.GetVibrancyForOptimalCRIFromCCT(this.CCTValue));
                        }
                    }
                    break;
                case AssignmentCommandParameterType.CIE1931X:
                    
                    if (this.CIE1931X != int.MinValue)
                    {
                        //Need to set the dependent parameters CCTValue, warmDimCurveId & ColorSwatchTemplateId to Null (0xFFFF)
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.CCTValue, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.WarmDimCurveId, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.ColorSwatchTemplateID, int.MinValue);
                        
                        // An existing vibrancy is kept; the default colour vibrancy is written
                        // only when none is set yet. The Y case below applies the same rule.
                        if (this.Vibrancy == int.MinValue)
                        {
                            UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.Vibrancy, ColorModel.VibrancyValueForDefaultColor);
                        }
                    }

                    break;
                case AssignmentCommandParameterType.CIE1931Y:

                    if (this.CIE1931Y != int.MinValue)
                    {
                        //Need to set the dependent parameters CCTValue, WarmDimCurveId & ColorSwatchTemplateId to Null (0xFFFF)
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.CCTValue, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.WarmDimCurveId, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.ColorSwatchTemplateID, int.MinValue);
                        
                        if (this.Vibrancy == int.MinValue)
                        {
                            UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.Vibrancy, ColorModel.VibrancyValueForDefaultColor);
                        }
                    }

                    break;
                case AssignmentCommandParameterType.ColorSwatchTemplateID:

                    // A swatch rules out every other colour source, vibrancy included. This is the
                    // only case that clears Vibrancy instead of setting it.
                    if (this.ColorSwatchTemplateID != int.MinValue)
                    {
                        //Need to set the dependent parameters CIE1931X, CIE1931Y, CCTValue, WarmDimCurveId & Vibrancy to Null (0xFFFF)
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.CIE1931X, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.CIE1931Y, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.CCTValue, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.WarmDimCurveId, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.Vibrancy, int.MinValue);
                    }

                    break;

                case AssignmentCommandParameterType.WarmDimCurveId:

                    if (this.WarmDimCurveId != int.MinValue)
                    {
                        //Need to set the dependent parameters CIE1931X, CIE1931Y, CCTValue & ColorSwatchTemplateId to Null (0xFFFF)
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.CIE1931X, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.CIE1931Y, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.CCTValue, int.MinValue);
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.ColorSwatchTemplateID, int.MinValue);

                        //If warm dim curve is selected, set vibrancy to 25
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.Vibrancy, 25);
                        //If warmdim curve is selected, white override is set to 1
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.WhiteOverride, 1);
                    }

                    break;

                case AssignmentCommandParameterType.WhiteOverride:

                    // The helper computes vibrancy from whichever of warm-dim curve, colour
                    // temperature and the converted CIE coordinates are currently set. The swatch
                    // is cleared after this whatever the override value is.
                    if (this.IsAutoVibrancyOn)
                    {
                        // compute transitional cie and set it to vibrancy
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.Vibrancy, ColorConversion.GetOptimalVibrancy(this.WarmDimCurveId, this.CCTValue, Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertFromAssignmentCommandParameterValueToCIE(this.CIE1931X), Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertFromAssignmentCommandParameterValueToCIE(this.CIE1931Y)));

                    }

                    //Need to set the dependent parameter colorSwatchTemplateId to Null (0xFFFF)
                    UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.ColorSwatchTemplateID, int.MinValue);

                    break;

                case AssignmentCommandParameterType.Vibrancy:

                    // Any real vibrancy rules out a swatch, which mirrors the swatch case that
                    // clears vibrancy.
                    if (this.Vibrancy != int.MinValue)
                    {
                        //Need to set the dependent parameter ColorSwatchTemplateId to Null (0xFFFF)
                        UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType.ColorSwatchTemplateID, int.MinValue);
                    }
                    break;

            }
        }

        /// <summary>
        /// This will handle the dependent parameter updates for the input command parameter
        /// </summary>
        /// <param name="assignmentCommandParameterType"></param>
        /// <param name="value"></param>
        private void UpdatePresetAssignmentParameterForOblaniaProgramming(AssignmentCommandParameterType assignmentCommandParameterType, int value)
        {
            // If CanGoToLoadStateParameterBeUpdated returns false, the call does nothing: neither
            // the domain object nor the view changes.
            if (CanGoToLoadStateParameterBeUpdated(assignmentCommandParameterType) == true)
            {
                // The domain object is written first. The view then sets its backing field
                // directly, without going through the property setter, and raises the notification
                // itself.
                PresetAssignment.UpdateParameter(assignmentCommandParameterType, value);

                switch (assignmentCommandParameterType)
                {
                    case AssignmentCommandParameterType.CIE1931X:
                        cie1931X = value;
                        OnPropertyChanged("CIE1931X");
                        break;

                    case AssignmentCommandParameterType.CIE1931Y:
                        cie1931Y = value;
                        OnPropertyChanged("CIE1931Y");
                        break;

                    case AssignmentCommandParameterType.ColorSwatchTemplateID:
                        colorSwatchTemplateId = value;
                        OnPropertyChanged("ColorSwatchTemplateID");
                        break;

                    case AssignmentCommandParameterType.WarmDimCurveId:
                        warmDimCurveId = value;
                        OnPropertyChanged("WarmDimCurveId");
                        break;

                    case AssignmentCommandParameterType.Vibrancy:
                        vibrancy = value;
                        OnPropertyChanged("Vibrancy");
                        break;

                    case AssignmentCommandParameterType.CCTValue:
                        cctValue = value;
                        OnPropertyChanged("CCTValue");
                        break;

                    case AssignmentCommandParameterType.WhiteOverride:
                        // WhiteOverride has no backing field of its own here; it drives
                        // isAutoVibrancyOn. Convert.ToBoolean maps 0 to false and any other value,
                        // for example the 1 written for a warm-dim curve, to true.
                        isAutoVibrancyOn = Convert.ToBoolean(value);
                        OnPropertyChanged("IsAutoVibrancyOn");
                        break;

                    // Parameter types without a view field reach only the domain object.
                    default:
                        break;
                }
            }
        }
    }
}
