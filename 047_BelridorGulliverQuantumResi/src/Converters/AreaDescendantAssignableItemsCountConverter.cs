/*
 * Returns an integer count of assignable items for an area and an AssignObjectType. When the
 * converter parameter is the string "False", it counts the area's descendant items of that kind,
 * read from per-type collections or counters on AreaModelView. For any other parameter, it returns
 * 1 if the area has a programmed assignable item of that type and 0 if not. It returns -1 for
 * incomplete input, a non-area value, or a type that has no descendant count, which is distinct
 * from a real count of zero.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    /// <summary>
    /// This class is used to get the number of assinableitems programmed
    /// </summary>
    public class AreaDescendantAssignableItemsCountConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts ControlType and ModelViewObject
        /// </summary>
        /// <param name="values">Values to convert</param>
        /// <param name="targetType">Target type to convert to</param>
        /// <param name="parameter">Extra paramenters</param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>Count</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // -1 is returned whenever no branch below produces a count.
            int count = -1;

            // Exactly two set values are required: the type, then the area.
            if (values.Length == 2 && values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
            {
                // values[0] must be a boxed AssignObjectType, or this cast throws.
                AssignObjectType assignObjectType = (AssignObjectType)values[0];
                AreaModelView areaModelView = values[1] as AreaModelView;

                if (areaModelView != null)
                {
                    // if the parameter is false then calculate the descendant item count
                    if (parameter != null && parameter.Equals("False"))
                    {
                        switch (assignObjectType)
                        {
                            // no descendant count is given for these types
                            case AssignObjectType.Retail:
                            case AssignObjectType.Hyperion:
                            case AssignObjectType.AudioZone:
                            case AssignObjectType.HvacZone:
                            case AssignObjectType.AreaTuning:
                            case AssignObjectType.SoundProfile:
                                break;
                            case AssignObjectType.Zone:
                                return areaModelView.DescendantZones.Count;
                            case AssignObjectType.ContactClosureResponseZone:
                                return areaModelView.DescendantContactClosuresZones.Count;
                            case AssignObjectType.Motor:
                                return areaModelView.DescendantMotorLoadZones.Count;
                            case AssignObjectType.FanLoadZone:
                                return areaModelView.DescendantFanLoadZones.Count;
                            // HVACZone and HvacZone are separate values: this one counts all
                            // descendant HVAC zones, while HvacZone above gives -1.
                            case AssignObjectType.HVACZone:
                                return areaModelView.DescendantAllHvacZones.Count;
                            case AssignObjectType.Integration:
                                return areaModelView.DescendantAllDMXIntegrationZones.Count;
                            case AssignObjectType.ShadeGroup:
                                return areaModelView.DescendantShadeGroups.Count;
                            case AssignObjectType.AssignableControlThirdParty:
                                return areaModelView.DescendantAssignableControlThirdPartyDeviceCount;
                            case AssignObjectType.ControlDevice:
                                return areaModelView.DescendantControlDeviceCount;
                            case AssignObjectType.PartitionWall:
                                return areaModelView.DescendantPartitionWallCount;
                            case AssignObjectType.ExecutePreset:
                                // Presets are summed over the leaf areas that
                                // GetAllLeafAreas(true) returns. For example, leaf areas holding 3
                                // and 4 presets give 7.
                                return areaModelView.GetAllLeafAreas(true).Sum(area => area.PresetModelViewCollection.Count);
                            case AssignObjectType.HvacSensorAssociation:
                                return areaModelView.DescendantAssignableSensorAssociationCount;
                        }
                    }
                    else
                    {
                        // else calculate the programmed item count
                        count = 0;
                        // The result is 0 or 1 and never higher, however many items might be
                        // programmed.
                        if (areaModelView.GetProgrammedAssignableItem(assignObjectType) != null)
                        {
                            count = 1;
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Convert back not implemented
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="targetTypes">Target type to convert to</param>
        /// <param name="parameter">Extra paramenters</param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>Not implemented</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; converting back throws.
            throw new NotImplementedException();
        }
    }    
}
