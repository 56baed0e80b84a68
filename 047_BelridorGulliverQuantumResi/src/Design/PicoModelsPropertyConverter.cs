/*
 * Chooses the Visibility of pico property rows from the converter parameter and from whether the
 * pico has four buttons. Values that are not PicoFilterInfo stay Visible. For picos that do not
 * have four buttons, the nightlight option is shown only when the family group offers a
 * non-obsolete model with the opposite nightlight setting, looked up through the ProjectModelView
 * singleton.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Determines if certain PicoControlModel properties should be visible.
    /// </summary>
    public class PicoModelsPropertyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            PicoFilterInfo pico = value as PicoFilterInfo;
            // Default for null or non-pico values and for parameters not matched below.
            Visibility visibility = Visibility.Visible;

            if (pico != null)
            {
                // Four-button picos: a null parameter collapses, nightlight always collapses,
                // engraving collapses only for Milliken, and other parameters such as "PicoType"
                // stay Visible.
                if (pico.NumberOfButtons == 4)
                {
                    if (parameter == null)
                    {
                        visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // For a non-Milliken four-button pico, "PicoEngraving" falls through to
                        // the nightlight test, which does not match, so the row stays Visible.
                        if (pico.Pico4ButtonType == Pico4ButtonType.Milliken && parameter.ToString().Equals("PicoEngraving"))
                        {
                            visibility = Visibility.Collapsed;
                        }
                        else if (parameter.ToString().Equals("IsNightlightPico"))
                        {
                            visibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    // Other button counts: a null parameter or "PicoEngraving" is Visible, and
                    // "PicoType" is collapsed.
                    if (parameter == null)
                    {
                        visibility = Visibility.Visible;
                    }
                    else if (parameter.ToString().Equals("PicoType"))
                    {
                        visibility = Visibility.Collapsed;
                    }
                    else if (parameter.ToString().Equals("PicoEngraving"))
                    {
                        visibility = Visibility.Visible;
                    }
                    else if (parameter.ToString().Equals("IsNightlightPico"))
                    {
                        // Retrieve all available Picos in the Family to know if there is a counterpart the designer could select
                        visibility = ProjectModelView.GetInstance.GetPicoFilterInfosForFamilyGroup(pico.ModelInfo)
                            .Where(modelInfo => !modelInfo.ModelInfo.IsObsolete).Where(model => !(model.IsNightLight == pico.IsNightLight))
                            .Count() > 0 ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }

            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
