/*
 * Multi-binding converter that gives the name of the show assigned to a room's NLO shades. Only
 * shades with NLO programming take part, and a programmed shade with no show counts as the
 * localized None text. One distinct name is shown as it is, several names give a localized
 * different-shows message, and none gives empty text.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NLOAreaToShowDescriptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var description = string.Empty;
            // Any null or unset input, or a first value that is not an AreaModelView, leaves the
            // text empty.
            if (!Array.Exists(values, value => (value == null || value == DependencyProperty.UnsetValue)))
            {
                if (values[0] is AreaModelView area)
                {
                    var allShadesInArea = area.GetAllNLOShadesInArea();
                    description = GetNLOShowForArea(allShadesInArea);
                }
            }
            return description;

        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing };
        }

        /// <summary>
        /// Cast requires every element to be a ShadeGroupModelView, otherwise it throws
        /// InvalidCastException.
        /// </summary>
        private string GetNLOShowForArea(IEnumerable allShadesInArea)
        {
            var freeTextShow = string.Empty;
            var nloShowsAssigned = new List<string>();
            allShadesInArea.Cast<ShadeGroupModelView>().ForEach(shade =>
            {
                string nloShow = null;
                if (shade.HasNLOProgramming)
                {
                    nloShow = shade.NaturalLightOptimizerShowMV != null ? shade.NaturalLightOptimizerShowMV.Name : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.None);
                    // The list holds distinct names in the order first seen, compared as strings,
                    // so two shows with the same name count as one.
                    if(!nloShowsAssigned.Contains(nloShow))
                    {
                        nloShowsAssigned.Add(nloShow);
                    }
                }
            });
            // Example: shades with shows A, A and none give the entries A and None, so the
            // different-shows message appears. Shades with only A give just A.
            if (nloShowsAssigned.Count != 0)
            {
                if(nloShowsAssigned.Count == 1)
                {
                    freeTextShow = nloShowsAssigned.FirstOrDefault();
                }
                else
                {
                    freeTextShow = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DifferentNLOShowsAreAssigned);
                }                
            }
            return freeTextShow;
        }
    }
}
