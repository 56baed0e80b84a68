/*
 * Maps the display value picked from a preference's list back to the object the preference stores.
 * values[0] is the selected display value and values[1] is the preference model view. For most
 * preferences the display value is returned unchanged. Only a few preference ids have their
 * display string matched against a rebuilt list of candidates. Conversion runs one way only.
 */
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Converter to used to get the actual preference value based on selected display value from display value list
    /// </summary>
    public class DisplayValueToPreferenceObjectConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
         {
            object displayValue = values[0];
            PreferenceModelViewBase preference = values[1] as PreferenceModelViewBase;
            // Defaults to the display value itself, which is returned when the preference is
            // missing or its id matches no branch below.
            object preferenceValue = values[0];

            if (preference != null)
            {
                if (preference.Id == 635u)
                {
                    List<ParameterValueDisplayObject> fadeFastParameters = new List<ParameterValueDisplayObject>();
                    // The candidates are the default Raise parameters for the Pico control type;
                    // the display value passes through as it is when no display string matches.
                    fadeFastParameters.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType.Pico, AssignmentCommandGroup.Raise));
                    preferenceValue = fadeFastParameters.FirstOrDefault(displayObject => displayObject.DisplayString == System.Convert.ToString(displayValue)) ?? displayValue;
                }
                else if (preference.Id == 143u ||
                        preference.Id == 977u)
                {
                    // Compares each level's localized string with the display text; with no match,
                    // FirstOrDefault yields the enum's default value, not the display value.
                    preferenceValue = new List<LevelValuesForDimmerFanSpeed>() { LevelValuesForDimmerFanSpeed.NoChange, LevelValuesForDimmerFanSpeed.Increase10, LevelValuesForDimmerFanSpeed.Increase1, LevelValuesForDimmerFanSpeed.Low, LevelValuesForDimmerFanSpeed.Decrease10, LevelValuesForDimmerFanSpeed.High }
                                         .FirstOrDefault(levelValue => BelridorEnum.GetValueString(levelValue, typeof(I18NInformationAttribute), null) == System.Convert.ToString(displayValue));
                }
                // OrInputZone DefaultPreset
                else if (preference.Id == 130u || preference.Id == 707u
                                        || preference.Id == 942u)
                {
                    List<ParameterValueDisplayObject> lockedPresetDimmerValues = PreferencesGroupModelView.FilledLockedPresetDimmerValueCollection();
                    // The value is replaced only on a match, so an unmatched display value passes
                    // through as it is.
                    if (lockedPresetDimmerValues.Any(lockedPreset => lockedPreset.DisplayString == System.Convert.ToString(displayValue)))
                    {
                        preferenceValue = lockedPresetDimmerValues.First(lockedPreset => lockedPreset.DisplayString == System.Convert.ToString(displayValue));
                    }
                }
                //Urgency Mode
                else if(preference.Id == 357u)
                {
                    List<int> gracePeriodItems = new List<int>();
                    // Collects the GracePeriodValues members as ints, and the match below compares
                    // their decimal text, so a display value of "30" selects 30; with no match the
                    // display value passes through as it is.
                    foreach(int value in Enum.GetValues(typeof(GracePeriodValues)))
                    {
                        gracePeriodItems.Add(value);
                    }
                    preferenceValue = gracePeriodItems.Cast<object>().FirstOrDefault(displayObject => displayObject.ToString().Equals(System.Convert.ToString(displayValue))) ?? displayValue;
                }

            }

            return preferenceValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
