/*
 * Answers yes/no and ordering questions about a ControlType through extension methods, each a
 * fixed membership test against a set of enum members. Several build on one another.
 * IsDimmedDaylightControlType uses IsChromaZoneControlType, and DoesSupportLoadShed and
 * DoesControlTypeSupportDaylighting use IsDimmedDaylightControlType. IsDefaultZoneControlType and
 * DoesSupportDelay use the shade tests, and IsWarmDimSupported uses IsBelridorSmartLamp. Changing
 * one set therefore changes every method built on it. A ControlType not listed gets its method's
 * default answer: false for most, but true for IsDefaultZoneControlType, DoesSupportDelay,
 * IsUnaffectedAssignmentCommandTypeSupported and, by inversion, the raise/lower check.
 */
using System.Diagnostics;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework;

/// <summary>
/// Encapsulates the needed logic for legacy code. Please refrain from adding any new logic and
/// instead add the necessary attributes in the enum fields directly of ControlType.
/// 
/// The purpose behind this approach is to avoid touching the already crowded BelridorSoftwareType
/// enum, which is used throughout the DB files and other components and perform the reorganization
/// based on functionalities rather than specific values.
/// 
/// Also, this approach guarantees that no more logic will be added that goes directly against this
/// principle as observed in legacy code.
/// </summary>
public static class ControlTypeExtensionMethods
{
    /// <summary>
    /// True for DALICCTOnly as well as WhiteTuneSmartLamp, so for DALICCTOnly both this and
    /// IsDALICCTOnly return true; only IsDALICCTOnly separates the two.
    /// </summary>
    public static bool IsWhiteTuneSmartLamp(
        this ControlType controlType)
    {
        var result = false;
        if (controlType == ControlType.DALICCTOnly ||
            controlType == ControlType.WhiteTuneSmartLamp)
        {
            result = true;
        }

        return result;
    }

    public static bool IsDALICCTOnly(
        this ControlType controlType)
    {
        var result = false;
        if (controlType == ControlType.DALICCTOnly)
        {
            result = true;
        }

        return result;
    }

    public static bool IsColorSmartLamp(
        this ControlType controlType)
    {
        var result = false;
        if (controlType == ControlType.ColorSmartLamp)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Only Oblania and Color Smart Lamp control types contain RGB values
    /// </summary>
    /// <param name="controlType"></param>
    /// <returns></returns>
    public static bool IsOblaniaOrColorSmartLamp(
        this ControlType controlType)
    {
        return controlType == ControlType.Oblania || controlType.IsColorSmartLamp();
    }

    /// <summary>
    /// Only Oblania; ColorSmartLamp supports color programming but not vibrancy programming.
    /// </summary>
    public static bool SupportsVibrancyProgramming(
        this ControlType controlType)
    {
        return controlType == ControlType.Oblania;
    }

    /// <summary>
    /// Both QSGrafikEye variants count, the plain one and IntegraleQSGrafikEye.
    /// </summary>
    public static bool IsQSGrafikEye(
        this ControlType controlType)
    {
        var result = false;
        if (controlType == ControlType.QSGrafikEye ||
            controlType == ControlType.IntegraleQSGrafikEye)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// The four shade zone types. IsNonVentianShadeControlType is this same set without
    /// VenetianBlind.
    /// </summary>
    public static bool IsShadeControlType(
        this ControlType controlType)
    {
        switch (controlType)
        {
            case ControlType.QSShade:
            case ControlType.VenetianBlind:
            case ControlType.Qed:
            case ControlType.SawDust:
                return true;
            default:
                return false;
        }
    }

    public static bool IsNonVentianShadeControlType(
        this ControlType controlType)
    {
        var result = false;
        if (controlType == ControlType.QSShade ||
            controlType == ControlType.Qed ||
            controlType == ControlType.SawDust)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// The default answer is true. Every value except the four shade types and
    /// HeatingVentilationAirConditioning passes, including device types such as KeyPad and the
    /// shade group states.
    /// </summary>
    public static bool IsDefaultZoneControlType(
        this ControlType controlType)
    {
        if (IsShadeControlType(controlType) ||
            ControlType.HeatingVentilationAirConditioning == controlType)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Group states, as opposed to the shade zone types above;
    /// IsVenetianOrSoftSheerShadeGroupControlType is this set without ShadeGroupState.
    /// </summary>
    public static bool IsShadeGroupControlType(
        this ControlType controlType)
    {
        switch (controlType)
        {
            case ControlType.ShadeGroupState:
            case ControlType.VenetianShadeGroupState:
            case ControlType.SoftSheerShadeGroupState:
                return true;
            default:
                return false;
        }
    }

    public static bool IsVenetianOrSoftSheerShadeGroupControlType(
        this ControlType controlType)
    {
        var result = false;
        if (controlType == ControlType.VenetianShadeGroupState ||
            controlType == ControlType.SoftSheerShadeGroupState)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Only the two basic zone types; WhiteTune and the chroma types return false here.
    /// </summary>
    public static bool IsLightingControlType(
        this ControlType controlType)
    {
        var result = false;
        if (controlType == ControlType.Switched ||
            controlType == ControlType.Dimmed)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Dimmed plus the four chroma types from IsChromaZoneControlType; Switched is left out here
    /// but added by DoesControlTypeSupportDaylighting.
    /// </summary>
    public static bool IsDimmedDaylightControlType(
        this ControlType controlType)
    {
        return controlType == ControlType.Dimmed ||
               controlType.IsChromaZoneControlType();
    }

    /// <summary>
    /// Same set as IsDimmedDaylightControlType, so any change there changes load shed support too.
    /// </summary>
    public static bool DoesSupportLoadShed(
        this ControlType controlType)
    {
        return controlType.IsDimmedDaylightControlType();
    }

    /// <summary>
    /// Unlike the fade and daylight sets, the chroma types are not automation scene types here,
    /// while HeatingVentilationAirConditioning is.
    /// </summary>
    public static bool IsAutomationSceneControlType(
            this ControlType controlType) =>
        controlType == ControlType.Dimmed ||
        controlType == ControlType.Switched ||
        controlType == ControlType.DMX3ChannelLighting ||
        controlType == ControlType.WhiteTune
        || controlType == ControlType.HeatingVentilationAirConditioning;

    public static bool IsCCOControlType(
        this ControlType controlType)
    {
        var result = false;
        if (controlType == ControlType.ContactClosureMaintained ||
            controlType == ControlType.ContactClosurePulsed)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Eleven device types; DoesSupportLockingOptions accepts the same eleven plus Dimmed and
    /// Switched. IntegraleQSGrafikEye is in neither.
    /// </summary>
    public static bool IsControlTypeCanBeAssignable(
        this ControlType controlType)
    {
        var result = false;

        switch (controlType)
        {
            case ControlType.QSGrafikEye:
            case ControlType.KeyPad:
            case ControlType.ContactClosureInterface:
            case ControlType.Dimmer:
            case ControlType.Switch:
            case ControlType.VCRX:
            case ControlType.DKP:
            case ControlType.QSSlider:
            case ControlType.HWIContactClosureInput:
            case ControlType.GrafikTSlider:
            case ControlType.AlisseKeypad:
                result = true;
                break;
        }

        return result;
    }

    public static bool DoesSupportLockingOptions(
        this ControlType controlType)
    {
        return controlType == ControlType.Dimmed ||
               controlType == ControlType.Switched ||
               controlType == ControlType.KeyPad ||
               controlType == ControlType.AlisseKeypad ||
               controlType == ControlType.Dimmer ||
               controlType == ControlType.Switch ||
               controlType == ControlType.VCRX ||
               controlType == ControlType.ContactClosureInterface ||
               controlType == ControlType.HWIContactClosureInput ||
               controlType == ControlType.QSGrafikEye ||
               controlType == ControlType.DKP ||
               controlType == ControlType.QSSlider ||
               controlType == ControlType.GrafikTSlider;
    }

    /// <summary>
    /// Dimmed, WhiteTune, the four chroma types and both DMX types; Switched and the shade types
    /// return false.
    /// </summary>
    public static bool DoesSupportFade(
        this ControlType controlType)
    {
        switch (controlType)
        {
            case ControlType.Dimmed:
            case ControlType.WhiteTune:
            case ControlType.Oblania:
            case ControlType.DALICCTOnly:
            case ControlType.WhiteTuneSmartLamp:
            case ControlType.ColorSmartLamp:
            case ControlType.DMX1ChannelIntegration:
            case ControlType.DMX3ChannelLighting:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The default is true: only the three shade group states, Oblania, the two smart lamps and
    /// ReceptacleSwitch are excluded. So DALICCTOnly supports delay although the other chroma types
    /// do not.
    /// </summary>
    public static bool DoesSupportDelay(
        this ControlType controlType)
    {
        var result = true;
        if (controlType.IsShadeGroupControlType() ||
            controlType == ControlType.Oblania ||
            controlType == ControlType.WhiteTuneSmartLamp ||
            controlType == ControlType.ColorSmartLamp ||
            controlType == ControlType.ReceptacleSwitch)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Seven lighting zone types; DALICCTOnly is the one chroma type left out.
    /// </summary>
    public static bool ShouldUpdateAssignedLoadType(this ControlType controlType)
    {
        return controlType == ControlType.Dimmed ||
               controlType == ControlType.WhiteTune ||
               controlType == ControlType.Switched ||
               controlType == ControlType.DMX3ChannelLighting ||
               controlType == ControlType.WhiteTuneSmartLamp ||
               controlType == ControlType.ColorSmartLamp ||
               controlType == ControlType.Oblania;
    }

    /// <summary>
    /// Indicates whether the assignable object is supported for LightPico in RA2. 
    /// </summary>
    /// <param name="controlType">ControlType of the assignable object.</param>
    /// <returns>True if it contains DimmedLoadType only </returns>
    public static bool IsLightPicoSupportedAssignableObjectForRA2(
        this ControlType controlType)
    {
        // Returns true for six types: the two basic zone types, both fan types and both contact
        // closure variants.
        return controlType == ControlType.Dimmed ||
               controlType == ControlType.Switched ||
               controlType == ControlType.FanSpeed ||
               controlType == ControlType.ContactClosureMaintained ||
               controlType == ControlType.ContactClosurePulsed ||
               controlType == ControlType.FanExhaust;
    }

    /// <summary>
    /// Indicates whether the assignable object is supported for ShadePico in RA2. 
    /// </summary>
    /// <param name="controlType">ControlType of the assignable object.</param>
    /// <returns>True if it contains VenetianBlind and QSShade only </returns>
    public static bool IsShadePicoSupportedAssignableObjectForRA2(
        this ControlType controlType)
    {
        // SawDust and Qed are not accepted here, although IsShadeControlType includes them.
        return controlType == ControlType.VenetianBlind ||
               controlType == ControlType.QSShade;
    }

    /// <summary>
    /// Indicates the control type is SawDust or QSShade
    /// </summary>
    /// <param name="controlType">ControlType of the assignable object.</param>
    /// <returns>True if it contains SawDust and QSShade only </returns>
    public static bool IsShadeQsOrSawDustShade(
        this ControlType controlType)
    {
        return controlType == ControlType.SawDust ||
               controlType == ControlType.QSShade;
    }

    /// <summary>
    /// Checks whether the given control type is not supported for 
    /// RaiseLowerButton.
    /// </summary>
    /// <param name="controlType">Control type in question.</param>
    /// <returns>True if the given type is not supported otherwise false.</returns>
    public static bool ControlTypeNotSupportedForRaiseLowerButton(this ControlType controlType)
    {
        // No default branch: every type not listed leaves the switch and returns false, meaning it
        // is treated as supported.
        switch (controlType)
        {
            case ControlType.Switched:
            case ControlType.ContactClosureMaintained:
            case ControlType.ContactClosurePulsed:
            case ControlType.FanExhaust:
            case ControlType.FanSpeed:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Unlisted types get 0, so in an ascending sort they come before OpenCloseStop at 1, and
    /// Dimmed at 9 comes last. For example, Oblania, Switched and FanSpeed sort as Oblania 0, FanSpeed
    /// 2, Switched 8.
    /// </summary>
    public static uint ControlTypeSortOrder(
        this ControlType controlType)
    {
        var result = 0U;

        switch (controlType)
        {
            case ControlType.OpenCloseStop:
                result = 1;
                break;

            case ControlType.FanSpeed:
                result = 2;
                break;

            case ControlType.DMX3ChannelLighting:
                result = 3;
                break;

            case ControlType.DMX1ChannelIntegration:
                result = 4;
                break;

            case ControlType.ContactClosurePulsed:
                result = 5;
                break;

            case ControlType.ContactClosureMaintained:
                result = 6;
                break;

            case ControlType.WhiteTune:
                result = 7;
                break;

            case ControlType.Switched:
                result = 8;
                break;

            case ControlType.Dimmed:
                result = 9;
                break;
        }

        return result;
    }

    /// <summary>
    /// The four chroma zone types. IsDimmedDaylightControlType includes them, and through it so do
    /// load shed and daylighting, while IsUnaffectedAssignmentCommandTypeSupported excludes them.
    /// </summary>
    public static bool IsChromaZoneControlType(
        this ControlType control)
    {
        switch (control)
        {
            case ControlType.Oblania:
            case ControlType.DALICCTOnly:
            case ControlType.WhiteTuneSmartLamp:
            case ControlType.ColorSmartLamp:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Default true: only the chroma types and RentableSpace are refused.
    /// </summary>
    public static bool IsUnaffectedAssignmentCommandTypeSupported(
        this ControlType controlType)
    {
        var result = true;
        if (controlType.IsChromaZoneControlType() ||
            controlType == ControlType.RentableSpace)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// SoftSheerShadeGroupState is tilt-only and also the only tilt-when-closed type. QSShade and
    /// SawDust belong to none of the tilt-only, lift-only or lift-with-tilt sets.
    /// </summary>
    public static bool IsTiltOnlyControlType(
        this ControlType control)
    {
        var isTiltOnly = false;
        if (control == ControlType.SoftSheer ||
            control == ControlType.SoftSheerShadeGroupState)
        {
            isTiltOnly = true;
        }

        return isTiltOnly;
    }

    public static bool IsTiltWhenClosedControlType(
        this ControlType control)
    {
        var isTiltWhenClose = false;
        if (control == ControlType.SoftSheerShadeGroupState)
        {
            isTiltWhenClose = true;
        }

        return isTiltWhenClose;
    }


    /// <summary>
    /// VenetianShadeGroupState counts as lift-only, unlike VenetianBlind, which is lift-with-tilt.
    /// </summary>
    public static bool IsLiftOnlyControlType(
        this ControlType control)
    {
        var isLiftOnly = false;
        if (control == ControlType.ShadeGroupState ||
            control == ControlType.VenetianShadeGroupState)
        {
            isLiftOnly = true;
        }

        return isLiftOnly;
    }

    public static bool IsLiftWithTiltControlType(
        this ControlType control)
    {
        var isLiftWithTilt = false;
        if (control == ControlType.VenetianBlind ||
            control == ControlType.Qed)
        {
            isLiftWithTilt = true;
        }

        return isLiftWithTilt;
    }

    /// <summary>
    /// Any type other than the ten listed fails the Debug.Assert in builds where DEBUG is defined,
    /// then returns false.
    /// </summary>
    public static bool IsGroupProgrammingSupported(
        this ControlType controlType)
    {
        switch (controlType)
        {
            case ControlType.Dimmed:
            case ControlType.Switched:
            case ControlType.FanSpeed:
            case ControlType.ShadeGroupState:
            case ControlType.VenetianShadeGroupState:
            case ControlType.SoftSheerShadeGroupState:
            case ControlType.Oblania:
            case ControlType.DALICCTOnly:
            case ControlType.WhiteTuneSmartLamp:
            case ControlType.ColorSmartLamp:
                return true;
            default:
                Debug.Assert(false
                    , "Internal Error: IsGroupProgrammingSupported called with impossible values!");
                return false;
        }
    }

    /// <summary>
    /// Fourteen types, mixing zone types with the Dimmer device type; FanSpeed, the DMX types and
    /// the contact closure types are not included.
    /// </summary>
    public static bool IsControlTypeSupportedforLoadControllerCommand(
        this ControlType controlType)
    {
        switch (controlType)
        {
            case ControlType.Dimmed:
            case ControlType.Switched:
            case ControlType.Qed:
            case ControlType.QSShade:
            case ControlType.HeatingVentilationAirConditioning:
            case ControlType.VenetianBlind:
            case ControlType.Dimmer:
            case ControlType.WhiteTune:
            case ControlType.Oblania:
            case ControlType.SawDust:
            case ControlType.DALICCTOnly:
            case ControlType.SoftSheer:
            case ControlType.WhiteTuneSmartLamp:
            case ControlType.ColorSmartLamp:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Same two types as IsOblaniaOrColorSmartLamp.
    /// </summary>
    public static bool SupportsColorProgramming(
        this ControlType controlType)
    {
        switch (controlType)
        {
            case ControlType.Oblania:
            case ControlType.ColorSmartLamp:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// ReceptacleSwitch and both DMX types are accepted here, while Dimmer and Switch are not.
    /// </summary>
    public static bool IsControlTypeSupportedforDeviceCommand(
        this ControlType controlType)
    {
        switch (controlType)
        {
            case ControlType.KeyPad:
            case ControlType.DMX3ChannelLighting:
            case ControlType.DMX1ChannelIntegration:
            case ControlType.VCRX:
            case ControlType.DKP:
            case ControlType.QSSlider:
            case ControlType.ReceptacleSwitch:
            case ControlType.GrafikTSlider:
            case ControlType.AlisseKeypad:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// True only when the type is one of the five listed and level equals 65280 exactly. For
    /// example, Dimmed with 65280 gives true, Dimmed with 65279 gives false, and Switched with
    /// 65280 gives false.
    /// </summary>
    public static bool IsValidUnaffectedLevelValue(
        this ControlType controlType, int level)
    {
        switch (controlType)
        {
            case ControlType.Dimmed:
            case ControlType.Oblania:
            case ControlType.DALICCTOnly:
            case ControlType.WhiteTuneSmartLamp:
            case ControlType.ColorSmartLamp:
                return level.Equals(65280);
            default:
                return false;
        }
    }

    /// <summary>
    /// Switched plus the IsDimmedDaylightControlType set, six types in all: Switched, Dimmed and
    /// the four chroma types.
    /// </summary>
    public static bool DoesControlTypeSupportDaylighting(
        this ControlType controlType)
    {
        var result = false;
        if (controlType == ControlType.Switched ||
            controlType.IsDimmedDaylightControlType())
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Follows IsBelridorSmartLamp, so DALICCTOnly is excluded although it is a chroma type.
    /// </summary>
    public static bool IsWarmDimSupported(
        this ControlType controlType)
    {
        return controlType.IsBelridorSmartLamp();
    }

    /// <summary>
    /// Returns true if specified control type is a Belridor smart lamp component 
    /// </summary>
    /// <param name="controlType">Control type to check</param>
    /// <returns></returns>
    public static bool IsBelridorSmartLamp(
        this ControlType controlType)
    {
        switch (controlType)
        {
            case ControlType.Oblania:
            case ControlType.WhiteTuneSmartLamp:
            case ControlType.ColorSmartLamp:
                return true;
            default:
                return false;
        }
    }
}
