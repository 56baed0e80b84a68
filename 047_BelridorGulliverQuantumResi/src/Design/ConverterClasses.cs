/*
 * Converts stored emergency level numbers into localized labels for display, and labels back into
 * levels, with the result depending on the control type bound next to the level.
 * EmergencyValueConverter only converts one way, for display. EmergencyInputValueConverter
 * converts in both directions for editable inputs. Its multi-binding form reads a level plus a
 * ControlType. Its single-value form reads a level alone. The special levels are -1 (no level),
 * int.MinValue (shown as "0"), 65280 (not controlled, multi form) and -2 (not controlled, single
 * form). ConvertBack turns a label back into a level by exact string comparison with the same
 * localized labels that Convert produces.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using System.Windows.Media.Animation;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// One-way multi-value converter. values[0] is the level, read through ToString and
    /// int.TryParse, and values[1] is a boxed ControlType.
    /// </summary>
    public class EmergencyValueConverter : IMultiValueConverter
    {

        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            String text = string.Empty;

            // When a new shade is being created, a combobox containing the level is created before we set the real
            // level value. This prevents an exception from occurring.
            if (values[0] == DependencyProperty.UnsetValue && values[1] == DependencyProperty.UnsetValue)
            {
                //Set text to default Preset level.
                text = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GiPresetDropdownDefaultValue);

            }
            else
            {
                // Starting at -1 means a missing level ends up as the "no level" label.
                int level = -1;
                // Sunnata is used as the control type when values[1] is null or unset.
                ControlType controlType = ControlType.Sunnata;
                if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
                {
                    // When parsing fails, TryParse sets level to 0, so unparseable text is treated
                    // as level 0, not as -1.
                    int.TryParse(values[0].ToString(), out level);
                }
                if (values[1] != null && values[1] != DependencyProperty.UnsetValue)
                {
                    // Unboxing cast, so values[1] must be a boxed ControlType or this throws.
                    controlType = (ControlType)values[1];
                }

                // Checks run in order and the first match wins. Example: level -1 with Sivoia_Qs
                // gives the Sivoia "no level" label, and with any other type it gives the plain
                // default label.
                if (level == -1)
                {
                    // Set Default to "No level."
                    if (controlType == ControlType.Sivoia_Qs || controlType.IsWhiteTuneSmartLamp())
                    {
                        text = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GiPresetDropdownDefaultSivoiaValue);
                    }
                    else
                    {
                        text = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GiPresetDropdownDefaultValue);
                    }
                }
                else if (level == int.MinValue)
                {
                    // int.MinValue is shown as the literal "0" rather than a label, and can still
                    // get the Kelvin suffix below.
                    text = "0";
                }
                else if (level == 65280)
                {
                    text = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DtLedCircuitNotControlled);
                }
                else if (level == 0 && controlType == ControlType.Sunnata_Keypad)
                {
                    // Level 0 becomes the blink label only for Sunnata_Keypad; other types fall
                    // through to the plain "0".
                    text = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DgiButtonLedEmergencyBlink);
                }
                else if (level == 100 && controlType == ControlType.Sunnata_Keypad)
                {
                    text = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DgiButtonLedEmergencySolid);
                }
                else
                {
                    text = level.ToString();
                }

                // The suffix is skipped for "no level" and "not controlled". Example: level 2700
                // with Sivoia_Qs or a white-tune lamp gives "2700" followed by the Kelvin label,
                // while Sunnata_Keypad never gets a suffix.
                if (level != 65280 && level != -1)
                {
                    if (controlType == ControlType.Sivoia_Qs || controlType.IsWhiteTuneSmartLamp())
                    {
                        text = String.Format("{0}{1}", text, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GiPresetDropdownTempInKelvin));
                    }
                }
            }
            return text;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Display only; bindings must not write back through this converter.
            throw new NotSupportedException();
        }
        #endregion
    }

    /// <summary>
    /// The multi-binding form pairs a level with a ControlType and stores "not controlled" as
    /// 65280, while the single-value form has no control type and stores it as -2. Both forms use
    /// -1 for "no level".
    /// </summary>
    public class EmergencyInputValueConverter : IMultiValueConverter, IValueConverter
    {
        private const string ZeroValueString = "0";
        private const string HundredValueString = "100";
        private const string NegativeOneValueString = "-1";
        private const string NegativeTwoValueString = "-2";

        /// <summary>
        /// Static labels are read once, when the type is first used, and are not re-read later.
        /// ConvertBack compares against these same strings, so a round trip works only while the
        /// displayed text matches them exactly.
        /// </summary>
        private static string noString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GiPresetDropdownDefaultValue);
        private static string noUnaffectedString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DtLedCircuitNotControlled);
        private static string onString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DgiButtonLedEmergencySolid);
        private static string noHundredString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GiPresetDropdownDefaultSivoiaValue);
        private static string offString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DgiButtonLedEmergencyBlink);

        #region IMultiValueConverter Members

        /// <summary>
        /// Maps a level only when both values are present and set; otherwise it returns an empty
        /// string.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            String text = string.Empty;

            // When a new shade is being created, a combobox containing the level is created before we set the real
            // level value. This prevents an exception from occurring.
            if (values != null && values.Length == 2 && 
                values[0] != null && values[0] != DependencyProperty.UnsetValue &&
                values[1] != null && values[1] != DependencyProperty.UnsetValue)
            {
                text = values[0].ToString().Trim();
                // int.MinValue is matched by its string form, and the resulting "0" is returned
                // directly, so it never becomes the off label even for keypad types.
                if(string.Compare(text, int.MinValue.ToString()) == 0)
                {
                    text = ZeroValueString;
                }
                else
                {                  
                    ControlType controlType = (ControlType)values[1];
                    // Example: "100" with Sunnata becomes the on label, but with Sivoia_Qs it
                    // stays "100". "-1" becomes one of the two "no level" labels, chosen by
                    // control type.
                    switch (text)
                    {
                        case NegativeOneValueString:
                            if(controlType == ControlType.Sivoia_Qs || controlType.IsWhiteTuneSmartLamp())
                            {
                                text = noHundredString;
                            }
                            else
                            {
                                text = noString;
                            }
                            break;
                        case HundredValueString:
                            if (controlType != ControlType.Sivoia_Qs && !controlType.IsWhiteTuneSmartLamp())
                            {
                                text = onString;
                            }
                            break;
                        case ZeroValueString:
                            if (controlType != ControlType.Sivoia_Qs && !controlType.IsWhiteTuneSmartLamp())
                            {
                                text = offString;
                            }
                            break;
                    }
                    // Runs after the switch and only matches text the switch left as "65280".
                    if (text.Equals("65280"))
                    {
                        text = noUnaffectedString;
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Returns levels as strings. Slot 1 is always Binding.DoNothing, so the ControlType source
        /// is never written. Null or empty input leaves the level unchanged too.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            Object[] levelValueToSet = new object[2];
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                String selectedText = value.ToString();
                // Both "no level" labels map back to "-1". Text that matches no label, such as a
                // typed "2700", is passed through as is.
                if (selectedText.Equals(noString)
                    || selectedText.Equals(noHundredString))
                {
                    levelValueToSet[0] = NegativeOneValueString;
                }
                else if (selectedText.Equals(onString))
                {
                    levelValueToSet[0] = HundredValueString;
                }
                else if (selectedText.Equals(offString))
                {
                    levelValueToSet[0] = ZeroValueString;
                }
                else if (selectedText.Equals(noUnaffectedString))
                {
                    levelValueToSet[0] = "65280";
                }
                else
                {
                    levelValueToSet[0] = selectedText;
                }
            }
            else
            {
                levelValueToSet[0] = Binding.DoNothing;
            }
            levelValueToSet[1] = Binding.DoNothing;
            return levelValueToSet;
        }

        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Single-value form with no control type. "-1" always becomes the Sivoia "no level" label
        /// and "-2" the not-controlled label. Other values pass through trimmed, and null or unset
        /// gives an empty string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String text = string.Empty;
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                text = value.ToString().Trim();
                switch (text)
                {
                    case NegativeOneValueString:
                        text = noHundredString;
                        break;

                    case NegativeTwoValueString:
                        text = noUnaffectedString;
                        break;
                }
            }
            return text;
        }

        /// <summary>
        /// Unlike the multi form, this returns boxed ints for known labels and parsed numbers.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object levelValueToSet;
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                String selectedText = value.ToString();
                if (selectedText.Equals(noString)
                    || selectedText.Equals(noHundredString))
                {
                    levelValueToSet = -1;
                }
                else if (selectedText.Equals(onString))
                {
                    levelValueToSet = 100;
                }
                else if (selectedText.Equals(offString))
                {
                    levelValueToSet = 0;
                }
                else if (selectedText.Equals(noUnaffectedString))
                {
                    levelValueToSet = -2;
                }
                else
                {
                    int valueToCheck;
                    // Example: "45" gives the int 45, while "abc" is returned as the string "abc".
                    if (int.TryParse(selectedText, out valueToCheck))
                    {
                        levelValueToSet = valueToCheck;
                    }
                    else
                    {
                        levelValueToSet = selectedText;
                    }
                }
            }
            else
            {
                levelValueToSet = Binding.DoNothing;
            }

            return levelValueToSet;
        }

        #endregion
    }
}
