/*
 * Works out which models a wall-station device's model picker offers. Convert first asks
 * GetModelInfoOnBasisOfFamilyType for a list chosen by the device's family and type. When that
 * yields null, Convert falls back to the device's own CompatibleModelInfos, or to the project's
 * location-and-product lookup filtered by switch-leg voltage. It then builds a CompositeCollection
 * that may begin with a boolean true entry, followed by the current model when it is missing, then
 * the candidates. Convert also writes to the device: when no true entry was added, it sets IsAuto
 * to false, so the conversion has a side effect on the bound device.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// Class to provide binding values
    /// </summary>
    public class CompatibleModelInfosConverter : IValueConverter
    {
        /// <summary>
        /// Convert method
        /// </summary>
        /// <param name="value">Input value</param>
        /// <param name="targetType">target type</param>
        /// <param name="parameter">converter parameter</param>
        /// <param name="culture">culture info</param>
        /// <returns>Converted value</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The result holds a mix of entry types: an optional boolean true, which the last step
            // of Convert treats as the marker that lets the device stay automatic, plus ModelInfo
            // objects.
            CompositeCollection returnCollection = new();

            // Any input other than a ControlStationDeviceModelView gets an empty collection, and
            // IsAuto is left untouched.
            if (value is not ControlStationDeviceModelView csd)
            {
                return returnCollection;
            }

            // Null here means no family rule applied. An empty list is not null, so it skips the
            // fallbacks and ends up offering no models.
            var compatibleModelInfos = GetModelInfoOnBasisOfFamilyType(csd);

            if (compatibleModelInfos == null)
            {
                if (csd.CompatibleModelInfos.Count != 0)
                {
                    compatibleModelInfos = csd.CompatibleModelInfos;
                    // With an invalid first switch-leg controller on a manual device, the current
                    // model goes in at index 0. A true entry added later is appended after it.
                    if (csd.SwitchLegControllerModelViewCollection.Count > 0 && csd.SwitchLegControllerModelViewCollection[0].IsInvalidLoadInterfaceSolution && !csd.IsAuto)
                    {
                        returnCollection.Insert(0, csd.ModelInfo);
                    }
                }
                else if (csd.FamilyCategoryModelInfoList.Count != 0)
                {
                    // Obsolete models are dropped unless one of them is the model the device has
                    // now, so the current selection stays listed.
                    compatibleModelInfos = ProjectModelView.GetInstance.GetCompatibleModelInfosBasedOnLocationAndProduct(csd.ModelInfo)
                         .Where(modelInfo => !modelInfo.IsObsolete || csd.ModelInfo == modelInfo)
                         .ToList();

                    var assignedSwitchLegs = csd.AssignedSwitchLegs;
                    // The voltage filter runs only when no candidate carries switch-leg controller
                    // info and the device has assigned switch legs. A model is kept when its
                    // VoltageTypes flags cover every bit of at least one leg's Voltage. For
                    // example, leg 0b0110 with model 0b0111 gives 0b0110 on AND and is kept, while
                    // model 0b0100 gives 0b0100 and is dropped.
                    if (compatibleModelInfos.All(modelInfo => modelInfo.SwitchLegControllerInfoList.Count == 0) && assignedSwitchLegs.Count > 0)
                    {
                        compatibleModelInfos = compatibleModelInfos.Where(modelInfo => assignedSwitchLegs.Any(switchLeg => (switchLeg.Voltage & modelInfo.VoltageTypes) == switchLeg.Voltage))
                            .ToList();
                    }
                }
            }

            // Only the first candidate decides whether the true entry is offered, and only when
            // there is a real choice (more than one candidate).
            if (compatibleModelInfos != null && compatibleModelInfos.Count > 1)
            {
                if (compatibleModelInfos[0].IsAutoModelSupportedForLoadController() && !compatibleModelInfos[0].IsGrafikTHybridKeypad())
                {
                    returnCollection.Add(true);
                }
                else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && compatibleModelInfos[0].ControlStationDeviceInfo != null
                && (compatibleModelInfos[0].ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.BridgeDevice ||
                compatibleModelInfos[0].ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PhaseControlBridgeDevice))
                {
                    returnCollection.Add(true);
                }
            }
            else if (csd.SwitchLegControllerModelViewCollection.Count > 0 && csd.IsAuto)
            {
                returnCollection.Add(true);
            }

            if (compatibleModelInfos != null && compatibleModelInfos.Count > 0)
            {
                // On a ganged device with the IsDivaDimmerSwitch flag, only models that offer a
                // color with the same finish as the device's current color are kept. This check
                // runs before the sort and before the first-candidate test below.
                if (csd.ModelInfo.IsDivaDimmerSwitch && csd.ControlStationModelView.IsGanged)
                {
                    compatibleModelInfos = compatibleModelInfos.Where(modelInfo => modelInfo.ControlStationDeviceInfo != null &&
                        modelInfo.ControlStationDeviceInfo.AvailableColors.Any(color =>
                        modelInfo.GetColorFinish(color) == csd.ModelInfo.GetColorFinish(csd.DeviceColor))).ToList();
                }

                // Candidates are sorted by model number base with an alphanumeric comparer. When
                // the first candidate is a Palladiom keypad, the order given by the source list is
                // kept instead.
                if (compatibleModelInfos.Count > 0 && !compatibleModelInfos[0].IsPalladiomKeypad())
                {
                    compatibleModelInfos = compatibleModelInfos.OrderBy(mi => mi.BelridorModelNumberBase, new AlphaNumericStringComparer()).ToList();
                }

                // The current model is added ahead of the candidates when it is not among them, so
                // the picker can still show what is selected.
                if (!compatibleModelInfos.Contains(csd.ModelInfo))
                {
                    returnCollection.Add(csd.ModelInfo);
                }

                foreach (var modelInfo in compatibleModelInfos)
                {
                    // The obsolete filter runs again here because the list may have come from the
                    // family rules or from CompatibleModelInfos, and neither of those was
                    // filtered.
                    if (!modelInfo.IsObsolete || csd.ModelInfo == modelInfo)
                    {
                        returnCollection.Add(modelInfo);
                    }
                }
            }

            // Without a true entry the device is forced to manual. Every call that offers no
            // automatic option therefore resets IsAuto.
            if (!returnCollection.Contains(true))
            {
                csd.IsAuto = false;
            }

            return returnCollection;
        }

        /// <summary>
        /// Convert Back method
        /// </summary>
        /// <param name="value">Input value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Converter parameter</param>
        /// <param name="culture">culture info</param>
        /// <returns>Unchanged value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Picks made in the bound control are never written back through this converter.
            return Binding.DoNothing;
        }

        /// <summary>
        /// Gets the modelInfos to be displayed on ComboBox based on FamilyType of modelInfo
        /// </summary>
        /// <param name="controlStationDevice">ControlStationDeviceModelView instance</param>
        /// <returns>IList of ModelInfos</returns>
        private IList<ModelInfo> GetModelInfoOnBasisOfFamilyType(ControlStationDeviceModelView controlStationDevice)
        {
            // Null is the signal that tells Convert to use its fallbacks. It is returned whenever
            // no case below assigns a list, and the two overrides after the switch do not apply.
            IList<ModelInfo> modelInfoList = null;
            // The family is taken from the first family-category entry of the current model alone.
            var familyType = controlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType;

            switch (familyType)
            {
                case FamilyType.DirectPlugInDimmerVcrb:
                case FamilyType.SunnataSolo:
                case FamilyType.TableTop:
                case FamilyType.Satellite:
                case FamilyType.SunnataKeypad:
                case FamilyType.RadioRa3Solo:
                case FamilyType.RadioRa3Keypad:
                case FamilyType.VierPageableKeypad:
                case FamilyType.DimmingDriver:
                case FamilyType.MyRoomSwitches:
                case FamilyType.SolaDimDriverBalanceIso:
                case FamilyType.SolaDimDriverIso:
                case FamilyType.SolaDimDriverNonIso:
                case FamilyType.Thirdparty0_10VDriver:
                case FamilyType.SignalProcessor:
                case FamilyType.LiteLineTracLv:
                case FamilyType.HomeworksPalladiom:
                case FamilyType.ESP_LVSW:
                case FamilyType.ESP_INT_Wireless:
                case FamilyType.SignalConverterTransmitter:
                    // A device of type HwPhantomDimSwitch is offered only its current model. Other
                    // devices in these families get every model in the properties collection, each
                    // of which must be a FilterInfoBase for the cast to succeed.
                    if (controlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HwPhantomDimSwitch)
                    {
                        modelInfoList = [controlStationDevice.ModelInfo];
                    }
                    else
                    {
                        modelInfoList = controlStationDevice.PropertiesModelView.ModelCollection.Cast<FilterInfoBase>().Select(filterInfo => filterInfo.ModelInfo).ToList();
                    }

                    break;

                case FamilyType.Dimmer:

                    // A device whose IsDimmer flag is set leaves the list null, which sends
                    // Convert to its fallbacks.
                    if (!controlStationDevice.IsDimmer)
                    {
                        modelInfoList = controlStationDevice.PropertiesModelView.ModelCollection.Cast<FilterInfoBase>().Select(filterInfo => filterInfo.ModelInfo).ToList();
                    }

                    break;
                case FamilyType.VivePlugin:
                    // This family's collection holds ModelInfo items directly. OfType skips any
                    // entry of another type instead of throwing.
                    modelInfoList = controlStationDevice.PropertiesModelView.ModelCollection.OfType<ModelInfo>().ToList();
                    break;
                case FamilyType.RadioRa3Ethernet:
                case FamilyType.Ra3RFProcessor:
                    // Only the listed device types get the collection. Any other type, or a
                    // missing device info, leaves the list null.
                    if (controlStationDevice.ControlStationDeviceInfo != null)
                    {
                        switch (controlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType)
                        {
                            case ControlStationDeviceType.Ra3Transmitter:
                            case ControlStationDeviceType.Ra3RFProcessor:
                            case ControlStationDeviceType.DesignerHWProcessor:
                                {
                                    modelInfoList = controlStationDevice.PropertiesModelView.ModelCollection.Cast<FilterInfoBase>().Select(filterInfo => filterInfo.ModelInfo).ToList();
                                }
                                break;
                        }
                    }

                    break;
                case FamilyType.ContactClosureInterfaceDevice:
                case FamilyType.GreenPanelRouterInterface:
                case FamilyType.RepeaterInterface:
                    if (controlStationDevice.ControlStationDeviceInfo != null)
                    {
                        switch (controlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType)
                        {
                            case ControlStationDeviceType.Ra3ParalleledSwitchInterface:
                            case ControlStationDeviceType.SunnataContactClosureInterface:
                            case ControlStationDeviceType.RadioRa3Repeater:
                            case ControlStationDeviceType.GreenPanelRouter:
                            case ControlStationDeviceType.SunnataHybridKeypadKit1000_x7BRL:
                                {
                                    modelInfoList = controlStationDevice.PropertiesModelView.ModelCollection.Cast<FilterInfoBase>().Select(filterInfo => filterInfo.ModelInfo).ToList();
                                }
                                break;
                        }
                    }

                    break;
                case FamilyType.Switchable:
                    // A switchable device is offered only its current model.
                    modelInfoList = [controlStationDevice.ModelInfo];
                    break;
            }

            // These two checks run after the switch and replace its result, even a null one. A
            // GrafikT hybrid keypad always gets the full collection, and a wireless transmitter
            // gets only the transmitter entries from that collection.
            if (controlStationDevice.IsGrafikTHybridKeypad)
            {
                modelInfoList = controlStationDevice.PropertiesModelView.ModelCollection.Cast<FilterInfoBase>().Select(filterInfo => filterInfo.ModelInfo).ToList();
            }
            else if (controlStationDevice.ModelInfo.IsWirelessTransmitter())
            {
                modelInfoList = controlStationDevice.PropertiesModelView.ModelCollection.Cast<FilterInfoBase>().Where(filterInfo => filterInfo.ModelInfo.IsWirelessTransmitter())
                .Select(filterInfo => filterInfo.ModelInfo).ToList();
            }

            return modelInfoList;
        }
    }
}
