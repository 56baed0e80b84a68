/*
 * Multi-value converters for wizard step bindings. PageIndexConverter returns a page's position in
 * a page list, or -1 while either binding is still unset. StepNameConverter builds a one-based
 * step title from a page list and either a page or an index, using localized format strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using DependencyProperty = System.Windows.DependencyProperty;

namespace Belridor.Gulliver.QuantumResi.Common.Wizard.Converters
{
    public class PageIndexConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int retVal = -1;

            if (values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
            {
                PageInfo page = (PageInfo)values[0];
                // IndexOf also gives -1 when the page is not in the list.
                retVal = ((IList<PageInfo>)values[1]).IndexOf(page);
            }

            return retVal;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class StepNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int index = 0;

            // if false is used as a parameter then the display name is not appended,
            // this is useful for self-defined stepping title.
            bool appendDisplayName = !(parameter is bool && false == (bool)parameter);

            PageInfo page = null;
            // If values is null or the first value is not a list, index stays 0 and page stays
            // null, so the title shows step 0 with an empty name.
            if (values != null && values[0] is System.Collections.IList)
            {
                // A PageInfo's list position plus one becomes the step number, so a page missing
                // from the list gives step 0.
                if (values[1] is PageInfo)
                {
                    // Get the page info based on the page
                    index = ((System.Collections.IList)values[0]).IndexOf(values[1]) + 1;
                    page = (PageInfo)values[1];
                }

                else
                {
                    // Get the page based on the index
                    index = (int)values[1] + 1;
                    // Otherwise the second value is a zero-based index: index 2 gives step 3 and
                    // the page at position 2.
                    page = (PageInfo)((System.Collections.IList)values[0])[(int)values[1]];
                }

            }

            // WizardStepNameFormatString gets the step number and display name;
            // WizardStepLabelFormatString gets only the number.
            return appendDisplayName ? ProjectModelView.GetI18NString(I18NStringKey.WizardStepNameFormatString, index, page != null ? page.DisplayName : string.Empty) : ProjectModelView.GetI18NString(I18NStringKey.WizardStepLabelFormatString, index);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
