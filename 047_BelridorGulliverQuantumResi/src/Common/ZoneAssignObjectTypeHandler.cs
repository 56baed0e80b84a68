/*
 * Pushes one edited preset parameter from an area onto the preset assignments of the area's zones,
 * deciding for each parameter which zone control types accept it and how command type and level
 * must change together. UpdateParameterValueForAssignableObjectUsingLeafArea is the main entry: it
 * switches on the parameter type, filters the zones that already carry an associated preset
 * assignment, and writes the value, saving old values first and writing them back when a setter
 * throws PreValidationException. The other overrides use the control-type list registered for
 * CurrentAssignObjectType to collect zones, remove their assignments, or load a preset's existing
 * assignments back into the area's level, fade and delay values. ShouldRestoreSwitchedZone is
 * shared state that narrows lock-option updates to CCO zones only.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    ///  Zone Assignment Object
    /// </summary>
    public abstract class ZoneAssignObjectTypeHandler : AssignableObjectTypeHandlerBase
    {
        #region Fields

        /// <summary>
        /// Backing field for ShouldRestoreSwitchedZone. It is read only by the LLSwitchedLevel
        /// case, where true restricts the update to CCO zones.
        /// </summary>
        private bool shouldRestoreSwitchedZoneOnly;
        #endregion

        #region Constructor

        public ZoneAssignObjectTypeHandler(AssignObjectType assignObjectType) : base(assignObjectType)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// When set to true, a later LLSwitchedLevel update touches only CCO zones and leaves every
        /// other control type unchanged.
        /// </summary>
        public override bool ShouldRestoreSwitchedZone
        {
            get
            {
                return this.shouldRestoreSwitchedZoneOnly;
            }

            set
            {
                if (this.shouldRestoreSwitchedZoneOnly != value)
                {
                    this.shouldRestoreSwitchedZoneOnly = value;
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Updates the given parameter of enter/exit preset's preset assignment for the given area
        /// </summary>
        protected override void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, 
            object value, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            // This query is lazy, so each case below re-reads the area's zone collection when it
            // enumerates it. Zones without an associated preset assignment are excluded here,
            // which lets every lambda below dereference AssociatedPresetAssignmentModelView
            // without a null check.
            var listOfZoneMV = areaModelView.ZoneModelViewCollection.Where(zone => zone.AssociatedPresetAssignmentModelView != null);
            switch (assignmentCommandParameterType)
            {
                case AssignmentCommandParameterType.SwitchedCCOLevel:
                    // The lambdas below only change state, and Select is lazy, so the trailing
                    // ToList is what actually runs them; removing it would make this case do
                    // nothing. Zones are skipped when they are a dimmer local load, or when a
                    // flash command is being sent to a CCO load type.
                    if (value is ParameterValueDisplayObject onOffCCOParameterDisplayValue)
                    {
                        listOfZoneMV.Where(zone => (zone.ControlType == ControlType.CCO || zone.ControlType == ControlType.EloV ||
                        zone.ControlType == ControlType.EloVVariableReplay || zone.ControlType == ControlType.MultiSpectrum) &&
                        !zone.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad &&
                        !(zone.LoadType.IsCCOLoadType() && onOffCCOParameterDisplayValue.DisplayObjectCommand.IsFlashCommand())).Select(zone =>
                        {
                            // A zone counts as supporting toggle flash when it currently holds a
                            // flash command and has a level option other than None.
                            bool zoneUsedToSupportToggleFlash = zone.AssociatedPresetAssignmentModelView.AssignmentCommandType.IsFlashCommand() && zone.AssociatedPresetAssignmentModelView.LevelOptions != (int)GoToLevelOption.None;
                                                    
                            // A zone already on CCOFadeGo keeps that command unless the new
                            // command is a flash. Example: a zone on CCOFadeGo given a non-flash
                            // command keeps CCOFadeGo, but only its level is updated below.
                            if (zone.AssociatedPresetAssignmentModelView.AssignmentCommandType != AssignmentCommandType.CCOFadeGo || onOffCCOParameterDisplayValue.DisplayObjectCommand.IsFlashCommand())
                            {
                                // Assign new CCO commandtype if the zone used to support toggle flash
                                if (zoneUsedToSupportToggleFlash && !onOffCCOParameterDisplayValue.DisplayObjectCommand.IsFlashCommand())
                                {
                                    zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.CCOFadeGo;
                                }
                                else
                                {
                                    zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = onOffCCOParameterDisplayValue.DisplayObjectCommand;
                                }
                            }

                            // Level is adjusted to suit the command chosen above, and then the
                            // command is adjusted to suit the zone's level options. Both steps run
                            // even when the command was left unchanged.
                            zone.AssociatedPresetAssignmentModelView.UpdateLevelAccordingToCommandType(onOffCCOParameterDisplayValue.DisplayValue);
                            zone.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();
                            return zone;
                        }).ToList();
                    }
                    break;
                case AssignmentCommandParameterType.IntegrationLevel:
                    // HVAC and miscellaneous-preset zones get the command type and the raw display
                    // value as level, in that order. If either setter throws
                    // PreValidationException, both values are put back.
                    if (value is ParameterValueDisplayObject integrationDisplayValue)
                    {
                        listOfZoneMV.Where(zone => zone.ControlType == ControlType.HeatingVentilationAirConditioning || zone.ControlType == ControlType.MiscPreset).Select(zone =>
                        {
                            var backupLevel = zone.AssociatedPresetAssignmentModelView.Level;
                            var backupCommandType = zone.AssociatedPresetAssignmentModelView.AssignmentCommandType;
                            try
                            {
                                zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = integrationDisplayValue.DisplayObjectCommand;
                                zone.AssociatedPresetAssignmentModelView.Level = integrationDisplayValue.DisplayValue;
                            }
                            catch (PreValidationException)
                            {
                                zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = backupCommandType;
                                zone.AssociatedPresetAssignmentModelView.Level = backupLevel;
                            }
                            return zone;
                        }).ToList();
                        break;
                    }
                    break;
                case AssignmentCommandParameterType.Level:
                    if (value is ParameterValueDisplayObject parameterDisplayValue)
                    {
                        // A display string ending in the Kelvin sign is applied only to ChromaZone
                        // zones. Every other level display value takes the three-pass path in the
                        // else branch.
                        if (parameterDisplayValue.DisplayString.EndsWith(I18NUtilities.KelvinSign))
                        {
                            (from zone in listOfZoneMV
                             where zone.ControlType == ControlType.ChromaZone
                             select zone).ToList().ForEach(zone =>
                             {
                                 var backupLevel = zone.AssociatedPresetAssignmentModelView.Level;
                                 var backupCommandType = zone.AssociatedPresetAssignmentModelView.AssignmentCommandType;
                                 try
                                 {
                                     zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
                                     zone.AssociatedPresetAssignmentModelView.Level = parameterDisplayValue.DisplayValue;
                                 }
                                 catch (PreValidationException)
                                 {
                                     zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = backupCommandType;
                                     zone.AssociatedPresetAssignmentModelView.Level = backupLevel;
                                 }
                             });
                        }
                        else
                        {
                            // First pass: Elo-family zones. Command type and level are saved up
                            // front so that a PreValidationException from any step below restores
                            // both values.
                            listOfZoneMV.Where(zone => zone.ControlType == ControlType.EloZone || zone.ControlType == ControlType.EloVZone ||
                            zone.ControlType == ControlType.EloVVariableReplayZone || zone.ControlType == ControlType.MultiSpectrumZone).Select(zone =>
                            {
                                var backupLevel = zone.AssociatedPresetAssignmentModelView.Level;
                                var backupCommandType = zone.AssociatedPresetAssignmentModelView.AssignmentCommandType;
                                try
                                {
                                    // Flash or CCOFadeGo commands are not applied to zones that
                                    // are a dimmer local load, and flash commands are not applied
                                    // to DMX loads. In those cases the zone is left exactly as it
                                    // was.
                                    bool isDimmerLoadAndCCOZone = ((parameterDisplayValue.DisplayObjectCommand.IsFlashCommand() || parameterDisplayValue.DisplayObjectCommand == AssignmentCommandType.CCOFadeGo)
                                    && zone.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad);

                                    bool isCCOAndDMXZone = parameterDisplayValue.DisplayObjectCommand.IsFlashCommand() && zone.LoadType.IsDMXLoad();

                                    if (!isDimmerLoadAndCCOZone && !isCCOAndDMXZone)
                                    {
                                        // As in the switched CCO case, a zone on CCOFadeGo keeps
                                        // its command unless the new command is a flash.
                                        if (backupCommandType != AssignmentCommandType.CCOFadeGo ||
                                        parameterDisplayValue.DisplayObjectCommand.IsFlashCommand())
                                        {
                                            // A zone that held a flash command with level options
                                            // set, and now receives a non-flash command, falls
                                            // back to CCOFadeGo rather than taking the new
                                            // command.
                                            if (backupCommandType.IsFlashCommand() && 
                                                zone.AssociatedPresetAssignmentModelView.LevelOptions != (int)GoToLevelOption.None &&
                                                !parameterDisplayValue.DisplayObjectCommand.IsFlashCommand())
                                            {
                                                zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.CCOFadeGo;
                                            }
                                            else if (parameterDisplayValue.DisplayObjectCommand == AssignmentCommandType.GoFBProgPausedState)
                                            {
                                                // GoFBProgPausedState is never stored directly on
                                                // these zones. It becomes GoToLevel when the display
                                                // value equals 65280, and GoShowrunning for any
                                                // other value.
                                                if (parameterDisplayValue.DisplayValue == 65280)
                                                {
                                                    zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.GotoLevel;
                                                }
                                                else
                                                {
                                                    zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.GoShowrunning;
                                                }
                                            }
                                            else
                                            {
                                                zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
                                            }
                                        }

                                        // The level follows from the command type now held, and
                                        // the command is then reconciled with the level options.
                                        // This call order matches the switched CCO case.
                                        zone.AssociatedPresetAssignmentModelView.UpdateLevelAccordingToCommandType(parameterDisplayValue.DisplayValue);
                                        zone.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();
                                    }
                                }
                                catch (PreValidationException)
                                {
                                    zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = backupCommandType;
                                    zone.AssociatedPresetAssignmentModelView.Level = backupLevel;
                                }
                                return zone;
                            }).ToList();

                            (from zone in listOfZoneMV
                             where zone.ControlType == ControlType.ChromaZone
                             select zone).ToList().ForEach(zone =>
                             {
                                 // Second pass: ChromaZone zones accept only GoToLevel, taking
                                 // both the command and the display value. The call at the end of
                                 // this branch may overwrite these levels for chroma zones.
                                 if (parameterDisplayValue.DisplayObjectCommand == AssignmentCommandType.GotoLevel)
                                 {
                                     zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
                                     zone.AssociatedPresetAssignmentModelView.Level = parameterDisplayValue.DisplayValue;
                                 }
                             });

                            // Third pass: switched-style zones (CCO, EloV, MultiSpectrum,
                            // EloVVariableReplay). They can only be off or fully on unless a fade
                            // or flash command applies.
                            listOfZoneMV.Where(zone => zone.ControlType == ControlType.CCO || zone.ControlType == ControlType.EloV ||
                            zone.ControlType == ControlType.MultiSpectrum || zone.ControlType == ControlType.EloVVariableReplay).Select(zone =>
                            {
                                // Flash commands are dropped for CCO load types and for dimmer
                                // local loads. Such zones are returned untouched and skip the
                                // command refresh at the end.
                                bool zoneUsedToSupportToggleFlash = zone.AssociatedPresetAssignmentModelView.AssignmentCommandType.IsFlashCommand() && zone.AssociatedPresetAssignmentModelView.LevelOptions != (int)GoToLevelOption.None;
                                bool isFlashOnCCOLoad = parameterDisplayValue.DisplayObjectCommand.IsFlashCommand() && zone.LoadType.IsCCOLoadType();
                                bool isFlashOnDimmerLocalLoad = parameterDisplayValue.DisplayObjectCommand.IsFlashCommand() && zone.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad;

                                if (!isFlashOnCCOLoad && !isFlashOnDimmerLocalLoad)
                                {
                                    // This branch is taken when the zone is on CCOFadeGo, was
                                    // toggle-flash capable, or receives a flash. A flash becomes
                                    // FlashGo, a former toggle-flash zone becomes CCOFadeGo, and a
                                    // CCOFadeGo zone given a non-flash command keeps CCOFadeGo.
                                    // Only the level is then derived from the display value.
                                    if (zone.AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.CCOFadeGo || zoneUsedToSupportToggleFlash ||
                                        parameterDisplayValue.DisplayObjectCommand.IsFlashCommand())
                                    {
                                        if (parameterDisplayValue.DisplayObjectCommand.IsFlashCommand())
                                        {
                                            zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.FlashGo;
                                        }
                                        else if (zoneUsedToSupportToggleFlash)
                                        {
                                            zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.CCOFadeGo;
                                        }

                                        zone.AssociatedPresetAssignmentModelView.UpdateLevelAccordingToCommandType(parameterDisplayValue.DisplayValue);
                                    }
                                    else if (parameterDisplayValue.DisplayObjectCommand == AssignmentCommandType.GotoLevel)
                                    {
                                        zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
                                        zone.AssociatedPresetAssignmentModelView.Level = parameterDisplayValue.DisplayValue;
                                    }
                                    else if (parameterDisplayValue.DisplayObjectCommand == AssignmentCommandType.GoFBProgPausedState &&
                                        parameterDisplayValue.DisplayValue == 65280)
                                    {
                                        zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.GotoLevel;
                                        zone.AssociatedPresetAssignmentModelView.Level = -1;
                                    }
                                    else
                                    {
                                        // A generic GoToLevel or a flash command is swapped for
                                        // the go-to-level command of the zone's own control type.
                                        // Note that EloVVariableReplay zones take CCOGoToLevel,
                                        // the same as CCO zones.
                                        if (zone.AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.GotoLevel ||
                                            zone.AssociatedPresetAssignmentModelView.AssignmentCommandType.IsFlashCommand())
                                        {
                                            if (zone.ControlType == ControlType.CCO || zone.ControlType == ControlType.EloVVariableReplay)
                                            {
                                                zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.CCOGoToLevel;
                                            }
                                            else if (zone.ControlType == ControlType.EloV)
                                            {
                                                zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.EloVGoToLevel;
                                            }
                                            else if (zone.ControlType == ControlType.MultiSpectrum)
                                            {
                                                zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.MultiSpectrumGoToLevel;
                                            }
                                        }

                                        // Switched zones store only 0 or 100. For example, a
                                        // display value of 40 gives 100, while 0 or -5 gives 0.
                                        zone.AssociatedPresetAssignmentModelView.Level = parameterDisplayValue.DisplayValue <= 0 ? 0 : 100;
                                    }

                                    zone.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();
                                }
                                return zone;
                            }).ToList();

                            // Runs last, over every zone whose control type counts as a chroma
                            // zone, so any level it writes replaces values set by the passes
                            // above.
                            this.UpdateLevelProgrammingForChromaZones(listOfZoneMV, parameterDisplayValue);
                        }
                    }
                    break;
                case AssignmentCommandParameterType.Fade:
                    // Only zones with fade enabled and a fade-capable control type are changed.
                    // The value must be a boxed int: unboxing throws InvalidCastException for any
                    // other type, and NullReferenceException for null.
                    listOfZoneMV.Where(zone => zone.AssociatedPresetAssignmentModelView.FadeEnabled && zone.ControlType.DoesSupportFade()).Select(zone =>
                    {
                        var backupFade = zone.AssociatedPresetAssignmentModelView.Fade;
                        try
                        {
                            zone.AssociatedPresetAssignmentModelView.Fade = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zone.AssociatedPresetAssignmentModelView.Fade = backupFade;
                        }

                        return zone;
                    }).ToList();
                    break;
                case AssignmentCommandParameterType.Delay:
                    // Shade control types and zones with delay disabled are skipped. The variable
                    // named backupFade holds the old delay, and on PreValidationException that
                    // delay is written back.
                    listOfZoneMV.Where(zone => !(zone.ControlType.IsShadeControlType()) && zone.AssociatedPresetAssignmentModelView.IsDelayEnabled)
                    .Select(zone =>
                    {
                        var backupFade = zone.AssociatedPresetAssignmentModelView.Delay;
                        try
                        {
                            zone.AssociatedPresetAssignmentModelView.Delay = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zone.AssociatedPresetAssignmentModelView.Delay = backupFade;
                        }
                        return zone;
                    }).ToList();
                    break;
                case AssignmentCommandParameterType.LLSwitchedLevel:
                    if (value is ParameterValueDisplayObject levelOptionsDisplayValue)
                    {
                        // ToList is taken here because the lock filters below call RemoveAll,
                        // which needs a List. Only zones with valid lock/unlock programming that
                        // are not a dimmer local load are considered.
                        var lstZones = listOfZoneMV.Where(zone => zone.IsLockUnlockProgrammingValid && !zone.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad).ToList();

                        // The shared ShouldRestoreSwitchedZone flag narrows this update to CCO
                        // zones only.
                        if (ShouldRestoreSwitchedZone)
                        {
                            lstZones = lstZones.Where(zone => zone.ControlType == ControlType.CCO).ToList();
                        }

                        // QS & QSG MyRoom Controller does not support local button lock.
                        // RA3 does not support local button lock for presets (Light Level and GoTo Level).
                        // need to filter out zones with QS,QSG,MyRoom controller types or LocalLockControl flag as false
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProductOrRadioRa3()
                            || levelOptionsDisplayValue.DisplayValue == (int)GoToLevelOption.RestoreSettingsLocalLockOn)
                        {
                            // Under the configured product-type check, or when the chosen option
                            // is RestoreSettingsLocalLockOn, zones that cannot do local lock
                            // control are dropped.
                            lstZones.RemoveAll(zone => !zone.DoesSupportLocalLockControl);
                        }
                        else if (levelOptionsDisplayValue.DisplayValue == (int)GoToLevelOption.NoLocalLock)
                        {
                            // NoLocalLock is applied only to zones without local lock support.
                            // Zones that support it are dropped and keep their current
                            // programming.
                            lstZones.RemoveAll(zone => zone.DoesSupportLocalLockControl);
                        }

                        lstZones.Select(zone =>
                        {
                            var backupCommandtype = zone.AssociatedPresetAssignmentModelView.AssignmentCommandType;

                            // set CCO flash with CCO zone shouldn't affect the level
                            if (!zone.AssociatedPresetAssignmentModelView.AssignmentCommandType.IsFlashCommand())
                            {
                                zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = levelOptionsDisplayValue.DisplayObjectCommand;
                            }

                            // With RestoreSettings the new command is applied even to zones that
                            // hold a flash command, overriding the skip above. Every other option
                            // changes only LevelOptions on those zones.
                            if (levelOptionsDisplayValue.DisplayValue == (int)GoToLevelOption.RestoreSettings)
                            {
                                zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = levelOptionsDisplayValue.DisplayObjectCommand;

                                if (zone.AssociatedPresetAssignmentModelView != null)
                                {
                                    zone.AssociatedPresetAssignmentModelView.LevelOptions = levelOptionsDisplayValue.DisplayValue;
                                }
                            }
                            else
                            {
                                zone.AssociatedPresetAssignmentModelView.LevelOptions = levelOptionsDisplayValue.DisplayValue;
                            }

                            // The check uses the command saved before this update. A zone that was
                            // on GoToLevel gets level 65280 whatever the new option is.
                            if (backupCommandtype == AssignmentCommandType.GotoLevel)
                            {
                                zone.AssociatedPresetAssignmentModelView.Level = 65280;
                            }
                            // Called last so the command reflects the level options just written.
                            zone.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();
                            return zone;
                        }).ToList();
                    }
                    break;
                case AssignmentCommandParameterType.LightLevelColorHue:
                    // Hue is stored as CIE1931X on smart lamps and white-tune smart lamps. The
                    // saturation case below writes CIE1931Y to the same set of zones.
                    listOfZoneMV.Where(zone => zone.ControlType == ControlType.SmartLamp
                    || zone.ControlType == ControlType.WhiteTuneSmartLamp).ToList().ForEach(zone =>
                    {
                        var backupCie1931X = zone.AssociatedPresetAssignmentModelView.CIE1931X;
                        try
                        {
                            zone.AssociatedPresetAssignmentModelView.CIE1931X = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zone.AssociatedPresetAssignmentModelView.CIE1931X = backupCie1931X;
                        }
                    });
                    break;
                case AssignmentCommandParameterType.LightLevelColorSaturation:
                    listOfZoneMV.Where(zone => zone.ControlType == ControlType.SmartLamp
                    || zone.ControlType == ControlType.WhiteTuneSmartLamp).ToList().ForEach(zone =>
                    {
                        var backupCie1931Y = zone.AssociatedPresetAssignmentModelView.CIE1931Y;
                        try
                        {
                            zone.AssociatedPresetAssignmentModelView.CIE1931Y = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zone.AssociatedPresetAssignmentModelView.CIE1931Y = backupCie1931Y;
                        }
                    });
                    break;
                case AssignmentCommandParameterType.LightLevelColorHueSatVibrant:
                    // Vibrancy, Kaleido display ID and auto-vibrancy apply only to SmartLamp
                    // zones. WhiteTuneSmartLamp zones are not included in these three cases.
                    listOfZoneMV.Where(zone => zone.ControlType == ControlType.SmartLamp).ToList().ForEach(zone =>
                    {
                        var backupVibrancy = zone.AssociatedPresetAssignmentModelView.Vibrancy;
                        try
                        {
                            zone.AssociatedPresetAssignmentModelView.Vibrancy = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zone.AssociatedPresetAssignmentModelView.Vibrancy = backupVibrancy;
                        }
                    });
                    break;
                case AssignmentCommandParameterType.LightLevelColorHueSatSwatch:
                    // The swatch template ID goes to every chroma-type zone, using the same
                    // rollback-on-PreValidationException pattern.
                    listOfZoneMV.Where(zone => zone.ControlType.IsChromaZoneControlType()).ToList().ForEach(zone =>
                    {
                        var backupColorSwatchTemplateID = zone.AssociatedPresetAssignmentModelView.ColorSwatchTemplateID;
                        try
                        {
                            zone.AssociatedPresetAssignmentModelView.ColorSwatchTemplateID = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zone.AssociatedPresetAssignmentModelView.ColorSwatchTemplateID = backupColorSwatchTemplateID;
                        }
                    });
                    break;
                case AssignmentCommandParameterType.ZoneNaturalShowTuning:
                    // Zones are selected by their underlying Zone's natural show support, not by
                    // control type.
                    listOfZoneMV.Where(zone => zone.Zone.DoesSupportNaturalShowProgramming).ToList().ForEach(zone =>
                    {
                        var backupObjectId = zone.AssociatedPresetAssignmentModelView.NaturalShowObjectId;
                        try
                        {
                            zone.AssociatedPresetAssignmentModelView.NaturalShowObjectId = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zone.AssociatedPresetAssignmentModelView.NaturalShowObjectId = backupObjectId;
                        }
                    });
                    break;
                case AssignmentCommandParameterType.LightLevelColorHueSatKaleidoID:
                    listOfZoneMV.Where(zone => zone.ControlType == ControlType.SmartLamp).ToList().ForEach(zone =>
                    {
                        var backupKaleidoScopeId = zone.AssociatedPresetAssignmentModelView.KaleidoDisplayID;
                        try
                        {
                            zone.AssociatedPresetAssignmentModelView.KaleidoDisplayID = (int)value;
                        }
                        catch (PreValidationException)
                        {
                            zone.AssociatedPresetAssignmentModelView.KaleidoDisplayID = backupKaleidoScopeId;
                        }
                    });
                    break;
                case AssignmentCommandParameterType.LightLevelColorHueSatConcertMode:
                    listOfZoneMV.Where(zone => zone.ControlType == ControlType.SmartLamp).ToList().ForEach(zone =>
                    {
                        var backupIsAutoVibrancyOn = zone.AssociatedPresetAssignmentModelView.IsAutoVibrancyOn;
                        try
                        {
                            // Convert.ToBoolean accepts numbers, strings or booleans; for null it
                            // returns false, which switches auto vibrancy off.
                            zone.AssociatedPresetAssignmentModelView.IsAutoVibrancyOn = Convert.ToBoolean(value);
                        }
                        catch (PreValidationException)
                        {
                            zone.AssociatedPresetAssignmentModelView.IsAutoVibrancyOn = backupIsAutoVibrancyOn;
                        }
                    });
                    break;
                case AssignmentCommandParameterType.LightLevelWarmDimCurve:
                    listOfZoneMV.Where(zone => zone.ControlType.IsWarmDimSupported()).ToList().ForEach(zone =>
                    {
                        var backupWarmDimCurveId = zone.AssociatedPresetAssignmentModelView.WarmDimCurveId;
                        try
                        {
                            // Among warm-dim capable zones, only ChromaZoneModelView instances are
                            // updated. The stored curve is the one GetDefaultWarmDimCurveID
                            // returns for the value, and a null value is passed through as a null
                            // int?.
                            var chromaModelView = zone as ChromaZoneModelView;
                            if (chromaModelView != null)
                            {
                                zone.AssociatedPresetAssignmentModelView.WarmDimCurveId = chromaModelView.GetDefaultWarmDimCurveID((int?)value);
                            }
                        }
                        catch (PreValidationException)
                        {
                            zone.AssociatedPresetAssignmentModelView.WarmDimCurveId = backupWarmDimCurveId;
                        }
                    });
                    break;
                case AssignmentCommandParameterType.CCTValue:
					// Every chroma-type zone is considered, but a zone whose CCT already equals
					// the new value is skipped, so no setter runs for it.
					listOfZoneMV.Where(zone => zone.ControlType.IsChromaZoneControlType()).ToList().ForEach(zone =>
					{
						var backupValue = zone.AssociatedPresetAssignmentModelView.CCTValue;
						var newValue = (int)value;
						if (newValue != backupValue)
						{
							try
							{
								var cctValue = newValue;
								if (zone.ControlType.IsOblaniaOrColorSmartLamp() ||
								zone.ControlType.IsWhiteTuneSmartLamp())
								{
									// int.MinValue is written through without clamping, which is
									// the same value GetValidCCTForSmartLamp returns for non-lamp
									// zones.
									if (newValue != int.MinValue)
									{
										// The first associated zonable is cast to
										// EmitterModelView, and its physical range bounds the CCT.
										// For example, with a range of 2700 to 6500, a value of
										// 7000 is stored as 6500 and 2000 is stored as 2700.
										EmitterModelView emitterMV = (EmitterModelView)zone.AssociatedZonableModelViewCollection.FirstOrDefault();
										cctValue = Math.Clamp(cctValue, (int)emitterMV.PhysicalLowEnd, (int)emitterMV.PhysicalHighEnd);
									}
								}

								zone.AssociatedPresetAssignmentModelView.CCTValue = cctValue;
							}
							catch (PreValidationException)
							{
								zone.AssociatedPresetAssignmentModelView.CCTValue = backupValue;
							}
						}
					});
					break;
				default:
                    //Do nothing
                    break;
            }
        }

        /// <summary>
        /// Removes the preset assignments of the zones in the given area
        /// </summary>
        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, 
            PresetModelView presetModelView)
        {
            // Input that is not an AreaModelView is ignored, so nothing is removed.
            AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;

            if (areaModelView != null)
            {
                // The dictionary indexer throws KeyNotFoundException if CurrentAssignObjectType
                // has no registered control types. The same lookup appears in the methods below.
                var controlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[this.CurrentAssignObjectType];
                foreach (AssignableObjectModelViewBase zone in areaModelView.ZoneModelViewCollection)
                {
                    if (controlTypes.Contains(zone.ControlType))
                    {
                        // The assignment is removed first, and then group programming for the zone
                        // is cleaned up if required.
                        presetModelView.RemovePresetAssignment(zone);
                        this.RemoveGroupProgrammingIfRequired(zone, presetModelView);
                    }
                }
            }
        }
        /// <summary>
        /// Loads an existing preset into the area view. For each assignment on a zone of a handled
        /// control type, it links the zone to the assignment, counts it as active in its area, and
        /// pushes its level, fade and delay into the area's display values.
        /// </summary>
        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            var controlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[this.CurrentAssignObjectType];

            foreach (PresetAssignmentModelView presetAssignment in presetModelView.PresetAssignmentModelViewCollection)
            {
                ZoneModelView zoneModelView = presetAssignment.AssignableObjectModelView as ZoneModelView;

                if ((zoneModelView != null) && (controlTypes.Contains(zoneModelView.ControlType)))
                {
                    AreaModelView areaModelView = zoneModelView.AreaModelView;

                    // Setting this link is what makes the zone pass the non-null filter in
                    // UpdateParameterValueForAssignableObjectUsingLeafArea later on.
                    zoneModelView.AssociatedPresetAssignmentModelView = presetAssignment;
                    areaModelView.UpdateTheActiveAssignableObjectCount(1, this.CurrentAssignObjectType);

                    // Single requires exactly one level parameter whose value and command both
                    // match the assignment. If there are none or more than one, it throws
                    // InvalidOperationException.
                    ParameterValueDisplayObject defaultDisplayObject = presetAssignment.LevelParameterCollection.Single(
                        parameter => parameter.DisplayValue == presetAssignment.Level && parameter.DisplayObjectCommand == presetAssignment.AssignmentCommandType);

					// EloV, MultiSpectrum and EloVVariableReplay zones feed the area's
					// switched-level value, while all other handled types feed its ordinary level
					// value.
					switch (zoneModelView.ControlType)
					{
                        case ControlType.EloV:
                        case ControlType.MultiSpectrum:
                        case ControlType.EloVVariableReplay:
                            areaModelView.UpdateSwitchedLevelValue(defaultDisplayObject);
							break;
						default:
							areaModelView.UpdateLevelValue(defaultDisplayObject);
							break;
					}					
					
                    // Fade and delay are pushed once for every matching assignment, so an area
                    // with several zones receives one call per zone.
                    areaModelView.UpdateFadeValue(presetAssignment.Fade);
                    areaModelView.UpdateDelayValue(presetAssignment.Delay);
                }
            }
        }

        /// <summary>
        /// Gets the collection of currently selected control in the given areaModelView collection
        /// </summary>
        protected override void GetListOfAllAssignableObjectInLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, 
            ICollection<AssignableObjectModelViewBase> listOfAssignableObject)
        {
            // Adds to the caller's collection each zone in the area whose control type is handled;
            // non-area input adds nothing.
            AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;

            if (areaModelView != null)
            {
                var controlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[this.CurrentAssignObjectType];
                foreach (AssignableObjectModelViewBase zone in areaModelView.ZoneModelViewCollection)
                {
                    if (controlTypes.Contains(zone.ControlType))
                    {
                        listOfAssignableObject.Add(zone);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the command text and value for the enter and exit presets for selected zones in the given area
        /// based on the edit level option value
        /// </summary>
        public override void UpdateLevelOptionsForPresetAssignmentForArea(AreaModelView areaMV, AssignmentCommandParameterType commandType)
        {
            // Walks the area tree depth-first, and only leaf areas have their zones updated.
            if (areaMV.IsLeaf)
            {
                this.UpdateLevelOptionsForEnterAndExitPresetRestoreSettingsForArea(areaMV, commandType);
                return;
            }

            foreach (AreaModelView areaModelView in areaMV.AreaModelViewCollection)
            {
                this.UpdateLevelOptionsForPresetAssignmentForArea(areaModelView, commandType);
            }
        }
        /// <summary>
        /// Returns the value unchanged when the emitter reports it valid for a colour or white-tune
        /// smart lamp. Otherwise it clamps: values above the high end become the high end, and any
        /// other invalid value becomes the low end.
        /// </summary>
        protected int GetValidCCTForSmartLamp(int value, ZoneModelView zone)
		{
			if (zone.ControlType.IsColorSmartLamp() || zone.ControlType.IsWhiteTuneSmartLamp())
			{
				EmitterModelView emitterMV = (EmitterModelView)zone.AssociatedZonableModelViewCollection.FirstOrDefault();
				Int32 cctLowendValue = emitterMV.PhysicalLowEnd;
				Int32 cctHighendValue = emitterMV.PhysicalHighEnd;
				// Bounds come from the first associated zonable, which is cast to
				// EmitterModelView.
				bool isValidCCT = ColorModel.IsValidCCTValue(value, cctLowendValue, cctHighendValue);
				if (isValidCCT)
					return value;
				else
				{
					// For example, with a range of 2700 to 6500, an invalid 9000 returns 6500 and
					// an invalid 1000 returns 2700.
					if (value > cctHighendValue)
						value = cctHighendValue;
					else
						value = cctLowendValue;

					return value;
				}
			}
			// Zones that are neither kind of lamp get Int32.MinValue instead of a CCT.
			return Int32.MinValue;
		}
		/// <summary>
		/// Updates the Enter and Exit preset command type
		/// </summary>
		public override void UpdateLevelOptionsForEnterAndExitPresetRestoreSettings(PresetAssignmentModelView exitPresetAssignmentMV,
            GoToLevelOption levelOptionForExitTab, GoToLevelOption levelOptionForEnterTab)
        {
            // A null exit assignment is ignored. Otherwise the exit assignment and its enter-tab
            // counterpart each get their own level option.
            if (exitPresetAssignmentMV != null)
            {
                exitPresetAssignmentMV.LevelOptions = (int)levelOptionForExitTab;
                this.GetEnterTabPresetAssignment(exitPresetAssignmentMV).LevelOptions = (int)levelOptionForEnterTab;
            }
        }
        /// <summary>
        /// For leaf areas, sets both enter and exit assignments to RestoreAllSettings and refreshes
        /// their commands. This applies only to CCO zones (plus EloZone for Level) that are neither
        /// DMX loads nor dimmer local loads.
        /// </summary>
        private void UpdateLevelOptionsForEnterAndExitPresetRestoreSettingsForArea(AreaModelView areaMV, AssignmentCommandParameterType commandType)
        {
            var zonesWithPresetAssignment = areaMV.ZoneModelViewCollection.Where(zone => zone.AssociatedPresetAssignmentModelView != null);

            switch (commandType)
            {
                // As elsewhere, the trailing ToList is what forces the side-effecting Select to
                // run.
                case AssignmentCommandParameterType.SwitchedCCOLevel:
                    (from zone in zonesWithPresetAssignment
                     where zone.ControlType == ControlType.CCO
                     && !(zone.LoadType.IsDMXLoad()) && !zone.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad
                     select zone).Select(zone =>
                     {
                         this.UpdateLevelOptionsForEnterAndExitPresetRestoreSettings(zone.AssociatedPresetAssignmentModelView, GoToLevelOption.RestoreAllSettings, GoToLevelOption.RestoreAllSettings);
                         zone.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();
                         return zone;
                     }).ToList();
                    break;
                case AssignmentCommandParameterType.Level:
                    (from zone in zonesWithPresetAssignment
                     where (zone.ControlType == ControlType.CCO || zone.ControlType == ControlType.EloZone)
                     && !(zone.LoadType.IsDMXLoad()) && !zone.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad
                     select zone).Select(zone =>
                     {
                         this.UpdateLevelOptionsForEnterAndExitPresetRestoreSettings(zone.AssociatedPresetAssignmentModelView, GoToLevelOption.RestoreAllSettings, GoToLevelOption.RestoreAllSettings);
                         zone.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();
                         return zone;
                     }).ToList();
                    break;
                default:
                    //Do nothing
                    break;
            }
        }
        /// <summary>
        /// Sets the level of every chroma-type zone from the display object. The caller must pass
        /// zones that already have an associated preset assignment, because the assignment is
        /// dereferenced without a check.
        /// </summary>
        protected void UpdateLevelProgrammingForChromaZones(IEnumerable<ZoneModelView> zoneModelViews,
            ParameterValueDisplayObject parameterValueDisplayObject)
        {
            List<ZoneModelView> chromaZones = zoneModelViews.Where(zone => zone.ControlType.IsChromaZoneControlType()).ToList();
            foreach (ZoneModelView zone in chromaZones)
            {
                var backupLevel = zone.AssociatedPresetAssignmentModelView.Level;
                try
                {
                    // RestoreDualColorLighting leaves the level untouched; GoToLevel stores 65280,
                    // and any other command stores the display value.
                    if (parameterValueDisplayObject.DisplayObjectCommand != AssignmentCommandType.RestoreDualColorLighting)
                        zone.AssociatedPresetAssignmentModelView.Level = (parameterValueDisplayObject.DisplayObjectCommand == AssignmentCommandType.GotoLevel ?
                            65280 : parameterValueDisplayObject.DisplayValue);
                }
                catch (PreValidationException)
                {
                    zone.AssociatedPresetAssignmentModelView.Level = backupLevel;
                }
            }
        }
        
    }
        #endregion
}
