/*
 * Produces a boolean that decides whether an assignable-item control is shown, in one of two modes
 * chosen by what values[0] holds. If values[0] is an AssignObjectType, values[1] is a ControlType,
 * and the result is whether the AssignObjectTypeToControlType mapping allows that control type.
 * Otherwise values[0] is the selected item, or an enclosure whose first device stands in for it,
 * and values[1] is the AssignObjectType. The result is then whether that item has the kind
 * programmed. Unset or wrongly counted inputs give false.
 */
namespace Belridor.Gulliver.QuantumResi.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// This converter converts ControlDevice type and the AssignObejctType
    /// to determine which UI control to visible for the assignable areas
    /// Ex: typeToggle controls should be visible for zones and load types
    /// like normalLoad nonDimming dimming etc. This is for zones hence
    /// default is set to Assign object type zone
    /// </summary>
    public class AssignableItemsVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// The type to TypeToggle ControlType converter
        /// </summary>
        /// <param name="values">Values to convert</param>
        /// <param name="targetType">Target type to convert to</param>
        /// <param name="parameter">Extra paramenters</param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>Visibility value</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool resultValue = false;
            // Mode one applies only when values[0] is an AssignObjectType.
            if (values.Length == 2 && values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue && values[0] is AssignObjectType)
            {
                AssignObjectType assignObjectType = (AssignObjectType)values[0];
                // In this mode, values[1] must be a boxed ControlType, or the cast throws.
                ControlType controlType = (ControlType)values[1];

                // false is passed in so that a type missing from the mapping yields false.
                resultValue = IsControlTypeAllowedForAssignObjectType(assignObjectType, resultValue, controlType);
            }
            else
            {
                AssignableObjectModelViewBase selectedItem;

                // when the selected zones are null, just pass it empty to show the assignable items visibility as hidden
                // see below code
                if (values.Length == 2 && values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
                {  
                    EnclosureModelView enclosure = values[0] as EnclosureModelView;
                    // A non-empty enclosure is judged by its first device. Otherwise values[0] is
                    // tried directly as an assignable item, giving null if it is not one.
                    if (enclosure != null && enclosure.DeviceModelViewCollection.Count > 0)
                    {
                        selectedItem = enclosure.DeviceModelViewCollection[0];
                    }
                    else
                    {
                        selectedItem = values[0] as AssignableObjectModelViewBase; 
                    }

                    // values[1] must be a boxed AssignObjectType in this mode, or the cast throws.
                    AssignObjectType obj = (AssignObjectType)values[1];

                    // For areas only Scene, Hyperion, NaturalLightOptimization and Sena are
                    // checked. Any other type gives false even for a programmed area, because the
                    // IsProgrammed branch below is not reached.
                    if (selectedItem is AreaModelView)
                    {
                        AreaModelView areaModelView = selectedItem as AreaModelView;
                        switch (obj)
                        {
                            case AssignObjectType.Scene:
                                if (areaModelView.IsSceneProgrammed)
                                {
                                    resultValue = true;
                                }

                                break;
                            case AssignObjectType.Hyperion:
                                if (areaModelView.IsHyperionProgrammed)
                                {
                                    resultValue = true;
                                }

                                break;
                            case AssignObjectType.NaturalLightOptimization:
                                if (areaModelView.HasAssignedNLO)
                                {
                                    resultValue = true;
                                }

                                break;
                            case AssignObjectType.Sena:
                                // Sena requires an occupancy group that exists and is programmed.
                                OccupancyGroupModelView occupancyGroup = areaModelView.OccupancyGroupModelView;
                                if (occupancyGroup != null && occupancyGroup.IsProgrammed)
                                {
                                    resultValue = true;
                                }

                                break;
                        }
                    }
                    else if (selectedItem is HVACZoneModelView && obj == AssignObjectType.HvacSensorAssociation && ((HVACZoneModelView)selectedItem).IsAnySensorAssociationProgrammed)
                    {
                        resultValue = true;
                    }
                    else if (selectedItem != null && selectedItem.IsProgrammed)
                    {
                        resultValue = true;
                    }
                    else if (values[0] is PresetModelView && ((PresetModelView)values[0]).IsAppliedOnProgramming)
                    {
                        resultValue = true;
                    }
                }
            }

            return resultValue;
        }

        /// <summary>
        /// Converts zone control type to AssignObjectType
        /// </summary>
        /// <param name="assignObjectType">AssignObjectType instance</param>
        /// <param name="resultValue">Result of converted value</param>
        /// <param name="controlType">ControlType instance</param>
        /// <returns> resultant value</returns>
        private static bool IsControlTypeAllowedForAssignObjectType(AssignObjectType assignObjectType, bool resultValue, ControlType controlType)
        {
            // The mapping from assign-object types to allowed control types comes from a shared
            // singleton.
            AssignObjectTypeToControlType assignObjctToControlType = AssignObjectTypeToControlType.Instance;

            System.Collections.Generic.IList<ControlType> controlTypes;

            // A type absent from the dictionary leaves the passed-in resultValue unchanged; a
            // present type is true only if its list contains the control type.
            if (assignObjctToControlType.AssignObjectTypeToControlTypesDictionary.TryGetValue(assignObjectType, out controlTypes))
            {
                resultValue = controlTypes.Contains(controlType);
            }

            return resultValue;
        }

        /// <summary>
        /// ConvertBack not implemented
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="targetTypes">Target type to convert to</param>
        /// <param name="parameter">Extra paramenters</param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>not implemented exception</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; converting back throws.
            throw new NotImplementedException();
        }
    }
}
