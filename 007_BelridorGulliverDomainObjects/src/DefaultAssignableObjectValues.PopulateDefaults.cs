/*
 * Fills the singleton's table of default assignable-object parameter values. It resets a handful
 * of local level, fade, flash, security and HVAC variables, then hands them block by block to one
 * setter per control type and command. PopulateDefaultAssignableObjectParameterValuesDictionary
 * runs top to bottom and needs the dictionary field to exist and already hold entries. Along the
 * way it reads the configured product type and one stored preference to choose between alternative
 * defaults. The same locals are reused across blocks, so each block assigns what it needs just
 * before its calls, and moving a call can change the values it receives. Two further public
 * methods build single-entry default "off" maps for natural light optimizer stages: one from
 * per-stage tilt values, the other from a caller-supplied lift and tilt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects {
    public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues> {

        /// <summary>
        /// Entry point that only writes through the SetDefaultParameterValuesFor... helpers and
        /// SetControlCommandParameterDefaultValue. Calling it again repeats every call with the
        /// same inputs unless the product type or the partition wall preference changed in between.
        /// </summary>
        public void PopulateDefaultAssignableObjectParameterValuesDictionary() {
            // A null dictionary and an empty one raise different localized errors, so a caller can
            // tell a missing table from an unseeded one; in both cases nothing below runs.
            if (this.defaultAssignableObjectParameterValues == null) {
                throw new BelridorException(I18NStringKey.InvalidDefaultAssignableObjectValueDictionary);
            } else if (this.defaultAssignableObjectParameterValues.Count == 0) {
                throw new BelridorException(I18NStringKey.EmptyDefaultAssignableObjectValueDictionary);
            }

            // Security defaults used by every security call up to the white-tune block near the
            // end, which assigns them again before its own calls.
            SecurityAssignmentType securityAssignmentType = SecurityAssignmentType.Unaffected;
            SecurityRestore securityRestore = SecurityRestore.WithoutOptions;
            //only Quantum SW with US region has these three options new firmare 11.2 
            SecurityLockState securityLockStateWhenSecurityModeChange = GulliverConfiguration.Instance
                .ProductType.CanAllowProgrammingWithUnaffectedLevelOptionOnSecurityInput()
                ? SecurityLockState.LockUnaffectedLevel
                : SecurityLockState.LockGoToLevel;

            // Starting values for the dimmed block. The names fit only this first block: later
            // blocks reuse levelForDimmerTypes, fadeForSwitchedTypes and levelForSwitchedTypes for
            // shades, groups, fans, HVAC and sequences, so read each as "the value passed in this
            // argument slot".
            int goToLevelFadeForDimmerTypes = 2;
            int levelForDimmerTypes = DefaultLevelParameterValue;
            int preFlashLevelForDimmerTypes = 0;
            int fadeForSwitchedTypes = 8;
            int levelForSwitchedTypes = 0;
            // Not reassigned before the white-tune block; it is passed only to the security flash
            // setters, in their second argument slot.
            int levelForReceptacleTypes = DefaultLevelParameterValue;
            int flashes = 0;
            int liftLevel = 80;
            int tiltLevel = 60;
            HvacScheduleState hvacScheduleState = HvacScheduleState.Unaffected;
            bool hvacOverrideState = true;
            HvacOperatingMode hvacOperatingMode = HvacOperatingMode.Unaffected;
            HvacFanSpeed hvacFanSpeed = HvacFanSpeed.Unaffected;
            HVACSystemMode systemMode = HVACSystemMode.Off;

            // Dimmed go-to-level and the dimmed security level share fade 8, switched level 0 and
            // DefaultLevelParameterValue. The argument order here is fade, switched level, dimmer
            // level; the switched and receptacle setters further down take switched level first.
            SetDefaultParameterValuesForGoToLevel(fadeForSwitchedTypes, levelForSwitchedTypes, levelForDimmerTypes,
                ControlType.Dimmed);
            SetDefaultParameterValuesForDimmedGoToSecurityLevel(fadeForSwitchedTypes, levelForSwitchedTypes,
                levelForDimmerTypes, securityAssignmentType, securityRestore, securityLockStateWhenSecurityModeChange);

            // Options defaults for Dimmed use the same fade and levels as plain go-to-level, with
            // flashes still 0.
            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.Dimmed, fadeForSwitchedTypes,
                levelForSwitchedTypes,
                levelForDimmerTypes, flashes);

            // Dimmed security flash defaults are written only when this product check passes; for
            // any other product this setter is not called at all.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()) {
                // The receptacle level goes in the second slot and preFlashLevelForDimmerTypes (0)
                // in the third; goToLevelFadeForDimmerTypes (2) is used only by the flash setters.
                SetDefaultParameterValuesForDimmedGoToSecurityFlash(levelForSwitchedTypes, levelForReceptacleTypes,
                    preFlashLevelForDimmerTypes, goToLevelFadeForDimmerTypes, securityAssignmentType, securityRestore,
                    securityLockStateWhenSecurityModeChange);
            }

            // The QSShade block zeroes fade and switched level and switches the level from
            // DefaultLevelParameterValue to DefaultGoToLevelParameterValue.
            fadeForSwitchedTypes = 0;
            levelForSwitchedTypes = 0;
            levelForDimmerTypes = DefaultGoToLevelParameterValue;

            SetDefaultParameterValuesForNonVenetianShadeGoToLevel(ControlType.QSShade, fadeForSwitchedTypes,
                levelForSwitchedTypes,
                levelForDimmerTypes);

            // QSShade also gets security defaults, with the product-dependent lock state chosen at the
            // top.
            SetDefaultParameterValuesForQSShadeGoToSecurityLevel(ControlType.QSShade, fadeForSwitchedTypes,
                levelForSwitchedTypes, levelForDimmerTypes, securityAssignmentType, securityRestore,
                securityLockStateWhenSecurityModeChange);

            fadeForSwitchedTypes = 0;
            levelForSwitchedTypes = 0;
            // SawDust is the one shade type here given a literal level instead of
            // DefaultGoToLevelParameterValue, so changing that constant does not affect it.
            levelForDimmerTypes = 5000;
            SetDefaultParameterValuesForNonVenetianShadeGoToLevel(ControlType.SawDust, fadeForSwitchedTypes,
                levelForSwitchedTypes,
                levelForDimmerTypes);

            SetDefaultParameterValuesForQSShadeGoToSecurityLevel(ControlType.SawDust, fadeForSwitchedTypes,
                levelForSwitchedTypes, levelForDimmerTypes, securityAssignmentType, securityRestore,
                securityLockStateWhenSecurityModeChange);

            // The switched block goes back to DefaultLevelParameterValue, with fade 0 instead of
            // the dimmed block's 8.
            levelForSwitchedTypes = 0;
            fadeForSwitchedTypes = 0;
            levelForDimmerTypes = DefaultLevelParameterValue;

            // Argument order is switched level, fade, dimmer level, unlike the dimmed setter
            // above.
            SetDefaultParameterValuesForSwitchedGoToSwitchedLevel(levelForSwitchedTypes, fadeForSwitchedTypes,
                levelForDimmerTypes);

            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.Switched, fadeForSwitchedTypes,
                levelForSwitchedTypes,
                levelForDimmerTypes, flashes);

            // Switched security level uses fade 0, so it differs from the dimmed security level
            // only in that value.
            SetDefaultParameterValuesForSwitchedGoToSecurityLevel(fadeForSwitchedTypes, levelForSwitchedTypes,
                levelForDimmerTypes,
                securityAssignmentType, securityRestore, securityLockStateWhenSecurityModeChange);

            // Unlike the dimmed flash call, switched flash defaults are written for every product
            // type, with the same receptacle level, pre-flash level 0 and flash fade 2.
            SetDefaultParameterValuesForSwitchedGoToSecurityFlash(levelForSwitchedTypes, levelForReceptacleTypes,
                preFlashLevelForDimmerTypes, goToLevelFadeForDimmerTypes, securityAssignmentType, securityRestore,
                securityLockStateWhenSecurityModeChange);

            levelForSwitchedTypes = 0;
            fadeForSwitchedTypes = 0;
            levelForDimmerTypes = DefaultLevelParameterValue;
            // Receptacles get DefaultLevelParameterValue through levelForDimmerTypes, not through
            // levelForReceptacleTypes, which holds the same constant at this point.
            SetDefaultParameterValuesForReceptacleGoToSwitchedLevel(levelForSwitchedTypes, fadeForSwitchedTypes,
                levelForDimmerTypes);

            levelForSwitchedTypes = 0;
            // Area, daylighting and shade-group scene commands use their own fade variable (0), so
            // this block does not depend on whatever fadeForSwitchedTypes holds.
            int fadeForAreaAndVirtualGroups = 0;
            // Group open/close commands affect tilt only; the H pack block later combines tilt and
            // lift for individual blinds.
            VenetianBlindAffectedProperties affectedPropertiesForVenetian =
                VenetianBlindAffectedProperties.TiltLevelOnly;
            SetDefaultParameterValuesForAreaStateGoToScene(levelForSwitchedTypes, fadeForAreaAndVirtualGroups);
            SetDefaultParameterValuesForAreaStateSetDaylightingState(levelForSwitchedTypes);
            // The same scene defaults go to ShadeGroupState, VenetianShadeGroupState and SoftSheerShadeGroupState; only the two
            // tilting group types get the open/close entries below.
            SetDefaultParameterValuesForShadeGroupStateGoToScene(levelForSwitchedTypes, fadeForAreaAndVirtualGroups,
                ControlType.ShadeGroupState);
            SetDefaultParameterValuesForShadeGroupStateGoToScene(levelForSwitchedTypes, fadeForAreaAndVirtualGroups,
                ControlType.VenetianShadeGroupState);
            SetDefaultParameterValuesForShadeGroupStateGoToScene(levelForSwitchedTypes, fadeForAreaAndVirtualGroups,
                ControlType.SoftSheerShadeGroupState);
            SetDefaultParameterValuesForVenetianShadeGroupStateGoToOpenCloseVenetian(ControlType.VenetianShadeGroupState,
                affectedPropertiesForVenetian, AssignmentCommandType.OpenVenetianBlind);
            SetDefaultParameterValuesForVenetianShadeGroupStateGoToOpenCloseVenetian(ControlType.VenetianShadeGroupState,
                affectedPropertiesForVenetian, AssignmentCommandType.CloseVenetianBlind);
            SetDefaultParameterValuesForVenetianShadeGroupStateGoToOpenCloseVenetian(ControlType.SoftSheerShadeGroupState,
                affectedPropertiesForVenetian, AssignmentCommandType.OpenVenetianBlind);
            SetDefaultParameterValuesForVenetianShadeGroupStateGoToOpenCloseVenetian(ControlType.SoftSheerShadeGroupState,
                affectedPropertiesForVenetian, AssignmentCommandType.CloseVenetianBlind);

            // QS Shade Group need different default values than others
            fadeForSwitchedTypes = 0;
            // ShadeGroupState's go-to-level is written here, after its scene defaults, with
            // DefaultGoToLevelParameterValue.
            levelForSwitchedTypes = 0;
            levelForDimmerTypes = DefaultGoToLevelParameterValue;

            SetDefaultParameterValuesForNonVenetianShadeGoToLevel(ControlType.ShadeGroupState, fadeForSwitchedTypes,
                levelForSwitchedTypes,
                levelForDimmerTypes);

            fadeForSwitchedTypes = 0;
            levelForSwitchedTypes = 0;
            levelForDimmerTypes = DefaultGoToLevelParameterValue;

            // These are QSShadeGroupState's open and main and shades
            SetDefaultParameterValuesForNonVenetianShadeGoToLevel(ControlType.TiltOnlyShadeGroupState, fadeForSwitchedTypes,
                levelForSwitchedTypes, levelForDimmerTypes);

            
            // Occupancy defaults enable availability and return to the dimmed block's fade 8 and
            // DefaultLevelParameterValue.
            AfterHoursStateValue availabilityEnabled = AfterHoursStateValue.AvailabilityEnabled;
            fadeForSwitchedTypes = 8;
            levelForSwitchedTypes = 0;
            levelForDimmerTypes = DefaultLevelParameterValue;

            // The argument order is availability, dimmer level, fade, switched level, for both the
            // group and the area state setter.
            SetDefaultParameterValuesForOccupancyGroup(availabilityEnabled, levelForDimmerTypes, fadeForSwitchedTypes,
                levelForSwitchedTypes);
            SetDefaultParameterValuesForOccupancyForAreaState(availabilityEnabled, levelForDimmerTypes, fadeForSwitchedTypes,
                levelForSwitchedTypes);
            fadeForSwitchedTypes = 0;
            levelForSwitchedTypes = 0;
            levelForDimmerTypes = DefaultGoToLevelParameterValue;
            // Qed gets the same shade-style go-to-level and security defaults as QSShade.
            SetDefaultParameterValuesForNonVenetianShadeGoToLevel(ControlType.Qed,
                fadeForSwitchedTypes, levelForSwitchedTypes,
                levelForDimmerTypes);
            SetDefaultParameterValuesForQSShadeGoToSecurityLevel(ControlType.Qed, fadeForSwitchedTypes,
                levelForSwitchedTypes, levelForDimmerTypes, securityAssignmentType, securityRestore,
                securityLockStateWhenSecurityModeChange);

            //mtr limit
            levelForSwitchedTypes = 0;
            // Closed and open limit commands both default to switched level 0.
            SetDefaultParameterValuesForMotorThreeWireGoToMotorLimit(AssignmentCommandType.CloseMotor,
                levelForSwitchedTypes);
            SetDefaultParameterValuesForMotorThreeWireGoToMotorLimit(AssignmentCommandType.OpenMotor,
                levelForSwitchedTypes);

            //fan speed
            levelForSwitchedTypes = 0;
            fadeForSwitchedTypes = 0;
            // Casting an int to an enum is unchecked in C#, so if DefaultLevelParameterValue
            // matches no defined member the setter receives an undefined enum value rather than an
            // error.
            LevelValuesForFanSpeedControlType levelForfanspeedcontroltype =
                (LevelValuesForFanSpeedControlType)DefaultLevelParameterValue;
            SetDefaultParameterValuesForFanGoToSpeed(levelForSwitchedTypes, fadeForSwitchedTypes,
                levelForfanspeedcontroltype);

            //FanGoToExhaust
            levelForSwitchedTypes = 0;
            fadeForSwitchedTypes = 0;
            // Same unchecked cast of DefaultLevelParameterValue, here into the exhaust enum.
            LevelValuesForFanExhaustControlType levelforfanexhaustcontrol =
                (LevelValuesForFanExhaustControlType)DefaultLevelParameterValue;
            SetDefaultParameterValuesForFanGotoExhaust(levelForSwitchedTypes, fadeForSwitchedTypes,
                levelforfanexhaustcontrol);

            //ct maintained closure
            levelForSwitchedTypes = 0;
            fadeForSwitchedTypes = 0;
            // Same unchecked cast again, into the maintained contact closure enum.
            LevelValuesForContactClosureMaintainedControlType levelforcontactclosuemaintained =
                (LevelValuesForContactClosureMaintainedControlType)DefaultLevelParameterValue;
            SetDefaultParameterValuesForContactClosureMaintainedGoToMaintainedClosureLevel(levelForSwitchedTypes,
                fadeForSwitchedTypes, levelforcontactclosuemaintained);

            //ct pulsed closures
            levelForSwitchedTypes = 0;
            // Pulsed contact closures get a pulse value of 4 and switched level 0; no fade is
            // passed.
            int pulse = 4;
            SetDefaultParameterValuesForContactClosurePulsedPulse(levelForSwitchedTypes, pulse);

            #region partition wall

            // The partition wall level comes from a stored preference instead of a constant.
            PreferenceDomainObjectBase preferenceDomainObjectBaseForPartitionWall =
                PreferenceManager.Instance.GetPreference(PreferenceInfoType.PartitionWallOptionWhenBPGMSubTypeChanged,
                    PreferenceTypes.Belridor);

            levelForSwitchedTypes = 0;
            // With no stored preference the level stays 0.
            if (preferenceDomainObjectBaseForPartitionWall != null) {
                // Converting with the invariant culture makes a stored text value parse the same
                // way under any user locale; a value that cannot convert throws, and the setters
                // below never run.
                levelForSwitchedTypes =
                    Convert.ToInt32(preferenceDomainObjectBaseForPartitionWall.PreferenceValue,
                        CultureInfo.InvariantCulture);
            }

            // Wall state defaults to Easy; only the level slot depends on the preference.
            SetDefaultParameterValuesForPartitionWallGoToWallState(levelForSwitchedTypes,
                LevelValuesForPartitionWallControlType.Easy);
            #endregion partition wall

            #region TimeClockState
            levelForSwitchedTypes = 0;
            // Time clock state defaults to Active with level 0.
            LevelValuesForTimeClockStateControlType levelforTimeClock = LevelValuesForTimeClockStateControlType.Active;
            SetDefaultParameterValuesForTimeClockSetTimeclockState(levelForSwitchedTypes,levelforTimeClock);
            #endregion TimeClockState

            // Temperature sensor defaults take no inputs, so this call does not depend on the
            // locals around it.
            SetDefaultParameterValuesForTemperatureSensors();
            levelForSwitchedTypes = 0;
            // Both sequence types use fade 1, and the automatic sequence also starts at preset 0.
            int fadeForControlType = 1;
            int activePresetNumber = 0;
            SetDefaultParameterValuesForAutomaticSequence(fadeForControlType, activePresetNumber, levelForSwitchedTypes);

            levelForSwitchedTypes = 0;
            fadeForControlType = 1;
            SetDefaultParameterValuesForManualSequence(fadeForControlType, levelForSwitchedTypes);
            
            levelForSwitchedTypes = 0;
            // Products that pass IsQuantumOrMyRoomProduct get Override; all others get
            // OverrideWithoutCalibration. Both stimulus control types below receive the same
            // choice.
            LevelValuesForHyperionState levelForHyperion = GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() ? LevelValuesForHyperionState.Override : LevelValuesForHyperionState.OverrideWithoutCalibration;
            SetDefaultParameterValuesForHyperionSetHyperionState(ControlType.AreaState, levelForHyperion, levelForSwitchedTypes);
            SetDefaultParameterValuesForHyperionSetHyperionState(ControlType.Hyperion, levelForHyperion, levelForSwitchedTypes);

            levelForSwitchedTypes = 0;
            LevelValuesForHyperionMode levelforhypmode = LevelValuesForHyperionMode.Normal;
            // Hyperion mode defaults to Normal for both stimulus control types.
            SetDefaultParameterValuesForHyperionSetHyperionMode(ControlType.AreaState, levelforhypmode, levelForSwitchedTypes);
            SetDefaultParameterValuesForHyperionSetHyperionMode(ControlType.Hyperion, levelforhypmode, levelForSwitchedTypes);

            /*for dimmed GoToLevel with option type devices to set LOCK state as 0 by default- 
             * Epic,British and US region with Caseta Still apply the old logic (0 is locked) and can change the default to 0 if a site uses an older load/version */
            //set hte default parameter value as 0 and 0 as lock state as this is how exisitng caseta behaves in US and British region

            flashes = 32;
            // Eleven group-like control types get options defaults with 32 flashes.
            // preFlashLevelForDimmerTypes sits in the slot where the dimmed call passes its level,
            // so each call receives (type, 0, 0, 0, 32).
            fadeForSwitchedTypes = 0;
            preFlashLevelForDimmerTypes = 0;
            levelForSwitchedTypes = 0;
            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.QSGrafikEye, fadeForSwitchedTypes, levelForSwitchedTypes
                                                                        ,preFlashLevelForDimmerTypes, flashes);

            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.KeyPad, fadeForSwitchedTypes, levelForSwitchedTypes
                                                                        , preFlashLevelForDimmerTypes, flashes);

            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.AlisseKeypad, fadeForSwitchedTypes, levelForSwitchedTypes
                                                                        , preFlashLevelForDimmerTypes, flashes);

            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.Dimmer, fadeForSwitchedTypes, levelForSwitchedTypes
                                                                        , preFlashLevelForDimmerTypes, flashes);

            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.ContactClosureInterface, fadeForSwitchedTypes, levelForSwitchedTypes
                                                                        , preFlashLevelForDimmerTypes, flashes);

            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.Switch, fadeForSwitchedTypes, levelForSwitchedTypes
                                                                        , preFlashLevelForDimmerTypes, flashes);

            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.VCRX, fadeForSwitchedTypes, levelForSwitchedTypes
                                                                        , preFlashLevelForDimmerTypes, flashes);

            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.DKP, fadeForSwitchedTypes, levelForSwitchedTypes
                                                                        , preFlashLevelForDimmerTypes, flashes);

            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.QSSlider, fadeForSwitchedTypes, levelForSwitchedTypes
                                                                        , preFlashLevelForDimmerTypes, flashes);

            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.GrafikTSlider, fadeForSwitchedTypes, levelForSwitchedTypes
                                                                        , preFlashLevelForDimmerTypes, flashes);

            SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.HWIContactClosureInput, fadeForSwitchedTypes, levelForSwitchedTypes
                                                                        , preFlashLevelForDimmerTypes, flashes);

            // The same eleven control types, in the same order, get a Locked default; keep this
            // list and the options list above in step when adding a type.
            fadeForSwitchedTypes = 0;
            levelForSwitchedTypes = 0;
            preFlashLevelForDimmerTypes = 0;
            LevelValuesForLockState lockedState = LevelValuesForLockState.Locked;
            SetDefaultParameterValuesForGoToLockedState(ControlType.QSGrafikEye, lockedState, preFlashLevelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            SetDefaultParameterValuesForGoToLockedState(ControlType.KeyPad, lockedState, preFlashLevelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            SetDefaultParameterValuesForGoToLockedState(ControlType.AlisseKeypad, lockedState, preFlashLevelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            SetDefaultParameterValuesForGoToLockedState(ControlType.Dimmer, lockedState, preFlashLevelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            SetDefaultParameterValuesForGoToLockedState(ControlType.ContactClosureInterface, lockedState, preFlashLevelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            SetDefaultParameterValuesForGoToLockedState(ControlType.Switch, lockedState, preFlashLevelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            SetDefaultParameterValuesForGoToLockedState(ControlType.VCRX, lockedState, preFlashLevelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            SetDefaultParameterValuesForGoToLockedState(ControlType.DKP, lockedState, preFlashLevelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            SetDefaultParameterValuesForGoToLockedState(ControlType.QSSlider, lockedState, preFlashLevelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            SetDefaultParameterValuesForGoToLockedState(ControlType.GrafikTSlider, lockedState, preFlashLevelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            SetDefaultParameterValuesForGoToLockedState(ControlType.HWIContactClosureInput, lockedState, preFlashLevelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            levelForSwitchedTypes = 0;
            levelForDimmerTypes = DefaultLevelParameterValue;
            // Daylighting target set point defaults use switched level 0 and
            // DefaultLevelParameterValue.
            SetDefaultParameterValuesForDaylightingGroupSetDaylightingTSP(levelForSwitchedTypes, levelForDimmerTypes);

            TimeClockModeType levelForSetTimeClockModes = TimeClockModeType.Active;
            // Time clock mode defaults to Active, matching the time clock state default.
            SetDefaultParameterValuesForTimeClockSetTimeclockMode(levelForSetTimeClockModes);

            DaliEmergencyTestType levelOfDaliEmergencyTestType = DaliEmergencyTestType.Function;
            // DALI emergency test groups default to the Function test type.
            SetDefaultParameterValuesForDaliEmergencyTestGroup(levelOfDaliEmergencyTestType);

            levelForSwitchedTypes = 0;
            levelForDimmerTypes = 0;
            fadeForSwitchedTypes = 8;
            // DMX 3-channel lighting gets fade 8, while DMX 1-channel integration below gets fade
            // 0; both use level 0.
            SetDefaultParameterValuesForDMX3ChannelLighting(levelForSwitchedTypes, fadeForSwitchedTypes,
            levelForDimmerTypes);

            levelForSwitchedTypes = 0;
            fadeForSwitchedTypes = 0;
            levelForDimmerTypes = 0;
            SetDefaultParameterValuesForDMX1ChannelIntegration(levelForSwitchedTypes, fadeForSwitchedTypes, levelForDimmerTypes);

            //Key 6 - ACM/FCM-DMh02 Value set in hundredths(.01) but KMC-204 need to get Set in tenth(.1) Hpwever dsiplayed in Tenth.
            liftLevel = 80;
            tiltLevel = 60;
            // Scaling by ten turns 80 into 800 and 60 into 600 before they reach the HVAC data
            // setter.
            liftLevel = liftLevel * 10;
            tiltLevel = tiltLevel * 10;

            /*
            default parameter value of schedule state,fanspeed,operatingmode is set to 255 and overrdie state to tru since the values are not default in HVAC UI.
                */
            hvacScheduleState = HvacScheduleState.Unaffected;
            // Override state true with the other HVAC fields Unaffected.
            hvacOverrideState = true;
            hvacOperatingMode = HvacOperatingMode.Unaffected;
            hvacFanSpeed = HvacFanSpeed.Unaffected;
            SetDefaultParameterValuesForHVACData(liftLevel, tiltLevel, hvacScheduleState, hvacOverrideState,
                hvacOperatingMode, hvacFanSpeed);

            //Key 6 - system mode
            systemMode = HVACSystemMode.Off;

            // Reset to the unscaled 80 and 60, so the system mode setter receives 80 and 60 while
            // the HVAC data setter above received 800 and 600.
            liftLevel = 80;
            tiltLevel = 60;
            int valueForAutoControls = 0;
            // System mode defaults to Off, with the auto-control value 0.
            SetDefaultParameterValuesForHVACGoToSystemMode(systemMode, liftLevel, tiltLevel, valueForAutoControls);

            /*Green Mode - Exisitng default program values retain the same which was defined for Green mode(each control type) and
                              Not Green mode as the current program / control type is always compared with different flag(not isGreenMode) - K618
                             */

            valueForAutoControls = 0;
            // Green mode defaults use the blind/shade unaffected value as the level and their own
            // fade constant instead of the fades used above.
            levelForDimmerTypes = DefaultUnaffectedParameterValueForBlindShades;
            fadeForSwitchedTypes = DefaultFadeParameterValueForGreenMode;

            SetDefaultGreenModeValues(valueForAutoControls, levelForDimmerTypes, fadeForSwitchedTypes);

            #region H pack
            // The H pack blocks pass DefaultUnaffectedParameterValueForBlindShades as the
            // fade/rate/angle value and DefaultGoToLevelParameterValue as the level.
            int faderateanglelevel = DefaultUnaffectedParameterValueForBlindShades;
            levelForDimmerTypes = DefaultGoToLevelParameterValue;
            levelForSwitchedTypes = 0;
            // ORing the two members as ints gives a value carrying the bits of both, so individual
            // blinds open and close with tilt and lift affected.
            affectedPropertiesForVenetian =
                (VenetianBlindAffectedProperties)((int)VenetianBlindAffectedProperties.TiltLevelOnly | (int)VenetianBlindAffectedProperties.LiftLevelOnly);
            SetDefaultParameterValuesForVenetianBlindGoToShadeLevelWithTilt(faderateanglelevel, levelForDimmerTypes,
                levelForSwitchedTypes);
            // The blind security default reuses the top-of-method security values, including the
            // product-dependent lock state.
            SetDefaultParameterValuesForVenetianBlindGoToSecurityShadeLevelWithTilt(faderateanglelevel,
                levelForDimmerTypes, levelForSwitchedTypes, securityAssignmentType, securityRestore,
                securityLockStateWhenSecurityModeChange);
            SetDefaultParameterValuesForVenetianBlindOpenVenetianBlind(affectedPropertiesForVenetian);
            SetDefaultParameterValuesForVenetianBlindCloseVenetianBlind(affectedPropertiesForVenetian);

            faderateanglelevel = DefaultUnaffectedParameterValueForBlindShades;
            levelForDimmerTypes = DefaultGoToLevelParameterValue;
            levelForSwitchedTypes = 0;
            // VenetianShadeGroupState and SoftSheerShadeGroupState get identical shade-level-with-tilt defaults; the
            // locals are assigned again before each call although their values do not change.
            SetDefaultParameterValuesForShadeGroupGoToShadeLevelWithTilt(ControlType.VenetianShadeGroupState,
                faderateanglelevel, levelForDimmerTypes, levelForSwitchedTypes);

            faderateanglelevel = DefaultUnaffectedParameterValueForBlindShades;
            levelForDimmerTypes = DefaultGoToLevelParameterValue;
            levelForSwitchedTypes = 0;
            SetDefaultParameterValuesForShadeGroupGoToShadeLevelWithTilt(ControlType.SoftSheerShadeGroupState,
                faderateanglelevel, levelForDimmerTypes, levelForSwitchedTypes);
            #endregion H pack

            //Slider
            levelForSwitchedTypes = 0;
            fadeForSwitchedTypes = 8;
            levelForDimmerTypes = 0;
            // The active slider default for AreaState uses fade 8 and both levels 0.
            SetDefaultParameterValuesForSetActiveSlider(ControlType.AreaState, levelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);

            #region Lockdevice
            levelForSwitchedTypes = 0;
            fadeForSwitchedTypes = 0;
            levelForDimmerTypes = 0;
            LevelValuesForLockState levelForLockDevice = LevelValuesForLockState.Locked;
            // Device lock defaults to Locked with all other values 0, the same values the group
            // lock block passes.
            SetDefaultParameterValuesForGoToDeviceLockedState(ControlType.AreaState, levelForLockDevice, levelForDimmerTypes, fadeForSwitchedTypes, levelForSwitchedTypes);
            #endregion Lockdevice

            //SAA ctrl type and assignment command type
            SetDefaultParameterValuesForIntensity(ControlType.KeyPad);
            // Intensity defaults are written only for KeyPad and AlisseKeypad.
            SetDefaultParameterValuesForIntensity(ControlType.AlisseKeypad);

            // Door defaults take no inputs.
            SetDefaultParameterValuesForDoor();

            // Flash and go to level option for security mode is given only for GoToLevelWithOption device types 
            // and none of the device types were updated after introducing this option, changes are reverted since the part numbers cannot be released in LEAP 2.7 SR and are not valid for LEAP 2.8 baseline
            securityAssignmentType = SecurityAssignmentType.Unaffected;
            // Every local goes back to its starting value so the white-tune block sees what the
            // dimmed block saw, except that the lock state is now LockGoToLevel for every product.
            securityRestore = SecurityRestore.WithoutOptions;
            // only Quantum SW with US region has these three options new firmare 11.2 
            securityLockStateWhenSecurityModeChange = SecurityLockState.LockGoToLevel;

            goToLevelFadeForDimmerTypes = 2;
            levelForReceptacleTypes = DefaultLevelParameterValue;
            preFlashLevelForDimmerTypes = 0;
            fadeForSwitchedTypes = 8;
            levelForSwitchedTypes = 0;
            levelForDimmerTypes = DefaultLevelParameterValue;
            flashes = 0;
            liftLevel = 80;
            tiltLevel = 60;
            hvacScheduleState = HvacScheduleState.Unaffected;
            hvacOverrideState = true;
            hvacOperatingMode = HvacOperatingMode.Unaffected;
            hvacFanSpeed = HvacFanSpeed.Unaffected;
            systemMode = HVACSystemMode.Off;

            // White-tune dimming mirrors the dimmed block: go-to-level first, then its security
            // level.
            SetDefaultParameterValuesForGoToLevel(fadeForSwitchedTypes, levelForSwitchedTypes, levelForDimmerTypes,
                ControlType.WhiteTune);
            SetDefaultParameterValuesForWhiteTuneGoToSecurityLevel(fadeForSwitchedTypes, levelForSwitchedTypes,
                levelForDimmerTypes, securityAssignmentType, securityRestore,
                securityLockStateWhenSecurityModeChange);

            //setting for all product types except QS
            if (GulliverConfiguration.Instance.ProductType.CanSetDefaultParametersForDimmedAndSwitchForSecurityFlash()) {
                // Runs when this product check passes. It uses the six-argument flash setter,
                // which gets levelForDimmerTypes in its second slot and no pre-flash level.
                SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.WhiteTune, fadeForSwitchedTypes,
                    levelForSwitchedTypes,
                    levelForDimmerTypes, flashes);

                SetDefaultParameterValuesForWhiteTuneGoToSecurityFlash(levelForSwitchedTypes, levelForDimmerTypes,
                    goToLevelFadeForDimmerTypes, securityAssignmentType, securityRestore,
                    securityLockStateWhenSecurityModeChange);
            }

            //setting for QS ResiOrRa3
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()) {
                // This check is separate from the one above, so when both pass, both blocks run in
                // order and the WhiteTune options setter is called twice with the same
                // values.
                SetDefaultParameterValuesForGoToLevelWithOptions(ControlType.WhiteTune, fadeForSwitchedTypes,
                    levelForSwitchedTypes,
                    levelForDimmerTypes, flashes);

                // The seven-argument flash setter, matching the dimmed call near the top:
                // receptacle level, then pre-flash level 0, then flash fade 2.
                SetDefaultParameterValuesForWhiteTuneGoToSecurityFlash(levelForSwitchedTypes, levelForReceptacleTypes,
                    preFlashLevelForDimmerTypes, goToLevelFadeForDimmerTypes, securityAssignmentType, securityRestore,
                    securityLockStateWhenSecurityModeChange);
            }

            // just to update for GoToLoadState of Oblania
            SetControlCommandParameterDefaultValue(ControlType.Oblania, AssignmentCommandType.GoToLoadState);
            // just to update for GoToNaturalShow of Oblania
            SetControlCommandParameterDefaultValue(ControlType.Oblania, AssignmentCommandType.GoToNaturalShow);
            // just to update for GoToGreenTrim of Oblania
            SetControlCommandParameterDefaultValue(ControlType.Oblania, AssignmentCommandType.GoToGreenTrim);
            // just to update for ActivateKaleidoDisplay of Oblania
            SetControlCommandParameterDefaultValue(ControlType.Oblania, AssignmentCommandType.ActivateKaleidoDisplay);

            // just to update for GoToLoadState of DALICCTOnly
            SetControlCommandParameterDefaultValue(ControlType.DALICCTOnly, AssignmentCommandType.GoToLoadState);
            // just to update for GoToNaturalShow of DALICCTOnly
            SetControlCommandParameterDefaultValue(ControlType.DALICCTOnly, AssignmentCommandType.GoToNaturalShow);
            // just to update for GoToGreenTrim of DALICCTOnly
            SetControlCommandParameterDefaultValue(ControlType.DALICCTOnly, AssignmentCommandType.GoToGreenTrim);

            // just to update for GoToLoadState of WhiteTuneSmartLamp
            SetControlCommandParameterDefaultValue(ControlType.WhiteTuneSmartLamp, AssignmentCommandType.GoToLoadState);
            // just to update for GoToNaturalShow of WhiteTuneSmartLamp
            SetControlCommandParameterDefaultValue(ControlType.WhiteTuneSmartLamp, AssignmentCommandType.GoToNaturalShow);
            // just to update for GoToGreenTrim of WhiteTuneSmartLamp
            SetControlCommandParameterDefaultValue(ControlType.WhiteTuneSmartLamp, AssignmentCommandType.GoToGreenTrim);

            // just to update for GoToLoadState of ColorSmartLamp
            SetControlCommandParameterDefaultValue(ControlType.ColorSmartLamp, AssignmentCommandType.GoToLoadState);
            // just to update for GoToNaturalShow of ColorSmartLamp
            SetControlCommandParameterDefaultValue(ControlType.ColorSmartLamp, AssignmentCommandType.GoToNaturalShow);
            // just to update for GoToGreenTrim of ColorSmartLamp
            SetControlCommandParameterDefaultValue(ControlType.ColorSmartLamp, AssignmentCommandType.GoToGreenTrim);

            // Rentable space defaults come last, followed by the natural light optimizer
            // enabled-state command for NaturalLightOptimizer.
            SetDefaultParameterValuesForRentableSpaceUpdateRentableSpacePropertiesValues();
            SetDefaultParameterValuesForNLO(ControlType.NaturalLightOptimizer, AssignmentCommandType.SetNaturalLightOptimizerEnabledState);
        }


        /// <summary>
        /// Builds a one-entry map from the given command group to a default "off" command, always
        /// GoToShadeLevelWithTilt. The parameters always start with ShadeLevel 0 and add a BlindsTilt chosen by
        /// stage: FadeFighter on a Venetian shade gives [ShadeLevel 0, BlindsTilt 3], on any other shade type
        /// [ShadeLevel 0, BlindsTilt 1]; SolarStacker gives [ShadeLevel 0, BlindsTilt 0]; Privacy uses
        /// DefaultPrivacyParameterValue.
        /// </summary>
        public Dictionary<AssignmentCommandGroup, DefaultOffInformation> SetCommandParameterValuesInDefaultInformationforNLO(
           AssignmentCommandGroup assignmentCommandGroup, NaturalLightOptimizerStageType naturalLightOptimizerStageType, ShadeType shadesType) {

            AssignmentCommandType assignmentCommandType = AssignmentCommandType.GoToShadeLevelWithTilt;
            List<ControlCommandParameterValue> defaultKeypadButtonFuctionalityMacroparameter = new List<ControlCommandParameterValue>();
            // ShadeLevel is added before the switch, so it is always first and is present even for
            // stages the switch does not handle.
            defaultKeypadButtonFuctionalityMacroparameter.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.ShadeLevel, 0));
            // A stage type with no case here adds no BlindsTilt, leaving only the ShadeLevel parameter.
            switch (naturalLightOptimizerStageType) {

                case NaturalLightOptimizerStageType.FadeFighter:
                    defaultKeypadButtonFuctionalityMacroparameter.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.BlindsTilt, GetFadeFighterStageDeafultValue(shadesType)));
                    break;

                case NaturalLightOptimizerStageType.SolarStacker:
                    defaultKeypadButtonFuctionalityMacroparameter.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.BlindsTilt, 0));
                    break;

                case NaturalLightOptimizerStageType.Privacy:
                    defaultKeypadButtonFuctionalityMacroparameter.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.BlindsTilt, DefaultPrivacyParameterValue));
                    break;
            }
            // AsReadOnly wraps the local list instead of copying it; since nothing else holds the
            // list, the returned parameters cannot be changed through it.
            return new Dictionary<AssignmentCommandGroup, DefaultOffInformation>() { { assignmentCommandGroup, new DefaultOffInformation(assignmentCommandType, defaultKeypadButtonFuctionalityMacroparameter.AsReadOnly()) } };
        }

        /// <summary>
        /// Same one-entry map shape as the fixed-stage method above. Here the command and
        /// parameters come from GetDefaultInformationforNLOUsingShow, given the shade group control
        /// type and the caller's lift and tilt.
        /// </summary>
        public Dictionary<AssignmentCommandGroup, DefaultOffInformation> GetCommandParameterValuesInDefaultInformationforNLOUsingShow(AssignmentCommandGroup assignmentCommandGroup, ControlType shadegroupControlType, int liftLevel, int tiltLevel) {
            Dictionary<AssignmentCommandGroup, DefaultOffInformation> showLevel = new Dictionary<AssignmentCommandGroup, DefaultOffInformation>();
            KeyValuePair<AssignmentCommandType, List<ControlCommandParameterValue>> commandCommandlist = GetDefaultInformationforNLOUsingShow(shadegroupControlType, liftLevel, tiltLevel);
            // The key becomes the command type and the list is wrapped read-only; the map holds
            // exactly one entry, keyed by the caller's group.
            showLevel.Add(assignmentCommandGroup, new DefaultOffInformation(commandCommandlist.Key, commandCommandlist.Value.AsReadOnly()));
            return showLevel;
        }
        /// <summary>
        /// Returns the FadeFighter tilt: 3 for Venetian and WaveVenetian shades, 1 for every other
        /// shade type.
        /// </summary>
        private int GetFadeFighterStageDeafultValue(ShadeType shadeType) {
            int fadeFighterStageIndex = 1;
            if (shadeType == ShadeType.VenetianBlinds || shadeType == ShadeType.WaveVenetian) {
                fadeFighterStageIndex = 3;
            }
            return fadeFighterStageIndex;
        }
    }
}
