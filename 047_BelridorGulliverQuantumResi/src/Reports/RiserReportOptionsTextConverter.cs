/*
 * Builds the summary text for the selected riser-report options. Each option in the supplied list
 * that is set in the checked value adds its localized name, with the names joined by commas. An
 * empty result becomes the localized None label.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class RiserReportOptionsTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string riserReportOptionsText = string.Empty;

            // values[1] decides which options may appear and in what order. Anything that is not a
            // read-only collection of options counts as no list, which leads to the None label.
            ReadOnlyCollection<PreferenceEnumerations.RiserReportOptions> listOptions = values[1] as ReadOnlyCollection<PreferenceEnumerations.RiserReportOptions>;
            PreferenceEnumerations.RiserReportOptions allChecked = (PreferenceEnumerations.RiserReportOptions)values[0];

            if (listOptions != null)
            {
                foreach (PreferenceEnumerations.RiserReportOptions option in listOptions)
                {
                    // An option counts when it shares any bit with allChecked.
                    if ((option & allChecked) != PreferenceEnumerations.RiserReportOptions.None)
                    {
                        riserReportOptionsText = this.AddText(riserReportOptionsText, BelridorEnum.GetValueString(option, typeof(I18NInformationAttribute)));
                    }
                }
            }
            

            if (string.IsNullOrEmpty(riserReportOptionsText))
            {
                riserReportOptionsText = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LBL_NONE);
            }

            return riserReportOptionsText;
        }

        /// <summary>
        /// Appends with a comma separator: starting empty, adding A and then B gives "A, B".
        /// </summary>
        private string AddText(string text, string prefText)
        {
            if (string.IsNullOrEmpty(text))
            {
                text = prefText;
            }
            else
            {
                text = string.Format("{0}, {1}", text, prefText);
            }

            return text;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
