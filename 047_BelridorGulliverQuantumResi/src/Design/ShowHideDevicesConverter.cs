/*
 * Collapses a model's picker entry when the model is obsolete or its feature flag is off, or when
 * the preference flag for its device family is false. values[0] is the ModelInfo. Indexes 1 to 9
 * hold bool flags checked for HWI keypads, GRX and WPM devices, receptacles, phantom buttons, QSW
 * sensors, Robi, thermostats, keystroke-hidden IR models and the GPX1 group.
 */
using System;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;


namespace Belridor.Gulliver.QuantumResi.Design
{
    public class ShowHideDevicesConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Defaults to Visible, so a single value, a non-ModelInfo item, or a missing or
            // non-bool flag leaves the entry shown.
            Visibility retVal = Visibility.Visible;
            ModelInfo modelInfo = values[0] as ModelInfo;
            if (values.Length > 1 && modelInfo != null)
            {
                // Expects FamilyCategoryInfoList to have at least one entry; only the first
                // category is consulted.
                FamilyCategoryInfo familyCategoryInfo = modelInfo.FamilyCategoryInfoList[0];
                FamilyType familyType = familyCategoryInfo.FamilyType;
                FamilyGroupType familyGroup = familyCategoryInfo.FamilyGroupType;

                // The branches form one else-if chain, so only the first matching family rule
                // runs. Obsolete or flag-disabled models are collapsed before any preference is
                // read.
                if (modelInfo.IsObsolete)
                {
                    retVal = Visibility.Collapsed;
                }
                else if (modelInfo.IsFeatureFlagEnabled == false)
                {
                    retVal = Visibility.Collapsed;
                }
                else if (familyType.IsHWIKeypad() || familyType == FamilyType.GecoRAWallplate)
                {
                    // if WorkWithHwiKeypads is off hide HW devices
                    if (values.Length > 1 && values[1] is bool && !(bool)values[1])
                    {
                        retVal = Visibility.Collapsed;
                    }
                }
                else if (familyType.IsGrxAndWpmDevice())
                {
                    // if WorkWithWpmGrx is off hide GRX & WPM devices
                    if (values.Length > 2 && values[2] is bool && !(bool)values[2])
                    {
                        retVal = Visibility.Collapsed;
                    }
                }
                else if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && familyType == FamilyType.Receptacle)
                {
                    if (values.Length > 3 && values[3] is bool && !(bool)values[3])
                    {
                        retVal = Visibility.Collapsed;
                    }
                }
                else if (familyCategoryInfo.IsMyRoomDevice())
                {
                    // IsMyRoomPalladiomThermostat models and MyRoomQsThermostatVantage stay
                    // visible if either index 4 or index 7 is true. For example, 4 false and 7
                    // true keeps the entry shown.
                    if (familyCategoryInfo.IsMyRoomPalladiomThermostat() || familyCategoryInfo.FamilyCategoryType == FamilyCategoryType.MyRoomQsThermostatVantage)
                    {
                        // if both Phantom buttons and Thermostat preference is off
                        if (values.Length > 7 && values[7] is bool && values[4] is bool && !((bool)values[4]) && !((bool)values[7]))
                        {
                            retVal = Visibility.Collapsed;
                        }
                    }
                    // if Phantom buttons option is off hide MyRoom Devices
                    else if (values.Length > 4 && values[4] is bool && !(bool)values[4])
                    {
                        retVal = Visibility.Collapsed;
                    }
                }
                else if (familyType == FamilyType.QSWSensor)
                {
                    if (values.Length > 5 && values[5] is bool && !(bool)values[5])
                    {
                        retVal = Visibility.Collapsed;
                    }
                }
                else if (familyType == FamilyType.Robi)
                {
                    if (values.Length > 6 && values[6] is bool && !(bool)values[6])
                    {
                        retVal = Visibility.Collapsed;
                    }
                }
                else if((familyType == FamilyType.IR || familyType == FamilyType.IRDigital))
                {
                    //Check if IR models are present in 'Devices Hidden Behind Keystroke' preference list. 
                    if (values.Length > 8 && values[8] is bool && !(bool)values[8] && ProjectModelView.GetInstance.IsDeviceHiddenBehindKeystroke(PreferenceInfoType.ExcludeDevicesPreference, modelInfo))
                    {
                        retVal = Visibility.Collapsed;
                    }
                }
                else if (familyGroup == FamilyGroupType.GPX1)
                {
                    // The GPX1 rule tests the family group rather than the family type, and it
                    // applies only to models that no earlier branch matched.
                    if (values.Length > 9 && values[9] is bool && !(bool)values[9])
                    {
                        retVal = Visibility.Collapsed;
                    }
                }
                
            }

            return retVal;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
