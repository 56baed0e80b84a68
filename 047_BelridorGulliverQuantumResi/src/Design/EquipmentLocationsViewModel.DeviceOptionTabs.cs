/*
 * Works out which input/output option tabs a device in an enclosure shows, and refreshes the
 * grid's visible columns from them. AddOptionsFromDevice chooses tabs from the device's enclosure
 * type. For device enclosures it goes on to the device's own enclosure device type. When enclosure
 * info is missing, it falls back on the parent enclosure's type and model appearance. Every choice
 * goes through two helpers that skip options already in the caller's list, so calling it once per
 * device builds a union that keeps the order options were first added in.
 * UpdateVisibleColumnsDictionary passes an enclosure's option list to UpdateVisibleColumns, and
 * CanAssignSensor is a separate check on a wired device placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Methods
        /// <summary>
        /// Fills the caller's list in place and returns nothing. Tabs already in the list are kept,
        /// and the list may come back unchanged when a branch adds nothing.
        /// </summary>
        private void AddOptionsFromDevice(IList<InputOutputOptionType> optionTypes,
                DeviceModelViewBase device)
        {
            // This is null when the parent is not an EnclosureModelView. The fallback branch tests
            // for that before reading the enclosure's type.
            EnclosureModelView enclosure = device.ParentModelView as EnclosureModelView;

            if (device.ModelInfo.EnclosureInfo != null)
            {
                // The first match decides the tabs. Several groups of enclosure types add nothing,
                // and the default case adds SwitchLegOutput and Input.
                switch (device.ModelInfo.EnclosureInfo.EnclosureType)
                {
                    // All of these enclosure types reach a single break, so they add no tabs for
                    // this device.
                    case EnclosureType.HOMEWORKSLIGHTSERIES:
                    case EnclosureType.WALLSTATIONSERIES:
                    case EnclosureType.QUANTUMEQUIPMENTRACK:
                    case EnclosureType.RETROFITDIMMERSERIES:
                    case EnclosureType.RETROFITSWITCHSERIES:
                    case EnclosureType.SWITCHCONTROLLERSERIES:
                    case EnclosureType.ARCHITECTURALHOMEWORKSSWITCH:
                    case EnclosureType.POWPAK:
                    case EnclosureType.HOMELIGHTING:
                    case EnclosureType.INTEGRATIONCTLENCLOSURE:
                    case EnclosureType.ELECTRONICLOADPANEL:
                    case EnclosureType.ELECTRICLOADPANEL:
                    case EnclosureType.HOMEWORKSILLUMINATIONDIMMER:
                    case EnclosureType.POWPAKSYSTEM:
                    case EnclosureType.HOMEWORKSQUANTUM:
                    case EnclosureType.PHANTOMESN:
                    case EnclosureType.HomeWorksQS:
                    case EnclosureType.DIGITALINTERFACECOMBINERWITHOPENLOOP:
                    case EnclosureType.DIGITALINTERFACECOMBINERWITHCLOSEDLOOP:
                    case EnclosureType.MotorizedAssembly:
                    case EnclosureType.DRYCONTACTSERIES:
                    case EnclosureType.ALTERNATELABELEDKEYPAD:
                    case EnclosureType.INDUCTIVELOOPDETECTORSERIES:
                    case EnclosureType.WATTSTOPPOWERPACKSERIES:
                    case EnclosureType.HomeWorksQSVista:
                    case EnclosureType.HOMEWORKSWINDOWSYSTEM:
                    case EnclosureType.HOMEWORKSKEYPADSERIES:
                    case EnclosureType.HOMEWORKSINTERFACESERIES:
                        break;
                    case EnclosureType.DEVICEENCLOSURE:
                        // Device enclosures are decided by the device's own EnclosureDeviceType,
                        // read from EnclosureDeviceInfo rather than from the enclosure type.
                        switch (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                        {
                            case EnclosureDeviceType.HOMEWORKSESN:
                                // DALI-class ESN devices use the non-US helper, which adds nothing
                                // inside a communication gateway. Other ESN devices always get
                                // OutputLoop1, OutputLoop2 and Input.
                                if (device.ModelInfo.EnclosureDeviceInfo.DeviceClassType.IsHomeWorksDali())
                                {
                                    AddOptionsListForESNEcoNonUS(optionTypes, device);
                                }
                                else
                                {
                                    this.AddOptionToList(optionTypes, InputOutputOptionType.OutputLoop1);
                                    this.AddOptionToList(optionTypes, InputOutputOptionType.OutputLoop2);
                                    this.AddOptionToList(optionTypes, InputOutputOptionType.Input);
                                }
                                break;
                            // These device types get the Loop1 and Loop2 tabs instead of the
                            // OutputLoop tabs used for ESN devices.
                            case EnclosureDeviceType.HOMEWORKSDECORA:
                            case EnclosureDeviceType.LOUVOLITETQR:
                                this.AddOptionToList(optionTypes, InputOutputOptionType.Loop1);
                                this.AddOptionToList(optionTypes, InputOutputOptionType.Loop2);
                                this.AddOptionToList(optionTypes, InputOutputOptionType.Input);
                                break;
                            case EnclosureDeviceType.HOMEWORKSESNECO:
                                AddOptionsListForESNEco(optionTypes, device);
                                break;
                            case EnclosureDeviceType.HOMEWORKSESNECOAUSTRALIANEURO:
                                AddOptionsListForESNEcoNonUS(optionTypes, device);
                                break;
                            case EnclosureDeviceType.HELLAR0:
                                this.AddOptionToList(optionTypes, InputOutputOptionType.SwitchLegOutput);
                                break;
                            // In Quantum, stand-alone or MyRoom products these devices get only
                            // SwitchLegOutput. Elsewhere they get the default SwitchLegOutput and
                            // Input pair, unless the enclosure appearance is one of the panel kits
                            // that CanAddDefaultOptionType rejects.
                            case EnclosureDeviceType.LPMEPOSTBOX:
                            case EnclosureDeviceType.LPMEPOSTPANEL:
                                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                                {
                                    this.AddOptionToList(optionTypes, InputOutputOptionType.SwitchLegOutput);
                                }
                                else if (CanAddDefaultOptionType(enclosure))
                                {
                                    this.AddDefaultOptionTypes(optionTypes);
                                }
                                break;
                            // Any other device type in a device enclosure gets the default pair,
                            // subject to the same panel-kit check.
                            default:
                                if (CanAddDefaultOptionType(enclosure))
                                {
                                    this.AddDefaultOptionTypes(optionTypes);
                                }
                                break;
                        }
                        break;
                    case EnclosureType.ARCHITECTURALWALLSTATION:
                    case EnclosureType.HARDIN4UP:
                    case EnclosureType.HARDIN3UP:
                    case EnclosureType.VERBUS:
                        // The shade tab is added only for a cellular power supply, or for a dimmed
                        // power supply whose enclosure is not RadioPowrSav. Every other device in
                        // these enclosures adds nothing.
                        if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsCellularPowerSupply() ||
                            (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DIMMEDPOWERSUPPLY && enclosure.EnclosureType != EnclosureType.RadioPowrSav))
                        {
                            this.AddOptionToList(optionTypes, InputOutputOptionType.ShadeOutput);
                            break;
                        }
                        break;
                    case EnclosureType.HARDINOEM:
                    case EnclosureType.HARDINHOTEL:
                        // Only a QWIKWIRECOVER device adds the shade tab. Other devices in these
                        // enclosures add nothing.
                        if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QWIKWIRECOVER)
                        {
                            this.AddOptionToList(optionTypes, InputOutputOptionType.ShadeOutput);
                        }
                        break;
                    case EnclosureType.RADIORADIMMER:
                    case EnclosureType.RADIOSWITCH:
                    case EnclosureType.BATHROOMDIMMER:
                        // DeviceName goes in first place only for a SEETOUCHKEYPADWITHLCD device
                        // in a modular panel. The cast expects the parent to be an
                        // EnclosureModelView.
                        if ((device.ModelInfo.EnclosureDeviceInfo != null) && (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SEETOUCHKEYPADWITHLCD) && ((EnclosureModelView)device.ParentModelView).IsModularPanel)
                        {
                            this.AddOptionToListAtIndex(0, optionTypes, InputOutputOptionType.DeviceName);
                        }
                        break;
                    case EnclosureType.Desktop:
                    case EnclosureType.HOMEWORKSQUANTUMSHADESYSTEM:
                    case EnclosureType.HOMEWORKSQUANTUMLOWVOLTAGESHADESYSTEM:
                        // These enclosures always put DeviceName first, ahead of anything already
                        // in the list.
                        this.AddOptionToListAtIndex(0, optionTypes, InputOutputOptionType.DeviceName);
                        break;
                    case EnclosureType.PHANTOMDMX:
                        // Example with an empty list in a modular panel: DMXSwitchLegOutput is
                        // appended, then DeviceName is inserted in front, giving [DeviceName,
                        // DMXSwitchLegOutput].
                        this.AddOptionToList(optionTypes, InputOutputOptionType.DMXSwitchLegOutput);
                        if (((EnclosureModelView)device.ParentModelView).IsModularPanel)
                        {
                            this.AddOptionToListAtIndex(0, optionTypes, InputOutputOptionType.DeviceName);
                        }
                        break;
                    case EnclosureType.PHANTOMPOWERINTERFACE:
                        this.AddOptionToList(optionTypes, InputOutputOptionType.PhantomHVACZoneOutput);
                        break;
                    case EnclosureType.HVAC:
                        this.AddOptionToList(optionTypes, InputOutputOptionType.PhantomHVACZoneOutput);
                        // The device is cast to ThirdPartyDeviceModelView. The controller settings
                        // tab follows the zone tab only when the device's communication mode is
                        // not SerialRtu and DoesNotRequireServerSettingsModel is false.
                        if ((((ThirdPartyDeviceModelView)device).CommunicationMode != Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.CommunicationMode.SerialRtu) && !((ThirdPartyDeviceModelView)device).DoesNotRequireServerSettingsModel)
                        {
                            this.AddOptionToList(optionTypes, InputOutputOptionType.ThirdPartyControllerSettings);
                        }
                        break;
                    case EnclosureType.HOMEWORKSQSPOWERSENSING:
                    case EnclosureType.TelneriaEli:
                        this.AddOptionToList(optionTypes, InputOutputOptionType.PowerPanelOutput);
                        break;
                    case EnclosureType.QUANTUMQED:
                        this.AddOptionToList(optionTypes, InputOutputOptionType.QedShade);
                        break;
                    case EnclosureType.IPBridgeCommunication:
                        EnclosureDeviceModelView enclosureDeviceModelView = device as EnclosureDeviceModelView;
                        // When every condition here holds, this case adds no tabs. The device must
                        // sit in an LPMEPOST enclosure, have a live master link of type
                        // EnclosureSlot12, and its first button group must carry the template
                        // fetched by Fetch(70).
                        if (enclosureDeviceModelView != null
                            && enclosureDeviceModelView.EnclosureModelView != null
                            && enclosureDeviceModelView.EnclosureModelView.EnclosureDeviceInfo != null
                            && enclosureDeviceModelView.EnclosureModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LPMEPOST
                            && enclosureDeviceModelView.LinkToCommunicationsMasterDevice != null
                            && enclosureDeviceModelView.LinkToCommunicationsMasterDevice.IsDeleted == false
                            && enclosureDeviceModelView.LinkToCommunicationsMasterDevice.LinkType == LinkType.EnclosureSlot12
                            && enclosureDeviceModelView.ChildButtonGroupModelViewCollection.Count > 0
                            && enclosureDeviceModelView.ChildButtonGroupModelViewCollection[0].StandAloneQSTemplateButtonGroupInfo == StandAloneQSTemplateButtonGroupInfo.Fetch(70))
                        {
                            break;
                        }

                        // Otherwise an LPMEPOST device in a modular panel gets DeviceName in first
                        // place. SwitchLegOutput is always appended after it.
                        if (enclosureDeviceModelView != null && enclosureDeviceModelView.EnclosureDeviceInfo != null && enclosureDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LPMEPOST && ((EnclosureModelView)enclosureDeviceModelView.ParentModelView).IsModularPanel)
                        {
                            this.AddOptionToListAtIndex(0, optionTypes, InputOutputOptionType.DeviceName);
                        }

                        this.AddOptionToList(optionTypes, InputOutputOptionType.SwitchLegOutput);
                        // Input is added only when both the product-type check and the gateway
                        // enclosure type hold.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && ((EnclosureModelView)device.ParentModelView).EnclosureType == EnclosureType.HomeWorksOrHomeLinkCommunicationGateway)
                        {
                            this.AddOptionToList(optionTypes, InputOutputOptionType.Input);
                        }
                        break;
                    case EnclosureType.DALISWITCHCONTROLLER:
                        this.AddOptionToList(optionTypes, InputOutputOptionType.Input);
                        break;
                    case EnclosureType.PodiumSwitcherController:
                        this.AddOptionToList(optionTypes, InputOutputOptionType.SwitchLegOutput);
                        break;
                    case EnclosureType.LEVEE:
                        this.AddOptionToList(optionTypes, InputOutputOptionType.SwitchLegOutput);
                        break;
                    case EnclosureType.HouzeenStarSevenController:
                        this.AddOptionToList(optionTypes, InputOutputOptionType.SwitchLegOutput);
                        break;
                    case EnclosureType.INTEGRATORMODULE:
                        // When IsInputTabAvailableForHighVoltageControlerEnclosure is true, only
                        // SwitchLegOutput is added. When it is false, Input is added as well.
                        if (GulliverConfiguration.Instance.ProductType.IsInputTabAvailableForHighVoltageControlerEnclosure())
                        {
                            this.AddOptionToList(optionTypes, InputOutputOptionType.SwitchLegOutput);
                        }
                        else
                        {
                            this.AddOptionToList(optionTypes, InputOutputOptionType.SwitchLegOutput);
                            this.AddOptionToList(optionTypes, InputOutputOptionType.Input);
                        }
                        break;
                    case EnclosureType.ALEXANDRIACONTROLLERSWITCH:
                        this.AddOptionToList(optionTypes, InputOutputOptionType.Input);
                        break;
                    default:
                        // Every enclosure type not named above gets the default SwitchLegOutput
                        // and Input pair.
                        this.AddOptionToList(optionTypes, InputOutputOptionType.SwitchLegOutput);
                        this.AddOptionToList(optionTypes, InputOutputOptionType.Input);
                        break;
                }
            }
            else
            {
                //if here then the EnclosureInfo is null
                if (null != enclosure && enclosure.EnclosureType.IsAPowerPanel())
                {
                    this.AddOptionToList(optionTypes, InputOutputOptionType.PowerPanelOutput);
                }
                else if (null != enclosure &&
                    enclosure.EnclosureType == EnclosureType.INTEGRATORMODULE &&
                    !GulliverConfiguration.Instance.ProductType.IsInputTabAvailableForHighVoltageControlerEnclosure())
                {
                    this.AddOptionToList(optionTypes, InputOutputOptionType.PowerPanelOutput);
                }
                else if (null != enclosure &&
                            enclosure.EnclosureType == EnclosureType.INTEGRATORMODULE &&
                            ModelAppearanceType.PNLKits.INTEGRATORMODULEENUM_24STATION.Equals(enclosure.ModelAppearance))
                {
                    this.AddOptionToList(optionTypes, InputOutputOptionType.SwitchLegOutput);
                }
                else if (null != enclosure && CanAddDefaultOptionType(enclosure))
                {
                    this.AddDefaultOptionTypes(optionTypes);
                }
            }
        }

        /// <summary>
        /// Returns false when the enclosure's ModelAppearance equals any of the listed panel kits,
        /// and true otherwise. It reads ModelAppearance directly, so the argument must not be null.
        /// </summary>
        private static bool CanAddDefaultOptionType(EnclosureModelView enclosureMV)
        {
            return !(ModelAppearanceType.PNLKits.FarpointPanel.Equals(enclosureMV.ModelAppearance)
            || ModelAppearanceType.PNLKits.EveryenPanel.Equals(enclosureMV.ModelAppearance)
            || ModelAppearanceType.PNLKits.TimerPanel.Equals(enclosureMV.ModelAppearance)
            || ModelAppearanceType.PNLKits.FortyEightChannelDinRailPowerPanel.Equals(enclosureMV.ModelAppearance)
            || ModelAppearanceType.PNLKits.YaleDinRailPanel.Equals(enclosureMV.ModelAppearance)
            || ModelAppearanceType.PNLKits.TwentyFourChannelDinRailPowerPanel.Equals(enclosureMV.ModelAppearance)
            || ModelAppearanceType.PNLKits.ThirtySixChannelDinRailPowerPanel.Equals(enclosureMV.ModelAppearance)
            || ModelAppearanceType.PNLKits.TwelveChannelDinRailPowerPanel.Equals(enclosureMV.ModelAppearance)
            || ModelAppearanceType.PNLKits.SixtyChannelDinRailPowerPanel.Equals(enclosureMV.ModelAppearance)
            );
        }

        /// <summary>
        /// Protected and virtual, so a derived view model can change these tabs. The cast expects
        /// the parent to be an EnclosureModelView. Inside a communication gateway it adds nothing.
        /// </summary>
        protected virtual void AddOptionsListForESNEcoNonUS(IList<InputOutputOptionType> optionTypes,
                DeviceModelViewBase device)
        {
            if (((EnclosureModelView)device.ParentModelView).EnclosureType != EnclosureType.HomeWorksOrHomeLinkCommunicationGateway)
            {
                this.AddOptionToList(optionTypes, InputOutputOptionType.OutputLoop1);
                this.AddOptionToList(optionTypes, InputOutputOptionType.OutputLoop2);
                this.AddOptionToList(optionTypes, InputOutputOptionType.Input);
            }
        }
        /// <summary>
        /// The link node count chooses the loop tabs. For example, 4 nodes give [Loop1, Loop2,
        /// Input] on an empty list, while 3 or fewer give [Loop1, Input]. Input is always appended
        /// last.
        /// </summary>
        protected void AddOptionsListForESNEco(IList<InputOutputOptionType> optionTypes,
                DeviceModelViewBase device)
        {
            if (device.LinkNodeModelViewCollection.Count > 3)
            {
                this.AddOptionToList(optionTypes, InputOutputOptionType.Loop1);
                this.AddOptionToList(optionTypes, InputOutputOptionType.Loop2);
            }
            else
            {
                this.AddOptionToList(optionTypes, InputOutputOptionType.Loop1);
            }
            this.AddOptionToList(optionTypes, InputOutputOptionType.Input);
        }

        /// <summary>
        /// The SwitchLegOutput then Input pair used by several branches when no more specific rule
        /// applies.
        /// </summary>
        private void AddDefaultOptionTypes(IList<InputOutputOptionType> optionTypes)
        {
            this.AddOptionToList(optionTypes, InputOutputOptionType.SwitchLegOutput);
            this.AddOptionToList(optionTypes, InputOutputOptionType.Input);
        }

        /// <summary>
        /// Appends only when the option is absent, so each option appears at most once and stays
        /// where it was first added.
        /// </summary>
        private void AddOptionToList(IList<InputOutputOptionType> optionTypes,
            InputOutputOptionType optionType)
        {
            if (!optionTypes.Contains(optionType))
            {
                optionTypes.Add(optionType);
            }
        }
        /// <summary>
        /// Inserts only when the option is absent. An option already present keeps its position
        /// instead of moving to the index. Index must lie between 0 and the list's count. Example:
        /// index 0 on [SwitchLegOutput] with DeviceName gives [DeviceName, SwitchLegOutput].
        /// </summary>
        private void AddOptionToListAtIndex(int index, IList<InputOutputOptionType> optionTypes,
                InputOutputOptionType optionType)
        {
            if (!optionTypes.Contains(optionType))
            {
                optionTypes.Insert(index, optionType);
            }
        }

        /// <summary>
        /// Starts from the enclosure-level options returned by GetInputOutputOptions. It then looks
        /// at the enclosure's devices for the listed module device types, and hands the resulting
        /// list to UpdateVisibleColumns.
        /// </summary>
        private void UpdateVisibleColumnsDictionary(EnclosureModelView enclosureModelView)
        {
            List<InputOutputOptionType> optionTypes = new List<InputOutputOptionType>();
            optionTypes.AddRange(this.GetInputOutputOptions(enclosureModelView));
            foreach (var device in enclosureModelView.DeviceModelViewCollection)
            {
                // Devices without EnclosureDeviceInfo are skipped, and the scan goes on to the
                // next device.
                if (device.EnclosureDeviceInfo != null)
                {
                    if ((device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HAROW) ||
                        (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LPMEPOST) ||
                        (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CLMR4R6) ||
                        (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HOMEWORKSLIGHTBMODULE) ||
                        (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HOMEWORKSDECORAMODULE) ||
                        (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HOMEWORKSESNECOMODULE) ||
                        (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HELLAR0MODULE))
                    {
                        // For the first matching module device, Input is appended only when the
                        // enclosure already has an accessor of type Input.
                        if (enclosureModelView.Accessors.FirstOrDefault(accessor => accessor.Type == InputOutputOptionType.Input) != null)
                        {
                            optionTypes.Add(InputOutputOptionType.Input);
                        }
                        // The loop stops at the first matching module device whether or not Input
                        // was added. This step therefore appends Input at most once.
                        break;
                    }
                }
            }

            this.UpdateVisibleColumns(optionTypes);
        }

        /// <summary>
        /// Can assign sensor to wired devices or not.
        /// </summary>
        /// <param name="wiredDevicePlaceholder">WiredDevicePlaceholder object.</param>
        /// <returns>Boolean (true/false).</returns>
        private static bool CanAssignSensor(WiredDevicePlaceholder wiredDevicePlaceholder)
        {
            // Starts as true. A null placeholder gives false. A contact-closure input connection
            // gives true only when it is not a security CCI. Any other connection type, including
            // none, leaves the result true.
            bool canAssignSensor = true;

            if (wiredDevicePlaceholder == null)
            {
                canAssignSensor = false;
            }
            else if (wiredDevicePlaceholder != null && wiredDevicePlaceholder.SensorConnectionModelViewBase is ContactClosureInputSensorConnectionModelView)
            {
                canAssignSensor = !((ContactClosureInputSensorConnectionModelView)wiredDevicePlaceholder.SensorConnectionModelViewBase).IsSecurityCCI;
            }

            return canAssignSensor;
        }
        #endregion Methods
    }
}
