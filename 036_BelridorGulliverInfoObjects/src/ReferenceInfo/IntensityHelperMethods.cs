/*
 * Classifies keypad backlight, status and ring intensity numbers as named presets or custom
 * values, converts between numbers and enum members, and builds display strings. Every method
 * below chooses among four enums the same way: a ring control uses RingInactiveIntensityLevel for
 * backlight and RingActiveIntensityLevel for status, and any other control uses
 * PalladiomBacklightIntensity or PalladiomStatusIntensity. The IsCustomIntensity overloads are the
 * base test. GetIntensityEnum, GetIntensityDisplayString and AreEqualIntensities all depend on
 * them, so a preset added to an enum but left out of its switch counts as custom everywhere.
 * Command types other than SetBacklightIntensity and SetStatusIntensity fall through every
 * dispatch without a match.
 */
using System;
using System.Collections.Generic;
using BacklightEnum = Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForPalladiomKeypadBacklightBrightness;
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public static class IntensityHelperMethods
    {
        /// <summary>
        /// GetIntensityEnumValues and GetIntensityEnumValuesForDarter compare each member's
        /// Convert.ToInt32 value with this number to find the custom entry, which they move to the
        /// end or drop.
        /// </summary>
        public const int CustomLevel = 255;

        /// <summary>
        /// The result starts as true and is cleared only for the five listed presets, so every
        /// other number counts as custom, including numbers that have no declared member. This
        /// overload has no Sleep or MediumLow cases.
        /// </summary>
        public static bool IsCustomIntensity(this BacklightEnum intensity)
        {
            bool isCustomIntensity = true;

            switch (intensity)
            {
                case BacklightEnum.Off:
                case BacklightEnum.Low:
                case BacklightEnum.Medium:
                case BacklightEnum.MediumHigh:
                case BacklightEnum.High:
                    isCustomIntensity = false;
                    break;
            }

            return isCustomIntensity;
        }

        /// <summary>
        /// The seven presets from Off through High return false. Any other value, including the
        /// enum's own CustomLevel member, returns true.
        /// </summary>
        public static bool IsCustomIntensity(this PalladiomBacklightIntensity intensity)
        {
            bool isCustomIntensity = true;

            switch (intensity)
            {
                case PalladiomBacklightIntensity.Off:
                case PalladiomBacklightIntensity.Sleep:
                case PalladiomBacklightIntensity.Low:
                case PalladiomBacklightIntensity.MediumLow:
                case PalladiomBacklightIntensity.Medium:
                case PalladiomBacklightIntensity.MediumHigh:
                case PalladiomBacklightIntensity.High:
                    isCustomIntensity = false;
                    break;
            }

            return isCustomIntensity;
        }

        /// <summary>
        /// Uses the same seven-preset rule as the backlight overload, so a status number and a
        /// backlight number are judged alike.
        /// </summary>
        public static bool IsCustomIntensity(this PalladiomStatusIntensity intensity)
        {
            bool isCustomIntensity = true;

            switch (intensity)
            {
                case PalladiomStatusIntensity.Off:
                case PalladiomStatusIntensity.Sleep:
                case PalladiomStatusIntensity.Low:
                case PalladiomStatusIntensity.MediumLow:
                case PalladiomStatusIntensity.Medium:
                case PalladiomStatusIntensity.MediumHigh:
                case PalladiomStatusIntensity.High:
                    isCustomIntensity = false;
                    break;
            }

            return isCustomIntensity;
        }

        /// <summary>
        /// Uses the seven-preset rule for ring status (active) levels.
        /// </summary>
        public static bool IsCustomIntensity(this RingActiveIntensityLevel intensity)
        {
            bool isCustomIntensity = true;

            switch (intensity)
            {
                case RingActiveIntensityLevel.Off:
                case RingActiveIntensityLevel.Sleep:
                case RingActiveIntensityLevel.Low:
                case RingActiveIntensityLevel.MediumLow:
                case RingActiveIntensityLevel.Medium:
                case RingActiveIntensityLevel.MediumHigh:
                case RingActiveIntensityLevel.High:
                    isCustomIntensity = false;
                    break;
            }

            return isCustomIntensity;
        }

        /// <summary>
        /// Uses the seven-preset rule for ring backlight (inactive) levels.
        /// </summary>
        public static bool IsCustomIntensity(this RingInactiveIntensityLevel intensity)
        {
            bool isCustomIntensity = true;

            switch (intensity)
            {
                case RingInactiveIntensityLevel.Off:
                case RingInactiveIntensityLevel.Sleep:
                case RingInactiveIntensityLevel.Low:
                case RingInactiveIntensityLevel.MediumLow:
                case RingInactiveIntensityLevel.Medium:
                case RingInactiveIntensityLevel.MediumHigh:
                case RingInactiveIntensityLevel.High:
                    isCustomIntensity = false;
                    break;
            }

            return isCustomIntensity;
        }

        /// <summary>
        /// Converts a backlight preset number to the status number for the same preset: Off gives
        /// 0, Low 49, Medium 83, MediumHigh 94, High 100. Sleep, MediumLow and custom numbers are
        /// returned unchanged, because intensity starts as the input. For example, a custom 60
        /// returns 60.
        /// </summary>
        public static int GetCorrespondingStatusIntensity(int backlight)
        {
            int intensity = backlight;
            switch ((PalladiomBacklightIntensity)backlight)
            {
                case PalladiomBacklightIntensity.Off:
                    intensity = 0;
                    break;
                case PalladiomBacklightIntensity.Low:
                    intensity = 49;
                    break;
                case PalladiomBacklightIntensity.Medium:
                    intensity = 83;
                    break;
                case PalladiomBacklightIntensity.MediumHigh:
                    intensity = 94;
                    break;
                case PalladiomBacklightIntensity.High:
                    intensity = 100;
                    break;
            }

            return intensity;
        }

        /// <summary>
        /// Checks whether a backlight number and a status number mean the same level. Each
        /// backlight preset matches exactly one status number; for example, MediumLow matches only
        /// a status of 69.
        /// </summary>
        public static bool AreEqualIntensities(int backlight, int status)
        {
            bool areEqual = false;
            switch ((PalladiomBacklightIntensity)backlight)
            {
                case PalladiomBacklightIntensity.Off:
                    areEqual = status == 0;
                    break;
                case PalladiomBacklightIntensity.Sleep:
                    areEqual = status == 1;
                    break;
                case PalladiomBacklightIntensity.Low:
                    areEqual = status == 49;
                    break;
                case PalladiomBacklightIntensity.MediumLow:
                    areEqual = status == 69;
                    break;
                case PalladiomBacklightIntensity.Medium:
                    areEqual = status == 83;
                    break;
                case PalladiomBacklightIntensity.MediumHigh:
                    areEqual = status == 94;
                    break;
                case PalladiomBacklightIntensity.High:
                    areEqual = status == 100;
                    break;
                // The backlight value is not a preset. It matches only a status that is also
                // custom under the status rule and has the same number. A status equal to a preset
                // number therefore never matches a custom backlight.
                default:
                    if (((PalladiomStatusIntensity)status).IsCustomIntensity())
                    {
                        areEqual = status == backlight;
                    }
                    break;
            }

            return areEqual;
        }

        /// <summary>
        /// Chooses the enum from the command type and control type, then applies its
        /// IsCustomIntensity test. A ring backlight is checked as an inactive ring level and a ring
        /// status as an active one. Other command types return false.
        /// </summary>
        public static bool IsCustomIntensity(this int intensity, AssignmentCommandType assignmentCommandType, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType controlType)
        {
            bool isCustomIntensity = false;
            switch (assignmentCommandType)
            {
                case AssignmentCommandType.SetBacklightIntensity:
                    if (controlType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Ring)
                    {
                        isCustomIntensity = ((RingInactiveIntensityLevel)intensity).IsCustomIntensity();
                    }
                    else
                    {
                        isCustomIntensity = ((PalladiomBacklightIntensity)intensity).IsCustomIntensity();
                    }
                    break;
                case AssignmentCommandType.SetStatusIntensity:
                    if (controlType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Ring)
                    {
                        isCustomIntensity = ((RingActiveIntensityLevel)intensity).IsCustomIntensity();
                    }
                    else
                    {
                        isCustomIntensity = ((PalladiomStatusIntensity)intensity).IsCustomIntensity();
                    }
                    break;
            }

            return isCustomIntensity;
        }

        /// <summary>
        /// Shorthand that keeps the custom member, which ends up last in the list.
        /// </summary>
        public static IEnumerable<T> GetIntensityEnumValues<T>() where T : struct
        {
            return IntensityHelperMethods.GetIntensityEnumValues<T>(true);
        }

        /// <summary>
        /// Collects ring active levels that carry CCXDeviceRingIntensityLevelAttribute and leaves
        /// out the member whose value is CustomLevel. Enum.GetValues lists members in ascending
        /// order, and each insert at index 0 reverses that, so the highest level comes first.
        /// </summary>
        public static IEnumerable<RingActiveIntensityLevel> GetIntensityEnumValuesForDarter()
        {
            List<RingActiveIntensityLevel> enumValues = new List<RingActiveIntensityLevel>();
            foreach (RingActiveIntensityLevel enumValue in Enum.GetValues(typeof(RingActiveIntensityLevel)))
            {
                if (Belridor.Gulliver.Infrastructure.Utilities.EnumExtensions.GetAttribute<CCXDeviceRingIntensityLevelAttribute>(enumValue) != null && Convert.ToInt32(enumValue) != CustomLevel)
                {
                    enumValues.Insert(0, (RingActiveIntensityLevel)enumValue);
                }
            }

            return enumValues;
        }

        /// <summary>
        /// Returns an empty list when T is not an enum. The values are sorted ascending, and each
        /// non-custom value is inserted at the front, which reverses them. The custom value is
        /// appended last. For example, members 0, 49, 100 and 255 give 100, 49, 0, then 255 only
        /// when includeCustomLevel is true.
        /// </summary>
        public static IEnumerable<T> GetIntensityEnumValues<T>(bool includeCustomLevel) where T : struct
        {
            List<T> enumValues = new List<T>();
            if (typeof(Enum).IsAssignableFrom(typeof(T)))
            {
                Array values = Enum.GetValues(typeof(T));
                Array.Sort(values);
                foreach (var enumValue in values)
                {
                    if (Convert.ToInt32(enumValue).Equals(CustomLevel))
                    {
                        if (includeCustomLevel)
                        {
                            enumValues.Add((T)enumValue);
                        }
                    }
                    else
                    {
                        enumValues.Insert(0, (T)enumValue);
                    }
                }
            }

            return enumValues;
        }

        /// <summary>
        /// Reinterprets the boxed enum as the type chosen by command and control type and returns
        /// its number. For other command types the variable stays null, and Convert.ToInt32(null)
        /// returns 0.
        /// </summary>
        public static int GetIntensityValue(Enum value, AssignmentCommandType commandType, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType controlType)
        {
            Enum intensityValueEnum = null;
            if (commandType == AssignmentCommandType.SetBacklightIntensity)
            {
                if (controlType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Ring)
                {
                    intensityValueEnum = (RingInactiveIntensityLevel)(object)value;
                }
                else
                {
                    intensityValueEnum = (PalladiomBacklightIntensity)(object)value;
                }
            }
            else if (commandType == AssignmentCommandType.SetStatusIntensity)
            {
                if (controlType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Ring)
                {
                    intensityValueEnum = (RingActiveIntensityLevel)(object)value;
                }
                else
                {
                    intensityValueEnum = (PalladiomStatusIntensity)(object)value;
                }
            }
            return Convert.ToInt32(intensityValueEnum);
        }

        /// <summary>
        /// Does the reverse of GetIntensityValue. A number that is not a preset of the chosen enum
        /// becomes that enum's CustomLevel member, so every custom number maps to the same member.
        /// Other command types return null.
        /// </summary>
        public static Enum GetIntensityEnum(int intensityLevel, AssignmentCommandType commandType, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType controlType)
        {
            Enum intensityValueEnum = null;
            switch (commandType)
            {
                case AssignmentCommandType.SetBacklightIntensity:
                    if (controlType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Ring)
                    {
                        intensityValueEnum = ((RingInactiveIntensityLevel)intensityLevel).IsCustomIntensity() ? RingInactiveIntensityLevel.CustomLevel : (RingInactiveIntensityLevel)intensityLevel;
                    }
                    else
                    {
                        intensityValueEnum = ((PalladiomBacklightIntensity)intensityLevel).IsCustomIntensity() ? PalladiomBacklightIntensity.CustomLevel : (PalladiomBacklightIntensity)intensityLevel;
                    }
                    break;
                case AssignmentCommandType.SetStatusIntensity:
                    if (controlType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Ring)
                    {
                        intensityValueEnum = ((RingActiveIntensityLevel)intensityLevel).IsCustomIntensity() ? RingActiveIntensityLevel.CustomLevel : (RingActiveIntensityLevel)intensityLevel;
                    }
                    else
                    {
                        intensityValueEnum = ((PalladiomStatusIntensity)intensityLevel).IsCustomIntensity() ? PalladiomStatusIntensity.CustomLevel : (PalladiomStatusIntensity)intensityLevel;
                    }
                    break;
            }

            return intensityValueEnum;
        }


        /// <summary>
        /// Maps the Backlight and Status property numbers to their intensity commands. Everything
        /// else becomes Unknown, which the intensity methods here never match.
        /// </summary>
        public static AssignmentCommandType GetAssignmentCommandType(this Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum value)
        {
            var assignmentCommandType = AssignmentCommandType.Unknown;

            switch (value)
            {
                case Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum.Backlight:
                    assignmentCommandType = AssignmentCommandType.SetBacklightIntensity;
                    break;
                case Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum.Status:
                    assignmentCommandType = AssignmentCommandType.SetStatusIntensity;
                    break;
            }
            return assignmentCommandType;
        }

        /// <summary>
        /// The label starts as the localized Custom string and is replaced by the preset's
        /// localized enum name only when the number is a preset of the chosen enum. The percent
        /// text is always built from the raw number, so a custom level still shows its value.
        /// </summary>
        public static string GetIntensityDisplayString(int intensityLevel, AssignmentCommandType commandType, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType controlType)
        {
            string localizedEnumLevel = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Custom);
            if (commandType == AssignmentCommandType.SetBacklightIntensity)
            {
                if (controlType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Ring)
                {
                    if (!((RingInactiveIntensityLevel)intensityLevel).IsCustomIntensity())
                    {
                        localizedEnumLevel = Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString((RingInactiveIntensityLevel)intensityLevel);
                    }
                }
                else
                {
                    if (!((PalladiomBacklightIntensity)intensityLevel).IsCustomIntensity())
                    {
                        localizedEnumLevel = Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString((PalladiomBacklightIntensity)intensityLevel);
                    }
                }
            }
            else if (commandType == AssignmentCommandType.SetStatusIntensity)
            {
                if (controlType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Ring)
                {
                    if (!((RingActiveIntensityLevel)intensityLevel).IsCustomIntensity())
                    {
                        localizedEnumLevel = Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString((RingActiveIntensityLevel)intensityLevel);
                    }
                }
                else
                {
                    if (!((PalladiomStatusIntensity)intensityLevel).IsCustomIntensity())
                    {
                        localizedEnumLevel = Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString((PalladiomStatusIntensity)intensityLevel);
                    }
                }
            }
            // The result is the label, a space, then the percent text between the localized open
            // and close parenthesis strings.
            return string.Format("{0} {1}{2}{3}", localizedEnumLevel, Belridor.Gulliver.Infrastructure.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.OpenParen), Belridor.Gulliver.Infrastructure.Utilities.I18NUtilities.ConvertToPercentString(intensityLevel, false), Belridor.Gulliver.Infrastructure.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.CloseParen));
        }
    }
}
