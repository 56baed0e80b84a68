/*
 * Supplies the zone layers offered for a fixture. A non-fixture value or an Unknown load type
 * yields every layer in ZoneLayerInfo.ZoneLayerList. Any other load type yields only the layers
 * whose type reports itself valid for it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Design.Loads
{
    internal class ZoneLayersListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-FixtureModelView input falls back to Unknown, so it gets the unfiltered
            // list.
            return ZoneLayersWithDisplayString((value as FixtureModelView)?.LoadType ?? LoadType.Unknown);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        private static IList<ZoneLayerInfo> ZoneLayersWithDisplayString(LoadType loadType)
        {
            IList<ZoneLayerInfo> layers;
            if (loadType == LoadType.Unknown)
            {
                layers = ZoneLayerInfo.ZoneLayerList;
            }
            else
            {
                // ToList materializes the filter into an IList, keeping the ZoneLayerList order.
                layers = ZoneLayerInfo.ZoneLayerList.Where(layer => layer.Type.IsValidForLoadType(loadType)).ToList();
            }
            return layers;
        }
    }
}
