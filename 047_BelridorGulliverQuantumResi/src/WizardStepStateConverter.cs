/*
 * Decides whether a wizard step's button is enabled from a page and the wizard's page list bound
 * together: true when the page is current, or when the page right after it is current.
 */
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi
{
    public class WizardStepStateConverter : IMultiValueConverter
    {
        /// <summary>
        /// converts between current and next page states.
        /// </summary>
        /// <param name="values">0 -> current page.\n 1-> page collection</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var buttonState = false;
            // If either binding has not produced a value yet, the button stays off.
            if (values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
            {
                var currentPage = (PageInfo)values[0];

                //if the page is current then the condition should be true
                if (currentPage.PageState == PageState.Visiting)
                {
                    buttonState = true;
                }
                else
                {
                    //next page is present and its state is current then the condition should be true
                    var pageInfoCollection = (IList<PageInfo>)values[1];
                    // IndexOf plus one gives the following page: with pages A, B, C and B current,
                    // A and B give true and C gives false. A page missing from the list gives -1,
                    // so the first page is checked instead.
                    var nextPage = pageInfoCollection.IndexOf(currentPage);
                    if (pageInfoCollection.Count > ++nextPage)
                    {

                        if (pageInfoCollection[nextPage].PageState == PageState.Visiting)
                        {
                            buttonState = true;
                        }
                    }
                }
            }

            return buttonState;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {

            // The converter works one way only.
            throw new NotSupportedException();
        }
    }
}
