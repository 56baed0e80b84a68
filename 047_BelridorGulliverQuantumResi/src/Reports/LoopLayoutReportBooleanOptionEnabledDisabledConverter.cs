/*
 * Decides whether a loop-layout report option checkbox is enabled, using the category flags in
 * values[0] and the option in values[1]. Some options depend on a parent flag: Width and W_BTM
 * depend on W, Height on H, and the three PBM options on PBMSystem. An option whose parent flag is
 * missing from the category is disabled. Every other case is enabled, including a second value
 * that is not an option.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using System.Windows;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoopLayoutReportBooleanOptionEnabledDisabledConverter : IMultiValueConverter
    {
      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // While either binding has no value yet, UnsetValue is passed on so the binding uses
            // its fallback value instead of a guess.
            if ((values[0] == DependencyProperty.UnsetValue) || (values[1] == DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;

            }
            // A second value of another type skips every rule and ends enabled; when it is an
            // option, values[0] is cast without a check.
            if (values[1] is PreferenceEnumerations.LoopLayoutReportBooleanOptions)
            {
                PreferenceEnumerations.LoopLayoutReportBooleanOptions reportCategory = ((PreferenceEnumerations.LoopLayoutReportBooleanOptions)values[0]);
                PreferenceEnumerations.LoopLayoutReportBooleanOptions checkboxOption = ((PreferenceEnumerations.LoopLayoutReportBooleanOptions)values[1]);

                //Width and W
                if ((long)checkboxOption == (long)PreferenceEnumerations.LoopLayoutReportBooleanOptions.Width
                    || (long)checkboxOption == (long)PreferenceEnumerations.LoopLayoutReportBooleanOptions.W_BTM)
                {
                    // Example: with W absent from the category, Width gives 0 here and the
                    // checkbox is disabled; with W present the checks continue.
                    if (((long)reportCategory & (long)PreferenceEnumerations.LoopLayoutReportBooleanOptions.W) == 0)
                    {
                        return false;
                    }
                }
            
                //Height and H
                if ((long)checkboxOption == (long)PreferenceEnumerations.LoopLayoutReportBooleanOptions.Height)
                {
                    if (((long)reportCategory & (long)PreferenceEnumerations.LoopLayoutReportBooleanOptions.H) == 0)
                    {
                        return false;
                    }
                }

                if ((long)checkboxOption == (long)PreferenceEnumerations.LoopLayoutReportBooleanOptions.PBMSetting || (long)checkboxOption == (long)PreferenceEnumerations.LoopLayoutReportBooleanOptions.PBMDIS || (long)checkboxOption == (long)PreferenceEnumerations.LoopLayoutReportBooleanOptions.PBMDefault)
                {    
                    // The three PBM options need PBMSystem in the category; the casts to long only
                    // serve the bitwise test on the flag values.
                    if (((long)reportCategory & (long)PreferenceEnumerations.LoopLayoutReportBooleanOptions.PBMSystem) == 0)
                    {
                        return false;
                    }
                }
            }
            // Reached for options with no parent rule and for those whose parent flag is set.
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
