/*
 * Builds the list of input/output choices for the item in values[0], and the list depends on
 * whether that item is a panel enclosure, a control station or a sensor. For enclosures, the
 * EquipmentLocationsViewModel found as the DataContext of the view in values[1] supplies the
 * options. For QS DIN rail panels, the device in values[6] picks the accessor set instead. The
 * result mixes InputOutputOptionType values with accessor objects, and some branches return an
 * accessor collection directly. It returns null when required inputs are missing or the setting in
 * values[4] is off, and it may set the control station's selected option as a side effect.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

public class InputOutputTypesFromDeviceGroupConverter : System.Windows.Data.IMultiValueConverter
{
    /// <summary>
    /// Convertes the input/output types from the device group device
    /// </summary>
    /// <param name="values"> The input/output type, device Group</param>
    /// <param name="targetType">The Type of the Target</param>
    /// <param name="parameter">The converter parameter.</param>
    /// <param name="culture">The culture.</param>
    /// <returns>
    /// The input/output types
    /// </returns>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // An enclosure with no device in values[6] is rejected only when it also has no child PoE
        // ports; with PoE ports it goes on, and with fewer than seven values this test is skipped.
        if (values == null
            || values.Length < 2
            || values[0] == null
            || values[1] == null
            || (values.Length > 6
                && values[6] == null
                && values[0] is EnclosureModelView enclosureModelView
                && !enclosureModelView.AllChildPoEPortModelViewCollection.Any()))
        {
            return null;
        }

        // The setting is a per-context flag indexed by the converter parameter, so the parameter
        // must be a UIContext; if the flag is missing or false for that context, nothing is
        // offered.
        var isEmeaUiCustomizationSettingsEnabled = values[4] as ContextualValue<bool>;
        if (isEmeaUiCustomizationSettingsEnabled == null || !isEmeaUiCustomizationSettingsEnabled[(UIContext)parameter])
        {
            return null;
        }

        var inputOutputs = new List<object>();
        IList<InputOutputOptionType> inputOutputOptions = new List<InputOutputOptionType>(); 
       
        var singleEnclosureModel = values[0] as EnclosureModelView;

        if (singleEnclosureModel != null)
        {
            // Without a view whose DataContext is an EquipmentLocationsViewModel, an enclosure
            // falls through to the empty list at the end rather than to null.
            var designView = values[1] as IView;

            if (designView is not null)
            {
                var equipmentLocationsViewModel = designView.DataContext as EquipmentLocationsViewModel;

                if (equipmentLocationsViewModel is not null)
                {
                    // For QS DIN rail panels the result depends only on what values[6] holds; any
                    // other object there gives null.
                    if (singleEnclosureModel.EnclosureType.IsQSDinRailPanel())
                    {
                        // get associated panel logical designator device and also PoESwitchView for return type
                        if (values[6] is EnclosureDeviceModelView enclosureDeviceModelView)
                        {
                            // if enclosureDeviceModelView found, the the connected panel is QS DRPA/DRPM and did not connect to the PoE switch.
                            // the return type  should be connection of the DeviceGroup's accessor only
                            if (enclosureDeviceModelView.IsDeleted)
                            {
                                return null;
                            }

                            return enclosureDeviceModelView.Accessors;
                        }
                        else if (values[6] is PoESwitchModelView poESwitchModelView)
                        {
                            // if PoESwitchModelView found, the the connected panel is QS DRPD, the return type  should be QS DRPD accessor + deviceGroup's accessor + PoE connection to PoESwitch
                            if (poESwitchModelView.IsDeleted)
                            {
                                return null;
                            }

                            // Only PoE-connection accessors whose Data is this switch are kept, so
                            // a panel linked to several switches lists just the selected one.
                            return singleEnclosureModel.Accessors
                                    .Where(accessor => accessor.Type == InputOutputOptionType.PoEConnection && accessor.Data == poESwitchModelView).ToList();
                        }

                        return null;
                    }
                    else if (equipmentLocationsViewModel.IsEnclosureSupportAccesors(singleEnclosureModel))
                    {
                        return singleEnclosureModel.Accessors;
                    }
                    else
                    {
                        inputOutputOptions = equipmentLocationsViewModel.GetInputOutputOptions(singleEnclosureModel);
                        // DMX switch-leg outputs, plain or composite, are never offered here even
                        // when the view model returns them.
                        inputOutputs.AddRange(inputOutputOptions.Where(item => item != InputOutputOptionType.DMXSwitchLegOutput && item != InputOutputOptionType.CompositeDMXSwitchLegOutput).Cast<object>());
                 
                        // Devices are scanned in collection order, and the scan stops at the first
                        // device that adds accessors, so accessors are appended at most once.
                        foreach (DeviceModelViewBase deviceModelview in singleEnclosureModel.DeviceModelViewCollection)
                        {
                            if (deviceModelview.EnclosureDeviceInfo != null)
                            {
                                if (deviceModelview.EnclosureDeviceInfo.EnclosureDeviceType == (Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType)36
                                    || deviceModelview.EnclosureDeviceInfo.EnclosureDeviceType == (Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType)20
                                    || deviceModelview.EnclosureDeviceInfo.EnclosureDeviceType == (Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType)123
                                    || deviceModelview.EnclosureDeviceInfo.EnclosureDeviceType == (Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType)25
                                    || deviceModelview.EnclosureDeviceInfo.EnclosureDeviceType == (Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType)78)
                                {
                                    var inputAccessor = singleEnclosureModel.Accessors.FirstOrDefault(accessor => accessor.Type == InputOutputOptionType.Input);

                                    // Up to here the list holds only option values, because both
                                    // branches that add accessors leave the loop, so the cast
                                    // holds; the Input accessor is skipped when Input is already
                                    // an option, which avoids a second Input entry.
                                    if (inputAccessor is not null && !inputOutputs.Any(inputOutput => (InputOutputOptionType)inputOutput == InputOutputOptionType.Input))
                                    {
                                        inputOutputs.Add(inputAccessor);
                                    }

                                    // All non-Input accessors follow the options, in their own
                                    // order.
                                    foreach (InputOutputAccessor accessor in singleEnclosureModel.Accessors.Where(accessor => accessor.Type != InputOutputOptionType.Input))
                                    {
                                        inputOutputs.Add(accessor);
                                    }
                                    break;
                                }
                            }

                            // This is reached only for a device that did not match the types
                            // above, so it needs at least one device; it puts the first accessor
                            // ahead of all options and ends the scan.
                            if (singleEnclosureModel.ModelInfo.EnclosureInfo != null && singleEnclosureModel.EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.HQRIA)
                            {
                                // For HQRIA, only Powpack accessor appears
                                inputOutputs.Insert(0, singleEnclosureModel.Accessors[0]);
                                break;
                            }
                        }

                        if (singleEnclosureModel.EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.EGIO)
                        {
                            foreach (DeviceModelViewBase device in singleEnclosureModel.DeviceModelViewCollection)
                            {
                                // The list is passed by reference, so each call may add to it or
                                // replace it, and every device of the panel gets its turn.
                                equipmentLocationsViewModel.AddOptionsForDRPM(ref inputOutputs, device);
                            }
                        }

                        return inputOutputs;
                    }
                }
            }
        }
        else if (values[0] is ControlStationModelView controlStationModelViewUnit)
        {
            // Only the first device of the control station decides the options; a station with no
            // devices yields an empty list.
            DeviceModelViewBase deviceModel = null;

            if (controlStationModelViewUnit.DeviceModelViewCollection.Count > 0)
            {
                deviceModel = controlStationModelViewUnit.DeviceModelViewCollection[0];
            }

            if (deviceModel != null)
            {
                // if device is hwqsUHFWirelessSensor, It should not support Multi-I/O and Navigator
                if (deviceModel.ModelInfo.FamilyCategoryInfoList[0].FamilyType == Belridor.Gulliver.InfoObjects.ModelInfo.FamilyType.hwqsUHFWirelessSensor ||
                    deviceModel.ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsPowPack() ||
                    deviceModel.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThermostat() ||
                    deviceModel.ModelInfo.FamilyCategoryInfoList[0].FamilyType == Belridor.Gulliver.InfoObjects.ModelInfo.FamilyType.hwqsUHF ||
                    deviceModel.ModelInfo.FamilyCategoryInfoList[0].FamilyType == Belridor.Gulliver.InfoObjects.ModelInfo.FamilyType.XBRA2 ||
                    deviceModel.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsStandAloneWirelessDevice() ||
                    deviceModel.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroOccVacDimmerSwitch() ||
                    deviceModel.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.RMWallStation ||
                    deviceModel.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.RoomView ||
                    deviceModel.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.RhythmSeeTouch ||
                    deviceModel.DeviceFamilyType == Infrastructure.DomainObjectFramework.DeviceFamily.RF)
                {
                    // These device kinds get their accessors only, with no Function entry.
                    return controlStationModelViewUnit.Accessors;
                }
                else
                {
                    FunctionTabVisibilityConverter functionTabVisibilityConverter = new FunctionTabVisibilityConverter();
                    // The Function tab's own visibility rule is reused, so Function is offered
                    // only when that tab would be shown, the device supports function templates
                    // and no accessor already has type Function.
                    if ((Visibility)functionTabVisibilityConverter.Convert(deviceModel, targetType, parameter, culture) == Visibility.Visible)
                    {
                        if (deviceModel.IsFunctionTemplateSupported
                           && !controlStationModelViewUnit.Accessors.Any(ac => ac.Type == InputOutputOptionType.Function))
                        {
                            inputOutputs.Add(InputOutputOptionType.Function);

                            // Set the default fuction for controlstation with only single Function option.
                            if (inputOutputs.First() == InputOutputOptionType.Function)
                            {
                                // The selection is written back onto the control station, so
                                // evaluating this binding changes the model view as well as
                                // producing the list.
                                controlStationModelViewUnit.SelectedInputOutputOption = InputOutputOptionType.Function;
                                controlStationModelViewUnit.SelectedAccessor = InputOutputOptionType.Function;
                            }
                        }
                    }
                }

                // Accessors are appended after the Function entry, so Function, when added, is
                // always first.
                inputOutputs.AddRange(controlStationModelViewUnit.Accessors.Cast<object>());
            }
        }
        else
        {
            var sensorBaseModelView = values[0] as SensorBaseModelView;

            // A sensor adds its accessors only when it reports support for them; any other value
            // in values[0] leaves the list empty.
            if (sensorBaseModelView != null && sensorBaseModelView.DoesSensorSupportAccessors())
            {
                foreach (var accessor in sensorBaseModelView.Accessors)
                {
                    inputOutputs.Add(accessor);
                }
            }
        }

        // Branches that reach here return a list, possibly empty, while the guards above return
        // null.
        return inputOutputs;
    }

    /// <summary>
    /// Binding is one way; converting back throws.
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new System.NotImplementedException();
}
