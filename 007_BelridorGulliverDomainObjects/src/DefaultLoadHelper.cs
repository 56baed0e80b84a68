/*
 * Chooses the LoadType a new output starts with in three cases: a switch leg controller driven
 * from a control station device, a switch leg controller judged by its parent enclosure device,
 * and a zone control UI. Each chooser walks a fixed chain of preferences. The chain is keyed on
 * device class or station type and on which load types the controller lists as controllable, and
 * it falls back to the first entry of ControllableIntensityLoadTypes. Every chosen value then
 * passes through GetLoadTypeForCurrentProduct, which swaps out any type that ProductInfo.Instance
 * does not list, so the product filter always has the last word.
 */
namespace Belridor.Gulliver.DomainObjects;

using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

public static class DefaultLoadHelper
{
    /// <summary>
    /// Check what is the existing default load type for the device.
    /// </summary>
    /// <param name="controlStationDevice">Control Station device which need to check for default load.</param>
    /// <param name="targetSwitchLegController">Switch Leg Controller for which to check default load type.</param>
    /// <param name="mostCommonVoltage">Most common voltage value for the switch leg controller.</param>
    /// <returns>Default Load Type string name.</returns>
    public static LoadType GetDefaultLoadTypeToAddForSLC(ControlStationDevice controlStationDevice, SwitchLegController targetSwitchLegController, VoltageTypes mostCommonVoltage)
    {
        // Lamp survives only in the final branch when ControllableLoadTypeList is empty, since
        // every other path assigns a value; even then it is still checked against the product at
        // the end.
        LoadType defaultLoadType = LoadType.Lamp;
        DeviceClass deviceClassType = controlStationDevice.DeviceClassType;
        ControlStationDeviceType controlStationDeviceTypeNumber = controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;

        // Check whether device is CC Mastervolt 0-10V Analog
        if (mostCommonVoltage == VoltageTypes.Controlled_MV && deviceClassType == DeviceClass.ControlCenterMasterVolt)
        {
            // The analog 0-10V type beats every other rule, including IsSwitch, but only when the
            // most common voltage is Controlled_MV and the class is ControlCenterMasterVolt. The
            // controller's own list is not consulted here, so only the closing product filter can
            // change it.
            defaultLoadType = LoadType.Mastervolt0to10VAnalog;
        }
        else if (controlStationDevice.IsSwitch)
        {
            // If it is switch, then getting the default load type.
            defaultLoadType = LoadType.Switched;
        }
        else if (deviceClassType.IsGrafikTDimmer() || deviceClassType == DeviceClass.ControlCenterCSDimmer || deviceClassType.IsInlineDimmerDevice() || deviceClassType == DeviceClass.ControlCenterHDPlusDimmer || controlStationDeviceTypeNumber == ControlStationDeviceType.WALLBOX_DIMMER || controlStationDeviceTypeNumber == ControlStationDeviceType.GENERIC || controlStationDeviceTypeNumber.IsMaestroWirelessDimmerSwitchSensor())
        {
            // If need to set the load type as 0-10V, Mastervolt 0-10V 2 wire or LED driver, then set it.
            if (targetSwitchLegController.ControllableLoadTypeList.Contains(LoadType.ZeroToTenVoltRan))
            {
                // For the dimmer group the preference order is ZeroToTenVoltRan, then
                // Mastervolt0to10VAnalog2Wire, then LEDDriverDT; a controller listing both
                // LEDDriverDT and ZeroToTenVoltRan therefore gets ZeroToTenVoltRan.
                defaultLoadType = LoadType.ZeroToTenVoltRan;
            }
            else if (targetSwitchLegController.ControllableLoadTypeList.Contains(LoadType.Mastervolt0to10VAnalog2Wire))
            {
                defaultLoadType = LoadType.Mastervolt0to10VAnalog2Wire;
            }
            else if (targetSwitchLegController.ControllableLoadTypeList.Contains(LoadType.LEDDriverDT))
            {
                defaultLoadType = LoadType.LEDDriverDT;
            }
            else
            {
                // None of the three preferred types is controllable, so the first entry of
                // ControllableIntensityLoadTypes is used; that list is separate from
                // ControllableLoadTypeList, which the tests above search.
                defaultLoadType = targetSwitchLegController.ControllableIntensityLoadTypes[0];
            }
        }
        else
        {
            // Checking whether the device is a dimming unit or a control center dimmer.
            bool isDimmingDevice;
            // Only the six classes listed below count as dimming units, and isDimmingDevice gates
            // the LuxCtrl preference and nothing else.
            switch (deviceClassType)
            {
                case DeviceClass.ControlCenterHWQsDimmer:
                case DeviceClass.CA_16_Ch_Dimming_Control_Station_Unit:
                case DeviceClass.ControlCenterHWQsAddOn:
                case DeviceClass.Monitoring_Controller_For_16_Ch_Dimming_Unit:
                case DeviceClass.CA_16_Ch_Dimming_AddOn_Unit:
                case DeviceClass.ControlCenterHWQsNlvDimmer:
                    isDimmingDevice = true;
                    break;
                default:
                    isDimmingDevice = false;
                    break;
            }

            // Setting the default load type.
            if (isDimmingDevice && targetSwitchLegController.ControllableLoadTypeList.Contains(LoadType.LuxCtrl))
            {
                // LuxCtrl is chosen only when the device is one of those dimming units and the
                // controller lists it.
                defaultLoadType = LoadType.LuxCtrl;
            }
            else if (deviceClassType == DeviceClass.Mastervolt3CtrlSource && targetSwitchLegController.ControllableLoadTypeList.Contains(LoadType.LEDDriverDT))
            {
                // The LEDDriverDT rule for Mastervolt3CtrlSource is checked before the generic
                // rules, so it takes priority over FluorescentDT.
                defaultLoadType = LoadType.LEDDriverDT;
            }
            else if (targetSwitchLegController.ControllableLoadTypeList.Count > 0)
            {
                // FluorescentDT is preferred only on controllers that are not triac controllers; a
                // triac controller listing it still falls to the first intensity load type.
                if (!targetSwitchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController && targetSwitchLegController.ControllableLoadTypeList.Contains(LoadType.FluorescentDT))
                {
                    defaultLoadType = LoadType.FluorescentDT;
                }
                else
                {
                    defaultLoadType = targetSwitchLegController.ControllableIntensityLoadTypes[0];
                }
            }
        }

        // Getting the load type for current product only
        return GetLoadTypeForCurrentProduct(defaultLoadType, targetSwitchLegController.ControllableIntensityLoadTypes);
    }

    /// <summary>
    /// Check what is the existing default load type for the device.
    /// </summary>
    /// <param name="switchLegController">Switch Leg controller which need to check for default load.</param>
    /// <returns>Default Load Type string name</returns>
    public static LoadType GetDefaultLoadType(this SwitchLegController switchLegController)
    {
        // Undefined is returned unchanged, and never passed to the product filter, when the
        // controller is null or its ControllableLoadTypeList is null or empty.
        var defaultLoadType = LoadType.Undefined;
        if (switchLegController != null &&
                switchLegController.ControllableLoadTypeList != null &&
                switchLegController.ControllableLoadTypeList.Count > 0)
        {
            // The parent is read with an 'as' cast, and every check below reads it, so the
            // controller's parent is expected to be an EnclosureDevice.
            var parentEnclosureDevice = switchLegController.BelridorParent as EnclosureDevice;

            // If device is a Oblania load controller, then use OblaniaTriActiveRan.
            if (parentEnclosureDevice.ModelInfo.EnclosureDeviceInfo != null
                    && parentEnclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.OblaniaLoadController &&
                    switchLegController.ControllableLoadTypeList.Contains(LoadType.OblaniaTriActiveRan))
            {
                // The first rule tests the enclosure device type together with the controller's
                // list, and it takes priority over every class-based rule below.
                defaultLoadType = LoadType.OblaniaTriActiveRan;
            }
            else
            {
                // If device is an IP module which can control LED driver load, then set it.
                if ((parentEnclosureDevice.DeviceClassType == DeviceClass.IPSwitchingModule
                        || parentEnclosureDevice.DeviceClassType == DeviceClass.IPSwitchingModule2_0
                        || parentEnclosureDevice.DeviceClassType == DeviceClass.IPSwitchingModule4Ch2_0
                        || parentEnclosureDevice.DeviceClassType == DeviceClass.IPSwitchingModule4Ch_2_0Low_Latency
                        || parentEnclosureDevice.DeviceClassType == DeviceClass.QsIPModule)
                        && switchLegController.ControllableLoadTypeList.Contains(LoadType.LEDDriverDT))
                {
                    // The five IP module classes get LEDDriverDT only when the controller lists
                    // it; otherwise they fall through to the later rules.
                    defaultLoadType = LoadType.LEDDriverDT;
                }
                else if (parentEnclosureDevice.ModelInfo.IsOblaniaNode() || (parentEnclosureDevice.ModelInfo.EnclosureInfo != null && parentEnclosureDevice.ModelInfo.EnclosureInfo.EnclosureType.IsOblaniaLoadController()))
                {
                    // This rule and the next assign without checking the controller's list, so
                    // only the product filter can change the result; either the node test or the
                    // enclosure-level test is enough here.
                    defaultLoadType = LoadType.OblaniaPhotoSensorRan;
                }
                else if (parentEnclosureDevice.EnclosureDeviceType == EnclosureDeviceType.GeneralLoadController)
                {
                    // GeneralLoadController enclosure devices default to FluorescentSource.
                    defaultLoadType = LoadType.FluorescentSource;
                }
                else
                {
                    // Otherwise getting the load type as 1st value in intensity load type list
                    defaultLoadType = switchLegController.ControllableIntensityLoadTypes[0];
                }
            }

            // Getting the load type for current product only
            defaultLoadType = GetLoadTypeForCurrentProduct(defaultLoadType, switchLegController.ControllableIntensityLoadTypes);
        }

        return defaultLoadType;
    }

    /// <summary>
    /// Check what is the existing default load type for the zone control ui.
    /// </summary>
    /// <param name="zoneControlUI">Zone control UI which need to check for default load.</param>
    /// <returns>Default Load Type string name</returns>
    public static LoadType GetDefaultLoadType(this ZoneControlUI zoneControlUI)
    {
        // Undefined is returned without product filtering when the UI, its
        // AssociatedSwitchLegController or that controller's ControllableLoadTypeList is null, or
        // when the list is empty.
        LoadType defaultLoadType = LoadType.Undefined;
        if (zoneControlUI != null && zoneControlUI.AssociatedSwitchLegController != null &&
            zoneControlUI.AssociatedSwitchLegController.ControllableLoadTypeList != null && zoneControlUI.AssociatedSwitchLegController.ControllableLoadTypeList.Count > 0)
        {
            // The parent is cast with 'as', and every branch below reads its class or model info,
            // so a ControlStationDevice parent is required.
            ControlStationDevice controlStationDevice = zoneControlUI.BelridorParent as ControlStationDevice;

            // If device is a Mastervolt control source which can control LED driver load, then set it.
            if (controlStationDevice.DeviceClassType == DeviceClass.Mastervolt3CtrlSource && zoneControlUI.AssociatedSwitchLegController.ControllableLoadTypeList.Contains(LoadType.LEDDriverDT))
            {
                // Unlike the control station chooser, this one has no voltage rule and no IsSwitch
                // rule, and Mastervolt3CtrlSource with LEDDriverDT is checked first.
                defaultLoadType = LoadType.LEDDriverDT;
            }
            else if (controlStationDevice.DeviceClassType.IsGrafikTDimmer() || controlStationDevice.DeviceClassType == DeviceClass.ControlCenterCSDimmer || controlStationDevice.DeviceClassType.IsInlineDimmerDevice() || controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GENERIC || controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroWirelessDimmerSwitchSensor())
            {
                // Setting the default load type as 0-10V, Mastervolt 0-10V 2 wire or LED driver, then set it.
                if (zoneControlUI.AssociatedSwitchLegController.ControllableLoadTypeList.Contains(LoadType.ZeroToTenVoltRan))
                {
                    // The 0-10V, 2-wire analog and LED driver preference matches the control
                    // station chooser. The dimmer group here omits ControlCenterHDPlusDimmer and
                    // WALLBOX_DIMMER, so those fall through to the later branches.
                    defaultLoadType = LoadType.ZeroToTenVoltRan;
                }
                else if (zoneControlUI.AssociatedSwitchLegController.ControllableLoadTypeList.Contains(LoadType.Mastervolt0to10VAnalog2Wire))
                {
                    defaultLoadType = LoadType.Mastervolt0to10VAnalog2Wire;
                }
                else if (zoneControlUI.AssociatedSwitchLegController.ControllableLoadTypeList.Contains(LoadType.LEDDriverDT))
                {
                    defaultLoadType = LoadType.LEDDriverDT;
                }
                else
                {
                    defaultLoadType = zoneControlUI.AssociatedSwitchLegController.ControllableIntensityLoadTypes[0];
                }
            }
            else if (controlStationDevice.DeviceClassType == DeviceClass.ControlCenterHWQsRelay)
            {
                // ControlCenterHWQsRelay stations default to Switched, whatever the controller
                // lists.
                defaultLoadType = LoadType.Switched;
            }
            else if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Palladiom || controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SeeTouch || controlStationDevice.IsPalladiomThermostat)
            {
                // Two station device types and the thermostat flag default to FluorescentSource
                // without checking the controller's list.
                defaultLoadType = LoadType.FluorescentSource;
            }
            else
            {
                // Setting the default load type.
                var assoSwitchLegController = zoneControlUI.AssociatedSwitchLegController;

                // Getting the default load type
                if (!assoSwitchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController && assoSwitchLegController.ControllableLoadTypeList.Contains(LoadType.FluorescentDT))
                {
                    // Non-triac controllers that list FluorescentDT get it; everything else takes
                    // the first intensity load type.
                    defaultLoadType = LoadType.FluorescentDT;
                }
                else
                {
                    defaultLoadType = zoneControlUI.AssociatedSwitchLegController.ControllableIntensityLoadTypes[0];
                }
            }

            // Getting the load type for current product only
            defaultLoadType = GetLoadTypeForCurrentProduct(defaultLoadType, zoneControlUI.AssociatedSwitchLegController.ControllableIntensityLoadTypes);
        }

        return defaultLoadType;
    }

    /// <summary>
    /// Gets the load type for current product.
    /// </summary>
    /// <param name="defaultLoadtype">The default loadtype.</param>
    /// <param name="controllableLoadTypes">The controllable load types.</param>
    /// <returns>Returns loadtype for current product</returns>
    public static LoadType GetLoadTypeForCurrentProduct(LoadType defaultLoadtype, IList<LoadType> controllableLoadTypes)
    {
        // Getting the common load types which matches the SLC's and product's load types
        if (!ProductInfo.Instance.LoadTypes.Contains(defaultLoadtype))
        {
            // A preferred type that the product does not support is replaced by the first
            // controllable type that the product also lists, in the controller's order. For
            // example, controllable [FluorescentDT, LEDDriverDT] with a product that lacks
            // FluorescentDT but lists LEDDriverDT gives LEDDriverDT. With no overlap,
            // FirstOrDefault returns the enum's default value.
            defaultLoadtype = controllableLoadTypes.Intersect(ProductInfo.Instance.LoadTypes).FirstOrDefault();
        }

        return defaultLoadtype;
    }
}
