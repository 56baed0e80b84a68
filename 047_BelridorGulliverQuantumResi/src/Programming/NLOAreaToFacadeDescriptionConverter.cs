/*
 * Multi-binding converter that turns a room into text naming the facade its shades face. It reads
 * the area's NLO shades and keeps those tied to at least one zone. It reports one facade
 * description when they agree, or a localized mixed-facade message when they differ.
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
    public class NLOAreaToFacadeDescriptionConverter : IMultiValueConverter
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
                    description = GetShadeFacingDirectionForArea(allShadesInArea);
                }
            }

            return description;

        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only: DoNothing leaves the sources unchanged.
            return new object[] { Binding.DoNothing };
        }

        private string GetShadeFacingDirectionForArea(IEnumerable<ShadeGroupModelView> allShadesInArea)
        {
            var facing = string.Empty;
            // Shades with no associated zones are ignored, and zoned shades without a facade
            // contribute null.
            var facadeAssignedTo =
                allShadesInArea.Cast<ShadeGroupModelView>()
                               .Where(shade => shade.AssociatedZoneModelViewCollection.Any())
                               .Select(shade => shade.FacadeAssignedTo)
                               .ToList();
            // An empty list also passes TrueForAll, so an area with no zoned shades shows empty
            // text.
            if (!facadeAssignedTo.TrueForAll( x => x == null ))
            {
                // Distinct uses the facade type's equality. For example, North, null and North
                // give one facade, so North's description shows, while North and East give two and
                // the mixed message.
                var distinctOutdefinedFacade = facadeAssignedTo.Where(x => x != null).Distinct().Count();
                facing = distinctOutdefinedFacade == 1 ? facadeAssignedTo.First(facade => facade != null).Description 
                    : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NLOObjectsFacingDifferentWindows);
            }
            return facing;
        }
    }
}
