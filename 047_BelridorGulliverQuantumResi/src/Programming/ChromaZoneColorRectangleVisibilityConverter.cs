/*
 * Decides whether the colour swatch rectangle of a chroma zone is shown on the logic sheet. It
 * accepts either five bound values (an assignment, an ignore flag, a colour, a chroma-zone master
 * member id and a macro id) or a single unsigned value. Any other shape, or any binding that is
 * still unset, leaves the rectangle Collapsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Calculates visibility of chroma zone color fill.
    /// </summary>
    public class ChromaZoneColorRectangleVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Calculates visibility of chroma zone color fill.
        /// </summary>
        /// <param name="values">All source values.</param>
        /// <param name="targetType">UNUSED.</param>
        /// <param name="parameter">UNUSED.</param>
        /// <param name="culture">UNUSED.</param>
        /// <returns>Whether or not the color fill should be visible.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;
            if (values.All(value => value != DependencyProperty.UnsetValue))
            {
                if (values.Length == 5 && values[1] is bool)
                {
                    int? chromaZoneMasterMemberID = (int?)values[3];
                    int? macroID = (int?)values[4];
                    bool ignoreChromaZone = false;
                    // int.MinValue counts the same as null here; the swatch can be shown only when
                    // neither the member id nor the macro id is set.
                    if ((chromaZoneMasterMemberID == null || chromaZoneMasterMemberID == int.MinValue) && (macroID == null || macroID == int.MinValue))   // This is to ignore visibility of color swatches if it is a chroma zone member or if it is a macro.
                    {
                        int? chromaZoneAssignment = null;
                        int? color = null;
                        // If values[0] is neither type, the assignment stays null, and null
                        // compares unequal to 0, so that alone does not hide the swatch.
                        if (values[0] is int)
                        {
                            chromaZoneAssignment = (int)values[0];
                        }
                        else if (values[0] is ParameterValueDisplayObject valueDisplayObject)
                        {
                            chromaZoneAssignment = valueDisplayObject.DisplayValue;
                        }

                        ignoreChromaZone = (bool)values[1];

                        color = (int?)values[2];
                        // For values 3, false, 7, null, null the result is Visible; an assignment
                        // of 0, a true ignore flag or a null colour gives Collapsed.
                        if (chromaZoneAssignment != 0 && !ignoreChromaZone && color != null)
                        {
                            visibility = Visibility.Visible;
                        }
                    }
                }
                else if (values.Length == 1 && values[0] is uint && (uint)values[0] != 0u)
                {
                    visibility = Visibility.Visible;
                }
            }

            return visibility;
        }

        /// <summary>
        /// UNUSED.
        /// </summary>
        /// <param name="value">UNUSED.</param>
        /// <param name="targetTypes">UNUSED.</param>
        /// <param name="parameter">UNUSED.</param>
        /// <param name="culture">UNUSED.</param>
        /// <returns>UNUSED.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
