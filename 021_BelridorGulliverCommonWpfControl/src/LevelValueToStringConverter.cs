/*
 * Converts between the stored level and the ComboBox text, both ways, for a MultiBinding of level,
 * control type and item list. Convert chooses a label by checking, in order: the unaffected
 * markers, a DMX item lookup, a plain percentage, kelvin, and a scaled shade percentage. It also
 * stores the control type in a field. ConvertBack strips a trailing percent or kelvin sign, then
 * parses and clamps the number by that stored control type. It returns a string for the
 * CurrentLevelValue setter, so it relies on Convert having run first on the same instance.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    class LevelValueToStringConverter : IMultiValueConverter
    {
        /// <summary>
        /// Holds the control type from the last Convert call, which ConvertBack uses because it
        /// receives none. Each control declares one instance, and both of its ComboBoxes share it.
        /// </summary>
        private ControlType controlType;

        private const int UNAFFECTED_BLIND_TILT_VALUE = 65280;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string returnString = string.Empty;
            int levelValue = values[0] == DependencyProperty.UnsetValue ? -1 : System.Convert.ToInt32(values[0]);
            controlType = (ControlType)values[1];
            // If UNAFFECED label
            if ((values[0] == DependencyProperty.UnsetValue) || (levelValue == -1))
            {
                returnString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ICDUI_LEVEL_SELECTION_UNAFFECTED_TEXT);
            }
            else if (levelValue == UNAFFECTED_BLIND_TILT_VALUE && controlType == ControlType.LOutShade)
            {
                returnString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ICDUI_LEVEL_SELECTION_BLINDTILT_UNAFFECTED_TEXT);
            }
            // If DMX parameter convert
            else if (controlType == ControlType.DMX3ChannelZone)
            {
                if (values[2] is List<ParameterValueDisplayObject>)
                {
                    // Shows the DisplayString of the first item whose DisplayValue equals the
                    // level. With no match, or no list, the number itself is shown.
                    ParameterValueDisplayObject firstMatch = ((List<ParameterValueDisplayObject>)values[2]).Where(parameterValue => parameterValue.DisplayValue == levelValue).FirstOrDefault();
                    returnString = firstMatch == null ? levelValue.ToString() : firstMatch.DisplayString;
                }
                else
                {
                    returnString = levelValue.ToString();
                }
            }
            // Handle nonShade control type
            else if (!controlType.IsShadeControlType() && controlType != ControlType.WhiteTuneZone)
            {
                // For non-shade types other than WhiteTuneZone, the stored value is already a
                // percentage, so 75 is formatted as 75 percent.
                returnString = I18NUtilities.ConvertToPercentString(levelValue, false);
            }
            else if (controlType == ControlType.WhiteTuneZone)
            {
                // The stored value is taken directly as a kelvin value.
                returnString = I18NUtilities.ConvertToKelvinString((uint)levelValue);
            }
            else // Handler shade control type
            {   // levelValue is always integer, so convert it back to double to keep precision while doing UI formatting
                // Shade values are hundredths of a percent, so 3750 becomes 37.5 and is formatted
                // with two decimals.
                returnString = I18NUtilities.ConvertToPercentString(((double)levelValue)/100.00, 2);
                // An LOutShade level of exactly 0 is replaced by the DisplayString of a list item
                // whose DisplayValue is 0, when the list has one.
                if (controlType == ControlType.LOutShade && levelValue == 0 && values.Count() > 2)
                {
                    if (values[2] is List<ParameterValueDisplayObject> slidingStates)
                    {
                        ParameterValueDisplayObject match = slidingStates.FirstOrDefault(param => param.DisplayValue == levelValue);
                        if (match != null)
                        {
                            returnString = match.DisplayString;
                        }
                    }
                }
            }
            
            return returnString;
        }

        /// <summary>
        /// Convert back method for multi binding converter.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            string inputLevel = System.Convert.ToString(value);
            string convertedValue = string.Empty;
            {
                // Only a trailing sign is stripped, after trimming, and the percent sign comes
                // from I18NManager's current culture. Any other text stays and then fails to
                // parse.
                if (inputLevel.Trim().EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
                {
                    inputLevel = I18NUtilities.RemovePercentSymbol(inputLevel);
                }
                else if (inputLevel.Trim().EndsWith(I18NUtilities.KelvinSign))
                { 
                    inputLevel = I18NUtilities.RemoveKelvinSymbol(inputLevel);
                }

                convertedValue = ConvertInputToLevelValueString(inputLevel);
            }
            // The first element goes to CurrentLevelValue, and Binding.DoNothing leaves
            // ControlType untouched. An empty string means the input did not parse.
            return new object[] { convertedValue, Binding.DoNothing };
        }

        /// <summary>
        /// Converts the back for non shade control type.
        /// </summary>
        /// <returns>The back for non shade control type.</returns>
        /// <param name="expectedLevelValue">Expected level value.</param>
        private string ConvertValueBackForNonShadeControlType(string expectedLevelValue)
        {
            int levelValue = 0;
            string returnValue = string.Empty;
            if (int.TryParse(expectedLevelValue, out levelValue))
            {
                // Clamps to 0..100, so "150" becomes "100" and a typed -1 becomes 0, which means
                // typing cannot set the unaffected marker.
                if (levelValue > 100)
                {
                    levelValue = 100;
                }
                else if (levelValue < 0)
                {
                    levelValue = 0;
                }

                returnValue = levelValue.ToString();
            }

            return returnValue;
        }

        private string ConvertValueBackForWhiteTuneControlType(string expectedLevelValue)
        {
            int levelValue = 0;
            string returnValue = string.Empty;
            if (int.TryParse(expectedLevelValue, out levelValue))
            {
                // Clamps kelvin input to 0..10000, so "12000" becomes "10000".
                if (levelValue > 10000)
                {
                    levelValue = 10000;
                }
                else if (levelValue < 0)
                {
                    levelValue = 0;
                }

                returnValue = levelValue.ToString();
            }

            return returnValue;
        }

        /// <summary>
        /// Converts the back for shade control type.
        /// </summary>
        /// <returns>The back for shade control type.</returns>
        /// <param name="expectedLevelValue">Expected level value.</param>
        private string ConvertValueBackForShadeControlType(string expectedLevelValue)
        {
            string returnValue = string.Empty;
            double levelValue = 0;

            if (double.TryParse(expectedLevelValue, out levelValue))
            {
                // Clamps as a percentage before any scaling. "250" becomes "100", which the
                // CurrentLevelValue setter turns into 10000, and decimals are kept, so "37.5"
                // stays "37.5".
                if (levelValue > 100)
                {
                    levelValue = 100;
                }
                else if (levelValue < 0)
                {
                    levelValue = 0;
                }

                returnValue = levelValue.ToString();
            }

            return returnValue;
        }

        /// <summary>
        /// Converts the back for DMX control type.
        /// </summary>
        /// <returns>The back for DMX control type.</returns>
        /// <param name="expectedLevelValue">Expected level value.</param>
        private string ConvertValueBackForDMX3Channel(string expectedLevelValue)
        {
            int levelValue = 0;
            string returnValue = string.Empty;
            if (int.TryParse(expectedLevelValue, out levelValue))
            {
                // Clamps to 0..DMXColorLevelMaxValue, so a typed value above the maximum becomes
                // the maximum.
                if (levelValue > LevelSelectionControl.DMXColorLevelMaxValue)
                {
                    levelValue = LevelSelectionControl.DMXColorLevelMaxValue;
                }
                else if (levelValue < 0)
                {
                    levelValue = 0;
                }

                returnValue = levelValue.ToString();
            }

            return returnValue;
        }

        /// <summary>
        /// Converts the input to level value string.
        /// </summary>
        /// <returns>The input to level value string.</returns>
        /// <param name="expectedLevelValue">Expected level value.</param>
        private string ConvertInputToLevelValueString(string expectedLevelValue)
        {
            string returnValue = string.Empty;
            // Dimmer, LOutShade and Fluorescent take the shade path; this is the same group
            // SetMaximumValueAndIncrementStep gives a step of 100. Every type other than these,
            // DMX3ChannelZone and WhiteTuneZone takes the plain percentage path.
            if (controlType == ControlType.DMX3ChannelZone)
            {
                returnValue = ConvertValueBackForDMX3Channel(expectedLevelValue);
            }
            else if (controlType != ControlType.Dimmer && controlType != ControlType.LOutShade && controlType != ControlType.Fluorescent && controlType != ControlType.WhiteTuneZone)
            {
                returnValue = ConvertValueBackForNonShadeControlType(expectedLevelValue);
            }
            else if (controlType == ControlType.WhiteTuneZone)
            {
                returnValue = ConvertValueBackForWhiteTuneControlType(expectedLevelValue);
            }
            else
            {
                returnValue = ConvertValueBackForShadeControlType(expectedLevelValue);
            }

            return returnValue;
        }
    }
}
