/*
 * Returns the text shown for a picker entry. It returns values[3] when the bool at 5 is true, or
 * when the bool at 0 is true in ModelView with more than one candidate model. Otherwise it returns
 * the Description of the model at 4 or at 1, or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.DomainObjects.Preferences;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class DescriptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool retVal;
            bool isSearch = false;
            bool.TryParse(parameter?.ToString(), out isSearch);

            // Check if the value is selected from the dictionary
            if (values[5] != DependencyProperty.UnsetValue && values[4] != DependencyProperty.UnsetValue)
            {
                // This branch needs both values[4] and values[5] bound, and it then ignores the
                // list and view checks below.
                retVal = (bool)values[5];
                if (retVal) // if selected from dropdown return the value from the dictionary
                {
                    return values[3];
                }
                else // return the description if not selected from the dropdown
                {
                    return ((ModelInfo)values[4]).Description;
                }
            }

            if (values[2] is IList<ModelInfo>)
            {
                IList<ModelInfo> iModelInfoList = (IList<ModelInfo>)values[2];
                // In search mode, obsolete models are excluded into a new list and the bound list
                // is left unchanged. An entry with three models, one of them obsolete, counts two
                // and still passes the Count > 1 test.
                if (isSearch)
                {
                    // remove obsolete models from search
                    iModelInfoList = iModelInfoList.Where(modelInfo => modelInfo.IsObsolete == false).ToList();
                }
                if (iModelInfoList.Count > 1 && values[0] != DependencyProperty.UnsetValue)
                {
                    retVal = (bool)values[0];
                    if (ApplicationViewModel.Instance.CurrentApplicationView == ApplicationView.ModelView)
                    {
                        if (retVal)  // if selected from dropdown return the value from the dictionary
                        {
                            return values[3];
                        }
                    }
                }
            }

            // When values[1] is unset as well, the result is an empty string.
            if (values[1] != DependencyProperty.UnsetValue)
            {
                return ((ModelInfo)values[1]).Description;
            }

            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
