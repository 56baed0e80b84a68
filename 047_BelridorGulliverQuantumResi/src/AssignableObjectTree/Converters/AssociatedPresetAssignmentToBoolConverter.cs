/*
 * Decides whether a tree node has a preset assignment associated with it, testing values[0] in a
 * fixed order where the first matching kind decides. A PresetAssignmentModelView is always true,
 * and a ThirdPartyDeviceModelView is true when it has an associated preset assignment. A bool
 * passes through unchanged, and an AssignObjectType defers to values[1] for OccGroup and Hyperion.
 * Anything else gives false, including unset values and other assignment types.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    /// <summary>
    /// Converter to get the Bool value whether PresetAssignment is associated
    /// </summary>
    /// <seealso cref="System.Windows.Data.IMultiValueConverter" />
    public class AssociatedPresetAssignmentToBoolConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="values">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var returnValue = false;
            // values[0] is always read, so the binding must supply at least one value; values[1]
            // is read only for the OccGroup and Hyperion types.
            if (values[0] is PresetAssignmentModelView)
            {
                returnValue = true;
            }
            else if (values[0] is ThirdPartyDeviceModelView && ((ThirdPartyDeviceModelView)values[0]).AssociatedPresetAssignmentModelView != null)
            {
                returnValue = true;
            }
            else if (values[0] is bool)
            {
                returnValue = (bool)values[0];
            }
            else if (values[0] is AssignObjectType)
            {

                var refType = (AssignObjectType)values[0];

                switch (refType)
                {
                    case AssignObjectType.OccGroup:
                        // An occupancy group answers with its own IsAnyPresetAssignmentAssociated
                        // flag, and a preset assignment in values[1] counts as associated.
                        if (values[1] is OccupancyGroupModelView)
                        {
                            returnValue = ((OccupancyGroupModelView)values[1]).IsAnyPresetAssignmentAssociated;
                        }
                        else if (values[1] is PresetAssignmentModelView)
                        {
                            returnValue = true;
                        }

                        break;
                    case AssignObjectType.Hyperion:
                        // values[1] must be an AreaModelView; anything else leaves the result
                        // false.
                        var levelData = values[1] as AreaModelView;
                        if (levelData != null)
                        {
                            // True when either the Hyperion state or the Hyperion mode preset
                            // assignment exists.
                            returnValue = levelData.HyperionStatePresetAssignment != null || levelData.HyperionModePresetAssignment != null;
                        }

                        break;
                }

            }

            return returnValue;
        }


        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The values.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns two DoNothing entries, leaving both sources unchanged.
            return new[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
