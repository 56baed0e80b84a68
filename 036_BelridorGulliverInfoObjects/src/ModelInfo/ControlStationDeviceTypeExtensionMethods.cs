/*
 * Answers yes-or-no and small numeric questions about a single ControlStationDeviceType enum
 * value, each by testing the value against a fixed set of members. Many predicates are built from
 * others, so a change to a small helper spreads outward: IsRemoteMaestro and IsRemoteDarter feed
 * IsRemoteDimmerOrSwitch, which feeds IsRemoteDevice and IsDeviceDimmerOrSwitch, while
 * IsDartDeviceType drives both the zone-lock and lockable checks. Nothing is cached or shared
 * between calls, so the methods may be called in any order. Members not named in a method's set
 * give false, except in CanRemoveIntegrationId, CanChangeFaceplateStyle,
 * DoesSupportZoneLockProgramming and IsLockableDevice, where an unlisted value gives true.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Holds no fields, so each answer depends only on the argument and the fixed member lists
    /// written into each method; a new enum member is classified nowhere until it is added to the
    /// relevant lists here.
    /// </summary>
    public static class ControlStationDeviceTypeExtensionMethods
    {
        /// <summary>
        /// True for exactly three members; the stand-alone wireless dimmers and switches matched by
        /// IsStandAloneWirelessDevice are not among them, so StandAloneWirelessDimmer gives false
        /// here.
        /// </summary>
        public static bool IsWirelessTransmitter(this ControlStationDeviceType deviceType)
        {
            return (deviceType == ControlStationDeviceType.WLCU ||
                    deviceType == ControlStationDeviceType.OccupancyTransmitter ||
                    deviceType == ControlStationDeviceType.DaylightTransmitter);
        }

        /// <summary>
        /// Groups the hybrid SeeTouch, GrafikT, Dart and Vierti members, including the two
        /// ViertiHybridSwitch members despite the method name. IsHybridSeeTouchKeypad,
        /// IsDartHybridkeypad and the hybrid Vierti cases of IsViertiKeypad each match only part of
        /// this set; for example DartHybridkeypad is true here and in IsDartHybridkeypad, but false
        /// in IsHybridSeeTouchKeypad.
        /// </summary>
        public static bool IsHybridKeypad(this ControlStationDeviceType deviceType)
        {
            bool isHybridKeypad;

            switch (deviceType)
            {
                case ControlStationDeviceType.HybridSeeTouch:
                case ControlStationDeviceType.GrafikTHybridKeypad:
                case ControlStationDeviceType.CLHybridSeeTouch:
                case ControlStationDeviceType.DartHybridkeypad:
                case ControlStationDeviceType.ViertiHybridKeypad:
                case ControlStationDeviceType.ViertiHybridSwitch:
                case ControlStationDeviceType.ViertiHybridKeypad2C:
                case ControlStationDeviceType.ViertiHybridSwitch2C:
                    {
                        isHybridKeypad = true;
                        break;
                    }
                // Every member not listed above, and any integer cast to the enum that names no
                // member, ends here as false.
                default:
                    {
                        isHybridKeypad = false;
                        break;
                    }
            }

            return isHybridKeypad;
        }

        /// <summary>
        /// SunnataFanControl is also counted by IsDartDimmer, CanAssignZoneOfDeviceOnRemoteDarter
        /// and IsDartDeviceType, so this single member behaves as a Dart dimmer in the dimmer, zone
        /// and lock checks.
        /// </summary>
        public static bool IsSunnataFanControl(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.SunnataFanControl;
        }

        /// <summary>
        /// Combines an explicit member list with eight helper predicates; the || chain stops at the
        /// first true, and because every helper is pure the order changes only speed, not the
        /// answer. Trace: SunnataFanControl is not listed directly, so it fails every equality,
        /// fails IsDivaNovaDimmerSwitch and IsRemoteDimmerOrSwitch, and then IsDartDimmer returns
        /// true. StandaloneSwitch is reached only through IsDivaDimmerSwitch, and Maestro only
        /// through IsMaestroDevice, so editing those helpers changes this result too.
        /// </summary>
        public static bool IsDeviceDimmerOrSwitch(this ControlStationDeviceType deviceType)
        {
            return (deviceType == ControlStationDeviceType.PlugInDimmer ||
                    deviceType == ControlStationDeviceType.StandaloneDimmer ||
                    deviceType == ControlStationDeviceType.StandaloneRemoteDimmer ||
                    deviceType == ControlStationDeviceType.DualDimmerTimerControl ||
                    deviceType == ControlStationDeviceType.InLineDimmer ||
                    deviceType == ControlStationDeviceType.MaestroCLProDimmer ||
                    deviceType == ControlStationDeviceType.EuropeanPlugInDimmer ||
                    deviceType == ControlStationDeviceType.InLineSwitch ||
                    deviceType == ControlStationDeviceType.PowerPackWithManualSwitch ||
                    deviceType == ControlStationDeviceType.MomentarySwitch ||
                    deviceType == ControlStationDeviceType.MaestroOccupancyDualCircuitPartialSwitch ||
                    deviceType == ControlStationDeviceType.TwoBSwitch ||
                    deviceType == ControlStationDeviceType.QSKeyswitch ||
                    deviceType == ControlStationDeviceType.StandaloneRemoteSwitch ||
                    deviceType == ControlStationDeviceType.PlugInSwitch ||
                    deviceType == ControlStationDeviceType.MaestroTableTop ||
                    deviceType.IsDivaNovaDimmerSwitch() ||
                    deviceType.IsRemoteDimmerOrSwitch() ||
                    deviceType.IsDartDimmer() ||
                    deviceType.IsDartSwitch() ||
                    deviceType.IsStandAloneWirelessDevice() ||
                    deviceType.IsMaestroDevice() ||
                    deviceType.IsGrafikTDimmerAndSwitch() ||
                    deviceType.IsMaestroOccVacDimmerSwitch());
        }

        /// <summary>
        /// Union of the Diva and Nova sets; used inside IsDeviceDimmerOrSwitch, so adding a member
        /// to either helper also makes it a dimmer or switch there.
        /// </summary>
        public static bool IsDivaNovaDimmerSwitch(this ControlStationDeviceType deviceType)
        {
            return deviceType.IsDivaDimmerSwitch() || deviceType.IsNovaDimmerSwitch();
        }

        /// <summary>
        /// StandaloneSwitch sits in this set as well as in IsStandAloneDevice, IsGangable and
        /// IsAccessoryWithZone, so it answers true to all four.
        /// </summary>
        public static bool IsDivaDimmerSwitch(this ControlStationDeviceType deviceType)
        {
            bool IsDivaDimmerSwitch = false;

            if (deviceType == ControlStationDeviceType.StandaloneSwitch ||
                deviceType == ControlStationDeviceType.DivaWallBoxDimmer ||
                deviceType == ControlStationDeviceType.DivaWallBoxZeroToTenVoltDimmer ||
                deviceType == ControlStationDeviceType.DivaWallBoxZeroToTenVoltDimmerWithPowerPack)
            {
                IsDivaDimmerSwitch = true;
            }

            return IsDivaDimmerSwitch;
        }

        /// <summary>
        /// Only the two Nova wall-box members; both are also the members, besides Receptacle, for
        /// which CanChangeFaceplateStyle returns false.
        /// </summary>
        public static bool IsNovaDimmerSwitch(this ControlStationDeviceType deviceType)
        {
            bool IsNovaDimmerSwitch = false;

            if (deviceType == ControlStationDeviceType.NovaWallBoxDimmer ||
                deviceType == ControlStationDeviceType.NovaWallBoxSwitch)
            {
                IsNovaDimmerSwitch = true;
            }

            return IsNovaDimmerSwitch;
        }

        /// <summary>
        /// Narrower than IsHybridKeypad: only the two SeeTouch hybrids.
        /// CanAssignZoneOfDeviceOnRemoteMaestro relies on this, so both hybrids may carry zones
        /// controlled from a remote Maestro.
        /// </summary>
        public static bool IsHybridSeeTouchKeypad(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.HybridSeeTouch ||
                   deviceType == ControlStationDeviceType.CLHybridSeeTouch;
        }

        /// <summary>
        /// Single-member test; the same member is also matched by IsDartkeypad, IsHybridKeypad and
        /// IsKeypad.
        /// </summary>
        public static bool IsDartHybridkeypad(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.DartHybridkeypad;
        }

        /// <summary>
        /// Includes the hybrid Dart keypad as well as the plain one, so IsLockableDevice returns
        /// true for both even though both are Dart device types.
        /// </summary>
        public static bool IsDartkeypad(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.DartHybridkeypad ||
                   deviceType == ControlStationDeviceType.DartKeypad;
        }

        /// <summary>
        /// Single-member test for WallboxPowerModule; no other method here refers to that member.
        /// </summary>
        public static bool IsWallboxPowerModule(this ControlStationDeviceType deviceType)
        {
            return (deviceType == ControlStationDeviceType.WallboxPowerModule);
        }

        /// <summary>
        /// Matches both the receptacle group and the single receptacle, so callers need not tell
        /// the two apart.
        /// </summary>
        public static bool IsThirdPartyDownStreamReceptacle(this ControlStationDeviceType deviceType)
        {
            return (deviceType == ControlStationDeviceType.ThirdPartyDownStreamReceptacleGroup ||
                    deviceType == ControlStationDeviceType.ThirdPartyDownStreamReceptacle);
        }

        /// <summary>
        /// Only the plain SeeTouch qualifies; HybridSeeTouch, CLHybridSeeTouch and SeeTouchTableTop
        /// all give false.
        /// </summary>
        public static bool IsGangableWithQSSlider(this ControlStationDeviceType deviceType)
        {
            bool IsGangableWithQSSlider = false;

            if (deviceType == ControlStationDeviceType.SeeTouch)
            {
                IsGangableWithQSSlider = true;
            }

            return IsGangableWithQSSlider;
        }

        /// <summary>
        /// Matches exactly the same three GRAFIK Eye members as IsQsg; the two lists are written
        /// out separately, so changing one does not change the other.
        /// </summary>
        public static bool IsMultipleButtonKitSupported(this ControlStationDeviceType deviceType)
        {
            bool IsMultipleButtonKitSupported = false;

            if (deviceType == ControlStationDeviceType.GrafikEyeQS ||
                deviceType == ControlStationDeviceType.GrafikEyeDali ||
                deviceType == ControlStationDeviceType.GrafikEyeEco)
            {
                IsMultipleButtonKitSupported = true;
            }

            return IsMultipleButtonKitSupported;
        }

        /// <summary>
        /// Equals on an enum value compares the underlying value, giving the same answer as ==.
        /// Trace: Shade4Button is true from the first test; FanPico fails it and is true through
        /// IsStandardPico; LightShadePico is true the same way.
        /// </summary>
        public static bool IsPicoOrShade4Button(this ControlStationDeviceType deviceType)
        {
            return (deviceType.Equals(ControlStationDeviceType.Shade4Button) || deviceType.IsStandardPico());
        }

        /// <summary>
        /// Covers plain, hybrid-keypad and hybrid-switch Vierti members in both the standard and 2C
        /// variants; the four hybrid members are also true in IsHybridKeypad.
        /// </summary>
        public static bool IsViertiKeypad(this ControlStationDeviceType deviceType)
        {
            bool isViertiKeypad;
            switch (deviceType)
            {
                case ControlStationDeviceType.ViertiKeypad:
                case ControlStationDeviceType.ViertiHybridKeypad:
                case ControlStationDeviceType.ViertiHybridSwitch:
                case ControlStationDeviceType.ViertiKeypad2C:
                case ControlStationDeviceType.ViertiHybridKeypad2C:
                case ControlStationDeviceType.ViertiHybridSwitch2C:
                    {
                        isViertiKeypad = true;
                        break;
                    }
                default:
                    {
                        // Any other member, including values outside the named members, gives
                        // false.
                        isViertiKeypad = false;
                        break;
                    }
            }

            return isViertiKeypad;
        }

        /// <summary>
        /// The four standard pico members; this set feeds IsPicoOrShade4Button, IsValidForBom and
        /// IsSensorPartOfControlStationDevice, so changing it changes all three.
        /// </summary>
        public static bool IsStandardPico(this ControlStationDeviceType deviceType)
        {
            bool IsStandardPico = false;

            if (deviceType == ControlStationDeviceType.LightsPICO ||
                deviceType == ControlStationDeviceType.ShadesPICO ||
                deviceType == ControlStationDeviceType.LightShadePico ||
                deviceType == ControlStationDeviceType.FanPico)
            {
                IsStandardPico = true;
            }

            return IsStandardPico;
        }

        /// <summary>
        /// True for EcoSystemKeypad, the four standard picos, the two thermostats accepted by
        /// IsPalladiomThermostat, and MomentarySwitch; it accepts exactly the same values as
        /// IsSensorPartOfControlStationDevice.
        /// </summary>
        public static bool IsValidForBom(this ControlStationDeviceType deviceType)
        {
            return deviceType.Equals(ControlStationDeviceType.EcoSystemKeypad) ||
                   deviceType.IsStandardPico() ||
                   deviceType.IsPalladiomThermostat() ||
                   deviceType.Equals(ControlStationDeviceType.MomentarySwitch);
        }

        /// <summary>
        /// Only the two sliders and DMXInputDevice; the sliders are the same pair matched by
        /// IsSlider, so every slider also answers true here.
        /// </summary>
        public static bool CanControlZonesAssignedOnOtherDevices(this ControlStationDeviceType deviceType)
        {
            bool controlZonesAssignedOnOtherDevices = false;

            if (deviceType == ControlStationDeviceType.QSSlider ||
                deviceType == ControlStationDeviceType.DMXInputDevice ||
                deviceType == ControlStationDeviceType.GrafikTSlider)
            {
                controlZonesAssignedOnOtherDevices = true;
            }

            return controlZonesAssignedOnOtherDevices;
        }

        /// <summary>
        /// Returns a digit count, not a flag. The default is 3 and only three thermostat members
        /// get 1; the fourth member that IsThermostat accepts is not listed here and keeps 3.
        /// </summary>
        public static int GetDefaultNameNumLength(this ControlStationDeviceType deviceType)
        {
            int numLength = 3;

            if (deviceType == ControlStationDeviceType.PalladiomThermostat ||
                deviceType == ControlStationDeviceType.ThirdPartyThermostat ||
                deviceType == ControlStationDeviceType.HWQSPalladiomThermostat)
            {
                numLength = 1;
            }

            return numLength;
        }

        public static bool IsKeypad(this ControlStationDeviceType deviceType)
        {
            bool IsKeypad = false;

            // There is no default branch; the local starts false, so members outside the six cases
            // below return false. The Vierti keypads and SeeTouchTableTop are among those.
            switch (deviceType)
            {
                case ControlStationDeviceType.SeeTouch:
                case ControlStationDeviceType.HybridSeeTouch:
                case ControlStationDeviceType.SignatureSeries:
                case ControlStationDeviceType.CLHybridSeeTouch:
                case ControlStationDeviceType.DartKeypad:
                case ControlStationDeviceType.DartHybridkeypad:
                    {
                        IsKeypad = true;
                        break;
                    }
            }

            return IsKeypad;
        }

        /// <summary>
        /// Matches both architrave variants; the blank line inside the condition has no effect on
        /// its meaning.
        /// </summary>
        public static bool IsArchitraveKeypad(this ControlStationDeviceType deviceType)
        {
            bool IsArchitraveKeypad = false;

            if (deviceType == ControlStationDeviceType.Architrave ||
                deviceType == ControlStationDeviceType.LargeButtonArchitrave)

            {
                IsArchitraveKeypad = true;
            }

            return IsArchitraveKeypad;
        }

        /// <summary>
        /// MaestroTableTop is also a dimmer or switch by IsDeviceDimmerOrSwitch, and
        /// SeeTouchTableTop is also matched by IsSeeTouch and IsWallControl.
        /// </summary>
        public static bool IsTableTop(this ControlStationDeviceType deviceType)
        {
            bool IsTableTop = false;

            if (deviceType == ControlStationDeviceType.MaestroTableTop ||
                deviceType == ControlStationDeviceType.SeeTouchTableTop)
            {
                IsTableTop = true;
            }

            return IsTableTop;
        }

        /// <summary>
        /// An explicit whitelist with no helper calls and no default, so only the listed cases
        /// return true. Picos, stand-alone dimmers and switches, and sensors such as
        /// OccupancySensor are not listed and return false; a new member that should appear in the
        /// report has to be added here by hand.
        /// </summary>
        public static bool ShouldAddInInstallationReport(this ControlStationDeviceType deviceType)
        {
            bool AddInInstallationReport = false;

            switch (deviceType)
            {
                case ControlStationDeviceType.Maestro:
                case ControlStationDeviceType.SeeTouch:
                case ControlStationDeviceType.HybridSeeTouch:
                case ControlStationDeviceType.GrafikEyeQS:
                case ControlStationDeviceType.Receptacle:
                case ControlStationDeviceType.DimmableLampPlug:
                case ControlStationDeviceType.PortFrame:
                case ControlStationDeviceType.Connector:
                case ControlStationDeviceType.Repeater:
                case ControlStationDeviceType.MaestroRemoteDimmer:
                case ControlStationDeviceType.MaestroRemoteSwitch:
                case ControlStationDeviceType.BlankDevice:
                case ControlStationDeviceType.SeeTempFahrenheit:
                case ControlStationDeviceType.DynamicKeypad:
                case ControlStationDeviceType.HoneywellThermostat:
                case ControlStationDeviceType.SeeTempCelsius:
                case ControlStationDeviceType.SignatureSeries:
                case ControlStationDeviceType.Architrave:
                case ControlStationDeviceType.LargeButtonArchitrave:
                case ControlStationDeviceType.HWIKeyPad:
                case ControlStationDeviceType.RFRelayModule:
                case ControlStationDeviceType.RFCCOModule:
                case ControlStationDeviceType.RFZeroToTenVoltModule:
                case ControlStationDeviceType.GrafikTDimmer:
                case ControlStationDeviceType.GrafikTSwitch:
                case ControlStationDeviceType.GrafikTRemoteDimmerSwitch:
                case ControlStationDeviceType.GrafikTSlider:
                case ControlStationDeviceType.PalladiomThermostat:
                case ControlStationDeviceType.PalladiomKeypad:
                case ControlStationDeviceType.ArchitecturalReceptacle:
                case ControlStationDeviceType.GrafikTHybridKeypad:
                case ControlStationDeviceType.CLHybridSeeTouch:
                case ControlStationDeviceType.ThirdPartyReceptacle:
                case ControlStationDeviceType.WallboxMaestroSensor:
                case ControlStationDeviceType.HWQSPalladiomThermostat:
                case ControlStationDeviceType.AuxWirelessRepeater:
                case ControlStationDeviceType.InLineDimmer:
                case ControlStationDeviceType.InLineSwitch:
                case ControlStationDeviceType.AlisseKeypad:
                case ControlStationDeviceType.EuropeanPlugInDimmer:
                case ControlStationDeviceType.DartDimmer:
                case ControlStationDeviceType.DartSwitch:
                case ControlStationDeviceType.DartKeypad:
                case ControlStationDeviceType.DartAccessoryDimmer:
                case ControlStationDeviceType.DartAccessorySwitch:
                case ControlStationDeviceType.DartHybridkeypad:
                case ControlStationDeviceType.SunnataFanControl:
                case ControlStationDeviceType.InLineFanControl:
                case ControlStationDeviceType.ViertiKeypad:
                case ControlStationDeviceType.ViertiHybridKeypad:
                case ControlStationDeviceType.ViertiHybridSwitch:
                case ControlStationDeviceType.ViertiKeypad2C:
                case ControlStationDeviceType.ViertiHybridKeypad2C:
                case ControlStationDeviceType.ViertiHybridSwitch2C:
                    {
                        // Reached by every case label above through fall-through of the stacked
                        // labels.
                        AddInInstallationReport = true;
                        break;
                    }
            }

            return AddInInstallationReport;
        }

        /// <summary>
        /// The pair of remote Maestro members; IsMaestroDevice and IsRemoteDimmerOrSwitch both
        /// build on this.
        /// </summary>
        public static bool IsRemoteMaestro(this ControlStationDeviceType deviceType)
        {
            bool IsRemoteMaestro = false;

            if (deviceType == ControlStationDeviceType.MaestroRemoteDimmer ||
                deviceType == ControlStationDeviceType.MaestroRemoteSwitch)
            {
                IsRemoteMaestro = true;
            }

            return IsRemoteMaestro;
        }

        /// <summary>
        /// The two Dart accessory members; feeds IsRemoteDimmerOrSwitch and IsDartDeviceType.
        /// </summary>
        public static bool IsRemoteDarter(this ControlStationDeviceType deviceType)
        {
            bool IsRemoteDarter = false;

            if (deviceType == ControlStationDeviceType.DartAccessoryDimmer ||
                deviceType == ControlStationDeviceType.DartAccessorySwitch)
            {
                IsRemoteDarter = true;
            }

            return IsRemoteDarter;
        }

        /// <summary>
        /// Counts SunnataFanControl as a Dart dimmer; through IsDartDeviceType it is therefore not
        /// lockable and does not support zone lock programming.
        /// </summary>
        public static bool IsDartDimmer(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.DartDimmer || deviceType == ControlStationDeviceType.SunnataFanControl;
        }

        /// <summary>
        /// Single-member test; DartSwitch is also accepted by CanAssignZoneOfDeviceOnRemoteDarter
        /// and DoesSupportsZoneLocalLockProgramming.
        /// </summary>
        public static bool IsDartSwitch(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.DartSwitch;
        }

        /// <summary>
        /// Adds GrafikTSlider to the remote dimmers and switches. Trace: GrafikTSlider fails
        /// IsRemoteDimmerOrSwitch and then matches by equality; DartAccessorySwitch is true through
        /// IsRemoteDarter before the equality is tested.
        /// </summary>
        public static bool IsRemoteDevice(this ControlStationDeviceType deviceType)
        {
            return deviceType.IsRemoteDimmerOrSwitch() || deviceType == ControlStationDeviceType.GrafikTSlider;
        }

        /// <summary>
        /// Union of the remote Maestro pair, the Dart accessory pair and GrafikTRemoteDimmerSwitch;
        /// IsDeviceDimmerOrSwitch includes this whole set.
        /// </summary>
        public static bool IsRemoteDimmerOrSwitch(this ControlStationDeviceType deviceType)
        {
            return deviceType.IsRemoteMaestro() || deviceType.IsRemoteDarter() || deviceType == ControlStationDeviceType.GrafikTRemoteDimmerSwitch;
        }

        /// <summary>
        /// A long explicit list; it contains every member of IsStandAloneWirelessDevice and of
        /// IsMaestroOccVacDimmerSwitch, so a value true in either of those is always true here.
        /// MaestroOccupancyDualCircuitPartialSwitch is not in the list and returns false.
        /// </summary>
        public static bool IsStandAloneDevice(this ControlStationDeviceType deviceType)
        {
            bool IsStandAloneDevice = false;

            if (deviceType == ControlStationDeviceType.StandaloneSwitch ||
                deviceType == ControlStationDeviceType.StandaloneDimmer ||
                deviceType == ControlStationDeviceType.StandaloneDualControl ||
                deviceType == ControlStationDeviceType.StandaloneRemoteDimmer ||
                deviceType == ControlStationDeviceType.StandaloneRemoteSwitch ||
                deviceType == ControlStationDeviceType.StandaloneDualRemoteControl ||
                deviceType == ControlStationDeviceType.MaestroOccupancyDimmer ||
                deviceType == ControlStationDeviceType.MaestroVacancyDimmer ||
                deviceType == ControlStationDeviceType.MaestroOccupancySwitch ||
                deviceType == ControlStationDeviceType.MaestroVacancySwitch ||
                deviceType == ControlStationDeviceType.StandAloneTimer ||
                deviceType == ControlStationDeviceType.DualDimmerTimerControl ||
                deviceType == ControlStationDeviceType.StandAloneWirelessDimmer ||
                deviceType == ControlStationDeviceType.StandAloneWirelessSwitch ||
                deviceType == ControlStationDeviceType.TwoBSwitch ||
                deviceType == ControlStationDeviceType.MaestroOccupancyDualCircuitSwitch ||
                deviceType == ControlStationDeviceType.WallboxMaestroSensor ||
                deviceType == ControlStationDeviceType.StandAloneWirelessDimmerSensor ||
                deviceType == ControlStationDeviceType.StandAloneWirelessSwitchSensor ||
                deviceType == ControlStationDeviceType.StandAloneWirelessVacancyDimmer ||
                deviceType == ControlStationDeviceType.StandAloneWirelessVacancySwitch ||
                deviceType == ControlStationDeviceType.MaestroCLProDimmer)
            {
                IsStandAloneDevice = true;
            }

            return IsStandAloneDevice;
        }

        /// <summary>
        /// Receptacle and BlankDevice only; ViveReceptacle, ArchitecturalReceptacle and
        /// ThirdPartyReceptacle all return false.
        /// </summary>
        public static bool IsReceptacleOrBlankDevice(this ControlStationDeviceType deviceType)
        {
            bool IsReceptacleOrBlankDevice = false;

            if (deviceType == ControlStationDeviceType.Receptacle ||
                deviceType == ControlStationDeviceType.BlankDevice)
            {
                IsReceptacleOrBlankDevice = true;
            }

            return IsReceptacleOrBlankDevice;
        }

        public static bool IsGangable(this ControlStationDeviceType deviceType)
        {
            bool IsGangable = false;

            // No default branch: the local starts false, so anything not listed below, such as
            // HybridSeeTouch, LightShadePico or the thermostats, is not gangable.
            switch (deviceType)
            {
                case ControlStationDeviceType.Maestro:
                case ControlStationDeviceType.SeeTouch:
                case ControlStationDeviceType.LightsPICO:
                case ControlStationDeviceType.StandaloneSwitch:
                case ControlStationDeviceType.Receptacle:
                case ControlStationDeviceType.ShadesPICO:
                case ControlStationDeviceType.MaestroRemoteDimmer:
                case ControlStationDeviceType.MaestroRemoteSwitch:
                case ControlStationDeviceType.BlankDevice:
                case ControlStationDeviceType.EcoSystemKeypad:
                case ControlStationDeviceType.QSIREye:
                case ControlStationDeviceType.StandaloneDimmer:
                case ControlStationDeviceType.StandaloneDualControl:
                case ControlStationDeviceType.StandaloneRemoteDimmer:
                case ControlStationDeviceType.StandaloneRemoteSwitch:
                case ControlStationDeviceType.MaestroOccupancyDimmer:
                case ControlStationDeviceType.MaestroVacancyDimmer:
                case ControlStationDeviceType.MaestroOccupancySwitch:
                case ControlStationDeviceType.MaestroVacancySwitch:
                case ControlStationDeviceType.QSKeyswitch:
                case ControlStationDeviceType.StandAloneTimer:
                case ControlStationDeviceType.DualDimmerTimerControl:
                case ControlStationDeviceType.StandAloneWirelessDimmer:
                case ControlStationDeviceType.StandAloneWirelessSwitch:
                case ControlStationDeviceType.QSSlider:
                case ControlStationDeviceType.TwoBSwitch:
                case ControlStationDeviceType.GrafikTDimmer:
                case ControlStationDeviceType.GrafikTSwitch:
                case ControlStationDeviceType.GrafikTSlider:
                case ControlStationDeviceType.MaestroOccupancyDualCircuitSwitch:
                case ControlStationDeviceType.PalladiomKeypad:
                case ControlStationDeviceType.ArchitecturalReceptacle:
                case ControlStationDeviceType.GrafikTHybridKeypad:
                case ControlStationDeviceType.MomentarySwitch:
                case ControlStationDeviceType.ViveReceptacle:
                case ControlStationDeviceType.NovaWallBoxDimmer:
                case ControlStationDeviceType.NovaWallBoxSwitch:
                case ControlStationDeviceType.DivaWallBoxDimmer:
                case ControlStationDeviceType.DivaWallBoxZeroToTenVoltDimmer:
                case ControlStationDeviceType.DivaWallBoxZeroToTenVoltDimmerWithPowerPack:
                case ControlStationDeviceType.StandAloneWirelessDimmerSensor:
                case ControlStationDeviceType.StandAloneWirelessSwitchSensor:
                case ControlStationDeviceType.StandAloneWirelessVacancyDimmer:
                case ControlStationDeviceType.StandAloneWirelessVacancySwitch:
                case ControlStationDeviceType.MaestroCLProDimmer:
                case ControlStationDeviceType.DartDimmer:
                case ControlStationDeviceType.DartSwitch:
                case ControlStationDeviceType.DartKeypad:
                case ControlStationDeviceType.DartAccessoryDimmer:
                case ControlStationDeviceType.DartAccessorySwitch:
                case ControlStationDeviceType.FanPico:
                case ControlStationDeviceType.DartHybridkeypad:
                case ControlStationDeviceType.SunnataFanControl:
                case ControlStationDeviceType.ViertiKeypad:
                case ControlStationDeviceType.ViertiHybridKeypad:
                case ControlStationDeviceType.ViertiHybridSwitch:
                case ControlStationDeviceType.ViertiKeypad2C:
                case ControlStationDeviceType.ViertiHybridKeypad2C:
                case ControlStationDeviceType.ViertiHybridSwitch2C:
                    {
                        IsGangable = true;
                        break;
                    }
            }

            return IsGangable;
        }

        /// <summary>
        /// True for eight members including Shade4Button and three of the standard picos;
        /// LightShadePico, although a standard pico, is not listed and returns false.
        /// </summary>
        public static bool DoesNeedsExtraSpaceForConnectionLine(this ControlStationDeviceType deviceType)
        {
            bool NeedsExtraSpaceForConnectionLine = false;

            switch (deviceType)
            {
                case ControlStationDeviceType.SeeTouch:
                case ControlStationDeviceType.LightsPICO:
                case ControlStationDeviceType.ShadesPICO:
                case ControlStationDeviceType.SignatureSeries:
                case ControlStationDeviceType.Architrave:
                case ControlStationDeviceType.LargeButtonArchitrave:
                case ControlStationDeviceType.Shade4Button:
                case ControlStationDeviceType.FanPico:
                    {
                        NeedsExtraSpaceForConnectionLine = true;
                        break;
                    }
            }

            return NeedsExtraSpaceForConnectionLine;
        }

        /// <summary>
        /// The seven stand-alone wireless members; TwoBSwitch is also listed directly in
        /// IsDeviceDimmerOrSwitch, so it is true there by either path.
        /// </summary>
        public static bool IsStandAloneWirelessDevice(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.StandAloneWirelessDimmer ||
                   deviceType == ControlStationDeviceType.StandAloneWirelessSwitch ||
                   deviceType == ControlStationDeviceType.TwoBSwitch ||
                   deviceType == ControlStationDeviceType.StandAloneWirelessDimmerSensor ||
                   deviceType == ControlStationDeviceType.StandAloneWirelessSwitchSensor ||
                   deviceType == ControlStationDeviceType.StandAloneWirelessVacancyDimmer ||
                   deviceType == ControlStationDeviceType.StandAloneWirelessVacancySwitch;
        }

        /// <summary>
        /// Plain Maestro plus the two remote Maestro members through IsRemoteMaestro; the occupancy
        /// and vacancy Maestro members are not included and have their own helpers below.
        /// </summary>
        public static bool IsMaestroDevice(this ControlStationDeviceType deviceType)
        {
            bool isMaestroDevice = false;
            if (deviceType == ControlStationDeviceType.Maestro || deviceType.IsRemoteMaestro())
            {
                isMaestroDevice = true;
            }
            return isMaestroDevice;
        }

        /// <summary>
        /// Not a subset of IsGangable: HybridSeeTouch, CLHybridSeeTouch and both SeeTemp members
        /// are true here but false in IsGangable.
        /// </summary>
        public static bool IsGangableIrrespectiveOfOpeningType(this ControlStationDeviceType deviceType)
        {
            bool IsGangableIrrespectiveOfOpeningType = false;

            switch (deviceType)
            {
                case ControlStationDeviceType.Maestro:
                case ControlStationDeviceType.HybridSeeTouch:
                case ControlStationDeviceType.Receptacle:
                case ControlStationDeviceType.MaestroRemoteDimmer:
                case ControlStationDeviceType.MaestroRemoteSwitch:
                case ControlStationDeviceType.BlankDevice:
                case ControlStationDeviceType.SeeTempFahrenheit:
                case ControlStationDeviceType.SeeTempCelsius:
                case ControlStationDeviceType.CLHybridSeeTouch:
                    {
                        IsGangableIrrespectiveOfOpeningType = true;
                        break;
                    }
            }

            return IsGangableIrrespectiveOfOpeningType;
        }

        /// <summary>
        /// Same three GRAFIK Eye members as IsMultipleButtonKitSupported, and all three also get
        /// default engraving through GetsDefaultEngraving.
        /// </summary>
        public static bool IsQsg(this ControlStationDeviceType deviceType)
        {
            bool isQsg = false;

            if (deviceType == ControlStationDeviceType.GrafikEyeQS ||
                deviceType == ControlStationDeviceType.GrafikEyeDali ||
                deviceType == ControlStationDeviceType.GrafikEyeEco)
            {
                isQsg = true;
            }

            return isQsg;
        }

        /// <summary>
        /// Seven members, mixing stand-alone controls with Receptacle and WallboxMaestroSensor;
        /// StandaloneRemoteDimmer and the wireless stand-alone members are not included.
        /// </summary>
        public static bool IsAccessoryWithZone(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.StandaloneSwitch ||
                   deviceType == ControlStationDeviceType.StandaloneDimmer ||
                   deviceType == ControlStationDeviceType.StandaloneDualControl ||
                   deviceType == ControlStationDeviceType.StandAloneTimer ||
                   deviceType == ControlStationDeviceType.DualDimmerTimerControl ||
                   deviceType == ControlStationDeviceType.Receptacle ||
                   deviceType == ControlStationDeviceType.WallboxMaestroSensor;
        }

        /// <summary>
        /// The two phantom members; both are also refused by CanRemoveIntegrationId and counted by
        /// IsNonPhysicalKeypad.
        /// </summary>
        public static bool IsPhantomKeypad(this ControlStationDeviceType deviceType)
        {
            bool isPhantomKeypad = false;

            if (deviceType == ControlStationDeviceType.PhantomKeypad || deviceType == ControlStationDeviceType.HWIPhantomKeypad)
            {
                isPhantomKeypad = true;
            }

            return isPhantomKeypad;
        }

        /// <summary>
        /// Adds VoiceCommandKeypad to the phantom pair. VoiceCommandKeypad is not refused by
        /// CanRemoveIntegrationId, so it is non-physical but its integration id may still be
        /// removed.
        /// </summary>
        public static bool IsNonPhysicalKeypad(this ControlStationDeviceType controlStationDeviceType)
        {
            return controlStationDeviceType.IsPhantomKeypad() || controlStationDeviceType == ControlStationDeviceType.VoiceCommandKeypad;
        }

        /// <summary>
        /// All five GrafikT members; the narrower IsGrafikTDimmerAndSwitch and
        /// DoesDeviceSupportSpeaker each take a part of this set.
        /// </summary>
        public static bool IsGrafikT(this ControlStationDeviceType deviceType)
        {
            bool IsGrafik = false;

            if (deviceType == ControlStationDeviceType.GrafikTDimmer ||
                deviceType == ControlStationDeviceType.GrafikTSwitch ||
                deviceType == ControlStationDeviceType.GrafikTSlider ||
                deviceType == ControlStationDeviceType.GrafikTRemoteDimmerSwitch ||
                deviceType == ControlStationDeviceType.GrafikTHybridKeypad)
            {
                IsGrafik = true;
            }

            return IsGrafik;
        }

        /// <summary>
        /// Only the GrafikT dimmer and switch, not the slider, remote or hybrid keypad; this is the
        /// GrafikT part that IsDeviceDimmerOrSwitch counts.
        /// </summary>
        public static bool IsGrafikTDimmerAndSwitch(this ControlStationDeviceType deviceType)
        {
            bool IsGrafik = false;

            if (deviceType == ControlStationDeviceType.GrafikTDimmer ||
                deviceType == ControlStationDeviceType.GrafikTSwitch)
            {
                IsGrafik = true;
            }

            return IsGrafik;
        }

        /// <summary>
        /// Resolves to DartDimmer, SunnataFanControl and DartSwitch, the same three members
        /// accepted by CanAssignZoneOfDeviceOnRemoteDarter.
        /// </summary>
        public static bool IsDartDimmerOrSwitch(this ControlStationDeviceType deviceType)
        {
            return deviceType.IsDartDimmer() || deviceType.IsDartSwitch();
        }

        /// <summary>
        /// Three GrafikT members; GrafikTRemoteDimmerSwitch and GrafikTHybridKeypad give false even
        /// though IsGrafikT accepts them.
        /// </summary>
        public static bool DoesDeviceSupportSpeaker(this ControlStationDeviceType deviceType)
        {
            bool DoesDeviceSupportSpeaker = false;

            if (deviceType == ControlStationDeviceType.GrafikTDimmer ||
                deviceType == ControlStationDeviceType.GrafikTSwitch ||
                deviceType == ControlStationDeviceType.GrafikTSlider)
            {
                DoesDeviceSupportSpeaker = true;
            }

            return DoesDeviceSupportSpeaker;
        }

        /// <summary>
        /// The four wireless sensor and vacancy members; the plain StandAloneWirelessDimmer and
        /// StandAloneWirelessSwitch give false here but are accepted alongside this set in
        /// CanAssignZoneOfDeviceOnRemoteMaestro.
        /// </summary>
        public static bool IsMaestroWirelessDimmerSwitchSensor(this ControlStationDeviceType deviceType)
        {
            bool IsMaestroWirelessDimmerSwitchSensor = false;

            if (deviceType == ControlStationDeviceType.StandAloneWirelessDimmerSensor ||
                deviceType == ControlStationDeviceType.StandAloneWirelessSwitchSensor ||
                deviceType == ControlStationDeviceType.StandAloneWirelessVacancyDimmer ||
                deviceType == ControlStationDeviceType.StandAloneWirelessVacancySwitch)
            {
                IsMaestroWirelessDimmerSwitchSensor = true;
            }

            return IsMaestroWirelessDimmerSwitchSensor;
        }

        /// <summary>
        /// Subset of IsMaestroWirelessDimmerSwitchSensor that drops the two vacancy members.
        /// </summary>
        public static bool IsMaestroWirelessOccDimmerSwitch(this ControlStationDeviceType deviceType)
        {
            bool IsDeviceType = false;

            if (deviceType == ControlStationDeviceType.StandAloneWirelessDimmerSensor ||
                deviceType == ControlStationDeviceType.StandAloneWirelessSwitchSensor)
            {
                IsDeviceType = true;
            }

            return IsDeviceType;
        }

        /// <summary>
        /// Five wired occupancy and vacancy Maestro members;
        /// MaestroOccupancyDualCircuitPartialSwitch is not included.
        /// </summary>
        public static bool IsMaestroOccVacDimmerSwitch(this ControlStationDeviceType deviceType)
        {
            bool IsMaestroDimmerSwitch = false;

            if (deviceType == ControlStationDeviceType.MaestroOccupancyDimmer ||
                deviceType == ControlStationDeviceType.MaestroVacancyDimmer ||
                deviceType == ControlStationDeviceType.MaestroOccupancySwitch ||
                deviceType == ControlStationDeviceType.MaestroVacancySwitch ||
                deviceType == ControlStationDeviceType.MaestroOccupancyDualCircuitSwitch)
            {
                IsMaestroDimmerSwitch = true;
            }

            return IsMaestroDimmerSwitch;
        }
        /// <summary>
        /// Occupancy-only subset of IsMaestroOccVacDimmerSwitch: the two vacancy members give
        /// false.
        /// </summary>
        public static bool IsMaestroOccDimmerSwitch(this ControlStationDeviceType deviceType)
        {
            bool IsMaestroDimmerSwitch = false;

            if (deviceType == ControlStationDeviceType.MaestroOccupancyDimmer ||
                deviceType == ControlStationDeviceType.MaestroOccupancySwitch ||
                deviceType == ControlStationDeviceType.MaestroOccupancyDualCircuitSwitch)
            {
                IsMaestroDimmerSwitch = true;
            }

            return IsMaestroDimmerSwitch;
        }

        /// <summary>
        /// Single-member test; this member is true in both IsMaestroOccDimmerSwitch and
        /// IsMaestroOccVacDimmerSwitch.
        /// </summary>
        public static bool IsMaestroOccupancyDualCircuitSwitch(this ControlStationDeviceType deviceType)
        {
            bool IsMaestroDimmerSwitch = false;

            if (deviceType == ControlStationDeviceType.MaestroOccupancyDualCircuitSwitch)
            {
                IsMaestroDimmerSwitch = true;
            }

            return IsMaestroDimmerSwitch;
        }

        /// <summary>
        /// Inverted default: the local starts true, so every value, including unlisted ones, allows
        /// removal except the three keypads below.
        /// </summary>
        public static bool CanRemoveIntegrationId(this ControlStationDeviceType deviceType)
        {
            bool canRemoveIntegrationId = true;
            switch (deviceType)
            {
                case ControlStationDeviceType.PhantomKeypad:
                case ControlStationDeviceType.HWIPhantomKeypad:
                case ControlStationDeviceType.HomeownerKeypad:
                    {
                        canRemoveIntegrationId = false;
                        break;
                    }
            }

            return canRemoveIntegrationId;
        }

        /// <summary>
        /// The Fahrenheit and Celsius SeeTemp members; both are gangable irrespective of opening
        /// type and appear in the installation report.
        /// </summary>
        public static bool IsSeeTempKeypad(this ControlStationDeviceType deviceType)
        {
            bool isSeeTempKeypad = false;
            if (deviceType == ControlStationDeviceType.SeeTempFahrenheit || deviceType == ControlStationDeviceType.SeeTempCelsius)
            {
                isSeeTempKeypad = true;
            }
            return isSeeTempKeypad;
        }

        public static bool IsThermostat(this ControlStationDeviceType deviceType)
        {
            bool isThermostat = false;
            // No default branch; only the four thermostat members listed return true.
            switch (deviceType)
            {
                case ControlStationDeviceType.HoneywellThermostat:
                case ControlStationDeviceType.PalladiomThermostat:
                case ControlStationDeviceType.ThirdPartyThermostat:
                case ControlStationDeviceType.HWQSPalladiomThermostat:
                    {
                        isThermostat = true;
                        break;
                    }
            }

            return isThermostat;
        }

        /// <summary>
        /// The thermostat case here is PalladiomThermostat only; HWQSPalladiomThermostat gives
        /// false even though IsPalladiomThermostat accepts it. VacancySensor also gives false.
        /// </summary>
        public static bool HasOccSensor(this ControlStationDeviceType deviceType)
        {
            bool HasOccSensor = false;

            switch (deviceType)
            {
                case ControlStationDeviceType.OccupancySensor:
                case ControlStationDeviceType.PalladiomThermostat:
                case ControlStationDeviceType.OccupancyTransmitter:
                    {
                        HasOccSensor = true;
                        break;
                    }
            }

            return HasOccSensor;
        }

        /// <summary>
        /// Both Palladiom thermostats plus PalladiomKeypad; IsPalladiomThermostat is the
        /// thermostat-only part of this set.
        /// </summary>
        public static bool IsPalladiomDevice(this ControlStationDeviceType deviceType)
        {
            bool isPalladiomDevice = false;

            switch (deviceType)
            {
                case ControlStationDeviceType.PalladiomThermostat:
                case ControlStationDeviceType.PalladiomKeypad:
                case ControlStationDeviceType.HWQSPalladiomThermostat:
                    {
                        isPalladiomDevice = true;
                        break;
                    }
            }

            return isPalladiomDevice;
        }

        /// <summary>
        /// Two members; IsValidForBom and IsSensorPartOfControlStationDevice pick up both through
        /// this call.
        /// </summary>
        public static bool IsPalladiomThermostat(this ControlStationDeviceType deviceType)
        {
            bool IsPalladiomDevice = false;

            if (deviceType == ControlStationDeviceType.PalladiomThermostat || deviceType == ControlStationDeviceType.HWQSPalladiomThermostat)
            {
                IsPalladiomDevice = true;
            }

            return IsPalladiomDevice;
        }

        /// <summary>
        /// Like IsPalladiomThermostat plus ThirdPartyThermostat; these are the same three members
        /// that GetDefaultNameNumLength shortens to 1.
        /// </summary>
        public static bool IsPalladiomOrThirdPartyThermostat(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.HWQSPalladiomThermostat ||
                deviceType == ControlStationDeviceType.PalladiomThermostat ||
                deviceType == ControlStationDeviceType.ThirdPartyThermostat;
        }

        /// <summary>
        /// Six keypad members including SeeTouchTableTop and PalladiomKeypad; the hybrid SeeTouch
        /// members give false.
        /// </summary>
        public static bool IsWallControl(this ControlStationDeviceType deviceType)
        {
            bool IsWallControl = false;

            if (deviceType == ControlStationDeviceType.SeeTouch ||
                deviceType == ControlStationDeviceType.SeeTouchTableTop ||
                deviceType == ControlStationDeviceType.Architrave ||
                deviceType == ControlStationDeviceType.LargeButtonArchitrave ||
                deviceType == ControlStationDeviceType.SignatureSeries ||
                deviceType == ControlStationDeviceType.PalladiomKeypad)
            {
                IsWallControl = true;
            }

            return IsWallControl;
        }

        /// <summary>
        /// Both sliders are also true in CanControlZonesAssignedOnOtherDevices and in IsGangable.
        /// </summary>
        public static bool IsSlider(this ControlStationDeviceType deviceType)
        {
            if (deviceType == ControlStationDeviceType.QSSlider || deviceType == ControlStationDeviceType.GrafikTSlider)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the caller's size unchanged except for two keypads, which always get 11 whatever
        /// was passed. Trace: SeeTouch with 14 returns 14; PalladiomKeypad with 14 or with 9
        /// returns 11.
        /// </summary>
        public static float GetIconFontSize(this ControlStationDeviceType deviceType, float originalIconFontSize)
        {
            var fontSize = originalIconFontSize;
            if (deviceType == ControlStationDeviceType.PalladiomKeypad ||
                deviceType == ControlStationDeviceType.GrafikTHybridKeypad)
            {
                fontSize = 11;
            }
            return fontSize;
        }

        /// <summary>
        /// OccupancySensor and VacancySensor; differs from HasOccSensor, which accepts
        /// OccupancySensor but not VacancySensor.
        /// </summary>
        public static bool IsOccupancyVacancy(this ControlStationDeviceType deviceType)
        {
            bool IsOccupancyVacancy = false;

            if (deviceType == ControlStationDeviceType.VacancySensor ||
                deviceType == ControlStationDeviceType.OccupancySensor)
            {
                IsOccupancyVacancy = true;
            }

            return IsOccupancyVacancy;
        }

        /// <summary>
        /// Inverted default: true for every value except Receptacle and the two Nova wall-box
        /// members, so an unlisted or new member allows a style change.
        /// </summary>
        public static bool CanChangeFaceplateStyle(this ControlStationDeviceType deviceType)
        {
            bool CanChangeFaceplateStyle = true;

            if (deviceType == ControlStationDeviceType.Receptacle ||
                deviceType == ControlStationDeviceType.NovaWallBoxDimmer ||
                deviceType == ControlStationDeviceType.NovaWallBoxSwitch)
            {
                CanChangeFaceplateStyle = false;
            }

            return CanChangeFaceplateStyle;
        }

        /// <summary>
        /// Union of the Maestro-side and Dart-side sets below; a value true in either may have its
        /// zone assigned on a remote dimmer or switch.
        /// </summary>
        public static bool CanAssignZoneOfDeviceOnRemoteDimmerOrSwitch(this ControlStationDeviceType deviceType)
        {
            return deviceType.CanAssignZoneOfDeviceOnRemoteMaestro() ||
                   deviceType.CanAssignZoneOfDeviceOnRemoteDarter();
        }

        /// <summary>
        /// Combines direct members with two helpers: the two hybrid SeeTouch keypads through
        /// IsHybridSeeTouchKeypad and the four wireless sensor and vacancy members through
        /// IsMaestroWirelessDimmerSwitchSensor.
        /// </summary>
        public static bool CanAssignZoneOfDeviceOnRemoteMaestro(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.Maestro ||
                   deviceType == ControlStationDeviceType.MaestroCLProDimmer ||
                   deviceType.IsHybridSeeTouchKeypad() ||
                   deviceType == ControlStationDeviceType.StandAloneWirelessDimmer ||
                   deviceType == ControlStationDeviceType.StandAloneWirelessSwitch ||
                   deviceType.IsMaestroWirelessDimmerSwitchSensor();
        }

        /// <summary>
        /// SunnataFanControl sits here beside the Dart dimmer and switch, matching its treatment as
        /// a Dart dimmer in IsDartDimmer.
        /// </summary>
        public static bool CanAssignZoneOfDeviceOnRemoteDarter(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.DartDimmer ||
                   deviceType == ControlStationDeviceType.DartSwitch || 
                   deviceType == ControlStationDeviceType.SunnataFanControl;
        }

        /// <summary>
        /// Single-member test; no other member reports Power over Ethernet support.
        /// </summary>
        public static bool IsPowerOverEthernetSupported(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.ScarletMacawTouchScreenKeypad;
        }

        /// <summary>
        /// Accepts exactly the same values as IsValidForBom: EcoSystemKeypad, the standard picos,
        /// the two thermostats from IsPalladiomThermostat and MomentarySwitch; the inner
        /// parentheses do not change the result.
        /// </summary>
        public static bool IsSensorPartOfControlStationDevice(this ControlStationDeviceType deviceType)
        {
            return (deviceType == ControlStationDeviceType.EcoSystemKeypad || (deviceType.IsStandardPico() || deviceType.IsPalladiomThermostat() || deviceType == ControlStationDeviceType.MomentarySwitch)) ;
        }

        /// <summary>
        /// Only DartDimmer and DartSwitch. For these two, DoesSupportZoneLockProgramming returns
        /// false while this returns true; SunnataFanControl returns false from both.
        /// </summary>
        public static bool DoesSupportsZoneLocalLockProgramming(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.DartDimmer || deviceType == ControlStationDeviceType.DartSwitch;
        }

        /// <summary>
        /// Plain negation of IsDartDeviceType, so every non-Dart value, including unlisted ones,
        /// returns true; widening IsDartDeviceType narrows this.
        /// </summary>
        public static bool DoesSupportZoneLockProgramming(this ControlStationDeviceType deviceType)
        {
            return deviceType.IsDartDeviceType() == false;
        }

        /// <summary>
        /// Union of the Dart helpers; SunnataFanControl is reached through IsDartDimmer before the
        /// final IsSunnataFanControl test, which repeats that member.
        /// </summary>
        public static bool IsDartDeviceType(this ControlStationDeviceType deviceType)
        {
            return deviceType.IsDartDimmer() || deviceType.IsDartSwitch() || deviceType.IsDartkeypad() ||
                   deviceType.IsRemoteDarter() || deviceType.IsDartHybridkeypad() || deviceType.IsSunnataFanControl();
        }

        /// <summary>
        /// SeeTouch and the three GRAFIK Eye members from IsQsg; the hybrid SeeTouch members do not
        /// get default engraving.
        /// </summary>
        public static bool GetsDefaultEngraving(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.SeeTouch ||
                   deviceType == ControlStationDeviceType.GrafikEyeQS ||
                   deviceType == ControlStationDeviceType.GrafikEyeEco ||
                   deviceType == ControlStationDeviceType.GrafikEyeDali;
        }

        /// <summary>
        /// OccupancySensor and RFDaylightingSensor only; DaylightTransmitter and
        /// OccupancyTransmitter give false here but are true in IsWirelessTransmitter.
        /// </summary>
        public static bool IsOccypancyRFDaylightSensor(this ControlStationDeviceType deviceType)
        {
            return (deviceType== ControlStationDeviceType.OccupancySensor || deviceType== ControlStationDeviceType.RFDaylightingSensor);
        }

        /// <summary>
        /// Single-member test; no other keypad, including GrafikTHybridKeypad, gets advanced
        /// engraving through this check.
        /// </summary>
        public static bool IsPalladiomKeypadWithAdvancedEngraving(this ControlStationDeviceType controlStationDevice)
        {
            return controlStationDevice == ControlStationDeviceType.PalladiomKeypad;
        }

        /// <summary>
        /// True for every non-Dart value and for the two Dart keypads. Trace: DartKeypad makes the
        /// first operand false and IsDartkeypad true, so true; DartDimmer and SunnataFanControl
        /// make both operands false, so false.
        /// </summary>
        public static bool IsLockableDevice(this ControlStationDeviceType controlStationDevice)
        {
            return !controlStationDevice.IsDartDeviceType() || controlStationDevice.IsDartkeypad();
        }

        /// <summary>
        /// The relay, contact closure output and 0-10 V RF module members; all three are also
        /// listed in ShouldAddInInstallationReport.
        /// </summary>
        public static bool IsRFRelayModule(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.RFCCOModule || deviceType == ControlStationDeviceType.RFRelayModule || deviceType == ControlStationDeviceType.RFZeroToTenVoltModule;
        }

        /// <summary>
        /// Four SeeTouch members including the table-top and both hybrids; IsKeypad, by contrast,
        /// leaves out SeeTouchTableTop.
        /// </summary>
        public static bool IsSeeTouch(this ControlStationDeviceType deviceType)
        {
            return deviceType == ControlStationDeviceType.SeeTouch || deviceType == ControlStationDeviceType.CLHybridSeeTouch
                || deviceType == ControlStationDeviceType.SeeTouchTableTop || deviceType == ControlStationDeviceType.HybridSeeTouch;
        }
    }
}
