/*
 * Reports whether the docking panel for a floor-plan layer type should be expanded. It reads the
 * shared expanded-state dictionary held by the ViewStateManager singleton. A known LayerType
 * returns its stored flag, and unknown layers or non-LayerType values return false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    using System.Windows;

    /// <summary>
    /// Returns a flag whether or not to expand the docking panel
    /// </summary>
    public class LayerTypeToExpandConverter : IValueConverter
    {
        /// <summary>
        /// Gets whether or not the corresponding Layer is Expanded.
        /// </summary>
        public object Convert(object values, Type targetType, object parameter, CultureInfo culture)
        {
            // The dictionary is read from the singleton on every call, so the result reflects
            // whatever state was stored there last.
            Dictionary<LayerType, bool> layerInfoExpandedState = ViewStateManager.Instance.LayerInfoExpandedState;

            // The ContainsKey check keeps the indexer from throwing for layer types that were
            // never recorded.
            if (values is LayerType layerType && layerInfoExpandedState.ContainsKey(layerType))
            {
                return layerInfoExpandedState[layerType];
            }
                      
            return false;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; converting back throws.
            throw new NotImplementedException();
        }
    }
}
