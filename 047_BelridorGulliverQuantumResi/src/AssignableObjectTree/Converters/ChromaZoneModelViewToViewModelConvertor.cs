/*
 * Builds a ChromaZoneAssignableObjectViewModel from a three-value binding: the zone or preset
 * assignment, a preset and a preset container. The converter keeps the view model it last created
 * in a field and disposes it before every three-value conversion, so each instance owns what it
 * returned until its next call. A call with any other number of values changes nothing and returns
 * the last view model, which is null before the first build.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    /// <summary>
    ///     Converts a Chroma Zone object or Preset Assignment, with its preset and preset container, to a
    ///     Chroma Zone assignable object view model.
    /// </summary>
    public class ChromaZoneModelViewToViewModelConvertor : IMultiValueConverter
    {
        /// <summary>
        ///     The Chroma Zone assignable object view model last created by this converter.
        /// </summary>
        private ChromaZoneAssignableObjectViewModel chromaZoneAssignableObjectViewModel;


        /// <summary>
        ///     Converts the Chroma Zone object to a Chroma Zone assignable object view model.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     The Chroma Zone assignable object view model.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a binding of exactly three values triggers a rebuild. Preset and container come
            // through as casts, so they may be null when unset or of another type.
            if (values.Length == 3)
            {
                var chromaZoneObject = values[0] as AssignableObjectModelViewBase;
                var preset = values[1] as PresetModelView;
                var presetContainer = values[2] as PresetContainerModelView;
                if (chromaZoneAssignableObjectViewModel != null)
                {
                    // The old view model is disposed before the new one is built, so anything
                    // still holding the previous result must not use it after this call.
                    chromaZoneAssignableObjectViewModel.Dispose();
                }
                // A zone derived from AssignableObjectModelViewBase is tried before a preset
                // assignment; the match decides which constructor builds the view model.
                if (chromaZoneObject != null)
                {
                    chromaZoneAssignableObjectViewModel = new ChromaZoneAssignableObjectViewModel(chromaZoneObject, preset, presetContainer);
                }
                else if (values[0] is PresetAssignmentModelView)
                {
                    chromaZoneAssignableObjectViewModel = new ChromaZoneAssignableObjectViewModel(values[0] as PresetAssignmentModelView, preset, presetContainer);
                }
            }
            return chromaZoneAssignableObjectViewModel;
        }

        /// <summary>
        ///     Converts the back.
        /// </summary>
        /// <param name="value">The values.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The converter is one-way, so pushing a target value back throws here.
            throw new NotImplementedException();
        }
    }
}
