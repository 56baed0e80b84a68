/*
 * Wraps an enclosure device that acts as a shade power panel in the one-line diagram, and works
 * out its position, display name and model number string when it is constructed. Its power supply
 * outputs are built lazily on the first read. The build walks the TLink tree under the panel's
 * node, or, when there is no node, the wireless shade devices drawn from the enclosure's outputs.
 * Each output is wrapped together with the one-line items it powers. That first read also sets
 * PowerSupplyAssignedTo on the items it finds to this panel, so reading OneLinePowerSupplyOutputs
 * changes other diagram items as well.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineShadePowerPanel : OneLineDevice, IOneLineShadePowerPanel
    {
        /// <summary>
        /// Source device for the lazy output build. It is set to null once the outputs exist, so it
        /// can be used only until the first read of OneLinePowerSupplyOutputs.
        /// </summary>
        private EnclosureDevice enclosureDevice;
        /// <summary>
        /// Stays null until OneLinePowerSupplyOutputs is first read. After that the built list is
        /// cached and never rebuilt.
        /// </summary>
        private System.Collections.Generic.List<IOneLinePowerSupplyOutput> oneLinePowerSupplyOutputs;

        /// <summary>
        /// May be null. When set, its ChildTLinkNodes replace the link's devices as the pool
        /// searched for existing one-line items.
        /// </summary>
        private readonly IOneLineTLink tLinkConnectedTo;
        /// <summary>
        /// Zero-based. Model number strings print Position + 1, so position 0 shows as 1.
        /// </summary>
        public uint Position { get; private set; }

        #region Constructor
        public OneLineShadePowerPanel(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink,
            IOneLineLink link, IOneLineTLink tLinkConnectedTo) :
            base(OneLineItemType.ShadePowerPanel, positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {
            // The cast throws InvalidCastException unless the device's parent is an Enclosure, so
            // the constructor requires one.
            Belridor.Gulliver.DomainObjects.Enclosure belridorParentEnclosure = ((Belridor.Gulliver.DomainObjects.Enclosure)enclosureDevice.BelridorParent);
            Position = enclosureDevice.Position;
            DisplayName = enclosureDevice.RemoteAreaControllableName;
            // True only for the QS_SHADE_PWR_PNL enclosure type. IsNeedToCompose depends on this
            // flag.
            IsShadePowerPanelOfQP4 = belridorParentEnclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QS_SHADE_PWR_PNL;
            this.enclosureDevice = enclosureDevice;
            this.tLinkConnectedTo = tLinkConnectedTo;

            (Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo moduleModelInfo, uint count) = ReportUtilities.GetPowerSupplyModuleCount(enclosureDevice);

            // A module with a count wins. For example, a count of 2 formats the module's base
            // model, 2, the device name, Position + 1 and the enclosure model into one string.
            if (moduleModelInfo != null && count > 0)
            {
                ModelNumber = VisualIdManager.GetManager().GetString(I18NStringKey.PStr_ManufacturingModel, ReportUtilities.ReportCultureInfo, moduleModelInfo.BelridorModelNumberBase, count, enclosureDevice.Name, Position + 1, belridorParentEnclosure.BelridorModelNumber);
            }
            else
            {
                // When the enclosure holds several devices, the device name and position are added
                // to the enclosure model so the devices can be told apart.
                if (belridorParentEnclosure.ObservableEnclosureDevices.Count > 1)
                {
                    ModelNumber = VisualIdManager.GetManager().GetString(I18NStringKey.PStr_ManufacturingModelEnclosureShade, ReportUtilities.ReportCultureInfo, enclosureDevice.Name, Position + 1, belridorParentEnclosure.BelridorModelNumber);
                }
                else
                {
                    // A lone device in its enclosure simply shows the enclosure model.
                    ModelNumber = belridorParentEnclosure.BelridorModelNumber;
                }
            }
        }
        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Gets one line power supply output wrapper objects.
        /// </summary>
        public ReadOnlyCollection<IOneLinePowerSupplyOutput> OneLinePowerSupplyOutputs
        {
            get
            {
                if (oneLinePowerSupplyOutputs == null)
                {
                    oneLinePowerSupplyOutputs = new System.Collections.Generic.List<IOneLinePowerSupplyOutput>();
                    try
                    {
                    // deviceNumber starts at 1 and grows only when a new shade wrapper is created.
                    // outputNumber starts at 0 and grows once per output entry.
                    int deviceNumber = 1;
                    int outputNumber = 0;
                    TLinkNode tLinkNode = TLinkNode.GetTLinkNodeOfDevice(enclosureDevice);

                    // Pool of already-built one-line items in which non-shade devices are looked
                    // up instead of being wrapped again.
                    ReadOnlyCollection<IOneLineItem> deviceList = tLinkConnectedTo?.ChildTLinkNodes ?? this.Link.Devices;

                    // If the panel has a TLink node, the wired outputs are built. Otherwise the
                    // wireless path below runs.
                    if (tLinkNode != null)
                    {
                        //Get the PowerSupplyOutput Port(of the enclosure device) to which QS Shade devices are connected to either via ethernet interface module or TLink.
                        foreach (PowerSupplyTLink powerSupplyTLink in tLinkNode.ObservableChildTLinks)
                        {
                            PowerSupplyOutput powerSupplyOutput = powerSupplyTLink.PowerSupplyOutput;
                            System.Collections.Generic.List<IOneLineItem> oneLineDeviceList = new System.Collections.Generic.List<IOneLineItem>();
                            powerSupplyOutput.GetAssignedPowerDrawnDevices();
                            //Going down the TLink, get the child enclosure devices of the enclosure device which has PSO as child.
                            foreach (TLinkNode childTLinkNode in powerSupplyTLink.ObservableChildTLinkNodes.Where(node => node.IsTLinkNodeVisible))
                            {
                                // Only visible child nodes reach this point. A node with no
                                // associated device takes the lookup branch further down instead.
                                DomainDeviceBase deviceOnPowerSupply = childTLinkNode.GetAssociatedDevice();//Shades Connected to the Power Supply and Control station

                                if (deviceOnPowerSupply != null)
                                {
                                    // Shade enclosure devices get a fresh OneLineShade numbered by
                                    // deviceNumber. All other devices are matched against items
                                    // that already exist in the pool.
                                    if (deviceOnPowerSupply.ModelInfo.EnclosureDeviceInfo != null &&
                                        deviceOnPowerSupply.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsShadeEnclosureDevice())
                                    {
                                        IOneLineShade oneLineShade = new OneLineShade((EnclosureDevice)deviceOnPowerSupply,
                                            deviceNumber, this);
                                        // Set the assigned power supply output devices for the one line shade device.
                                        oneLineShade.PowerSupplyAssignedTo = this;
                                        //Add the one line representation of the device.
                                        oneLineDeviceList.Add(oneLineShade);
                                        deviceNumber += 1;
                                    }
                                    else
                                    {
                                        //Set the power supply assigned to property.
                                        IOneLineItem powerDrawnDevice;
                                        // A control station device lives inside a one-line control
                                        // station. The code therefore finds the station that holds
                                        // an active member with this Id and marks that member, not
                                        // the station.
                                        if (deviceOnPowerSupply is ControlStationDevice)
                                        {
                                            powerDrawnDevice = deviceList.FirstOrDefault(oneLineDevice => oneLineDevice.OneLineItemType == OneLineItemType.ControlStation &&
                                                ((IOneLineControlStation)oneLineDevice).ControlStationDevices.Any(csd => csd.ID == deviceOnPowerSupply.Id && csd.IsActive));

                                            if (powerDrawnDevice is IOneLineControlStation controlStation)
                                            {
                                                // The FirstOrDefault above has already matched a
                                                // member with this Id, so First finds at least one
                                                // match here.
                                                controlStation.ControlStationDevices.First(csd => csd.ID == deviceOnPowerSupply.Id).PowerSupplyAssignedTo = this;
                                            }
                                        }
                                        else
                                        {
                                            // Any other device is matched directly by ID.
                                            powerDrawnDevice = deviceList.FirstOrDefault(oneLineDevice => oneLineDevice.ID == deviceOnPowerSupply.Id);

                                            if (powerDrawnDevice != null)
                                            {
                                                powerDrawnDevice.PowerSupplyAssignedTo = this;
                                            }
                                        }

                                        // A device with no matching item in the pool is left out
                                        // of this output's list.
                                        if (powerDrawnDevice != null)
                                        {
                                            oneLineDeviceList.Add(powerDrawnDevice);
                                        }
                                    }
                                }
                                else if (childTLinkNode.GetAssociatedDevice() is null)
                                {
                                    //To handle Finish for Lenses devices.
                                    if (childTLinkNode.ObservableChildTLinks[Constants.Zero].GetChildTLinkNodes()
                                        .Count(ln => ln.IsTLinkNodeVisible) == Constants.One)
                                    {
                                        // When exactly one visible grandchild node exists, its
                                        // device is matched by that device's parent Id or its own
                                        // Id. Items already in the list are skipped so the same
                                        // item is not added twice. First throws
                                        // InvalidOperationException if nothing matches.
                                        DomainDeviceBase dimmerDevice = childTLinkNode.ObservableChildTLinks[Constants.Zero].GetChildTLinkNodes()[Constants.Zero].GetAssociatedDevice();
                                        oneLineDeviceList.Add(deviceList.First(oneLineItem =>
                                            (oneLineItem.ID == dimmerDevice?.BelridorParent?.Id
                                             || oneLineItem.ID == dimmerDevice?.Id)
                                            && !oneLineDeviceList.Contains(oneLineItem)));
                                    }
                                    else
                                    {
                                        // Otherwise the item whose ID equals the first child
                                        // TLink's Id is used. Both the indexer and First throw if
                                        // that TLink or item is missing.
                                        oneLineDeviceList.Add(deviceList.First(oneLineItem =>
                                            oneLineItem.ID == childTLinkNode.ObservableChildTLinks[0].Id));
                                    }

                                }
                            }

                            // Each TLink becomes one output whose index is outputNumber, so the
                            // third TLink gets 2.
                            IOneLinePowerSupplyOutput oneLinePowerSupplyOutput = new OneLinePowerSupplyOutput(powerSupplyOutput,
                                 oneLineDeviceList, outputNumber, this);
                            oneLinePowerSupplyOutputs.Add(oneLinePowerSupplyOutput);
                            outputNumber += 1;
                        }
                    }
                    else // Handling ethernet interface widget(s) connected to Enclosure.
                    {
                        // Outputs whose assigned-device list is null are skipped. Every wireless
                        // shade on any remaining output becomes its own output entry.
                        foreach (DomainDeviceBase wirelessshadedevice in enclosureDevice.ObservablePowerSupplyOutputs.Where(pso => pso.GetAssignedPowerDrawnDevices() != null)
                            .SelectMany(pso => pso.GetAssignedPowerDrawnDevices()).Where(device => device.IsWirelessShadeDevice()))
                        {
                            // Each wireless shade is the only device shown on its output, so it is
                            // placed as OnlyDeviceOnLink.
                            IOneLineDevice oneLineWirelessShade = new OneLineWirelessShade(OneLineItemType.Shade, deviceNumber, DevicePositionOnLink.OnlyDeviceOnLink, (EnclosureDevice)wirelessshadedevice, Link);
                            oneLineWirelessShade.PowerSupplyAssignedTo = this;
                            // This wrapper is given the enclosure device rather than a
                            // PowerSupplyOutput. Because there is one entry per shade,
                            // outputNumber and deviceNumber advance together.
                            IOneLinePowerSupplyOutput oneLinePowerSupplyOutput = new OneLinePowerSupplyOutput(enclosureDevice,
                                new System.Collections.Generic.List<IOneLineItem> { oneLineWirelessShade }
                                , outputNumber, this);
                            oneLinePowerSupplyOutputs.Add(oneLinePowerSupplyOutput);
                            outputNumber += 1;
                            deviceNumber += 1;
                        }
                    }
                    }
                    catch
                    {
                        oneLinePowerSupplyOutputs = null;
                        throw;
                    }
                    // The list is no longer null at this point, so the build block never runs
                    // again and the cleared field is never read afterwards.
                    enclosureDevice = null;
                }
                // Each call returns a new read-only view over the same cached list.
                return oneLinePowerSupplyOutputs.AsReadOnly();
            }
        }

        public bool IsShadePowerPanelOfQP4 { get; private set; }

        public override bool IsNeedToCompose
        {
            // QS shade power panels of QP4 are not composed. Every other panel is.
            get { return !IsShadePowerPanelOfQP4; }
        }


        #endregion Public Properties
    }
}
