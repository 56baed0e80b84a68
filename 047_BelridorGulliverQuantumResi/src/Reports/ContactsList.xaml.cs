/*
 * Holds the contacts list control and two multi-value converters used by report bindings.
 * AdddressLinesConverter turns an address and the available width into a character count and
 * passes both to AddressDisplayHelper for line wrapping. ProjectInformationReportSectionConverter
 * tells whether a project information section is among the user's chosen sections.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    ///<summary>
    /// Interaction logic for ContactsList.xaml
    ///</summary>
    public partial class ContactsList : UserControl
    {
        public ContactsList()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// Provides methods to handle address display in three lines if the box is not big enough
    /// </summary>
    public class AdddressLinesConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects exactly two values, the address and then the width. A wrong count, an unset
        /// address or a NaN width yields null.
        /// </summary>
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Validating for empty and supplied value.
            if (values.Count() != 2 || values[0] == DependencyProperty.UnsetValue || values[1].Equals(double.NaN))
            {
                return null;
            }
            if (values[0] is string)
            {
                // Note: TextBox FontSize 14
                int boxWidth = 42;
                // Allows about seven width units per character, so a width of 294 gives 42
                // characters per line. Without a double width, the default of 42 stays.
                if (values[1] is double)
                    boxWidth = (int)((double)values[1] / 7);

                return AddressDisplayHelper.DisplayAddressInThreeLines(values[0].ToString(), boxWidth);
            }
            // Values that are not strings pass through unchanged.
            return values[0];
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class ProjectInformationReportSectionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (!(values[0] is PreferenceEnumerations.ProjectInformationSectionOptions))
            {
                return false;
            }
            PreferenceEnumerations.ProjectInformationSectionOptions user = (PreferenceEnumerations.ProjectInformationSectionOptions)values[0];
			// values[0] is cast directly to the flags enum, while values[1] is parsed from its
			// string form.
			PreferenceEnumerations.ProjectInformationSectionOptions currentSection = (PreferenceEnumerations.ProjectInformationSectionOptions)System.Enum.Parse(typeof(PreferenceEnumerations.ProjectInformationSectionOptions),values[1].ToString());
			// True when the two values share any bit, so a user value holding several sections
			// matches each of them.
			if ((user & currentSection) != PreferenceEnumerations.ProjectInformationSectionOptions.None)
            {
                return true;
            }
            return false;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
