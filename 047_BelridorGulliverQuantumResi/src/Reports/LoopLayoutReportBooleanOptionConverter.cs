/*
 * Decides a loop-layout report option checkbox's checked state from two bound flag values: true
 * when the option in values[1] shares any bit with the flags in values[0].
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
    public class LoopLayoutReportBooleanOptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both values must be boxed LoopLayoutReportBooleanOptions; anything else, including
            // an unset binding value, leaves the option unchecked.
            if (!(values[0] is PreferenceEnumerations.LoopLayoutReportBooleanOptions) || !(values[1] is PreferenceEnumerations.LoopLayoutReportBooleanOptions))
                return false;
            PreferenceEnumerations.LoopLayoutReportBooleanOptions reportCategory = ((PreferenceEnumerations.LoopLayoutReportBooleanOptions)values[0]);
            PreferenceEnumerations.LoopLayoutReportBooleanOptions preferenceNames = ((PreferenceEnumerations.LoopLayoutReportBooleanOptions)values[1]);

            // Any overlap counts: if values[0] holds W and H and values[1] is W, the result is
            // true; an option with value 0 is never checked.
            if ((reportCategory & preferenceNames) != 0)
                return true;
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
