/*
 * Wraps one LinkNode domain object for the UI. It exposes the node's address, link type and
 * derived bus and interface numbers, and mirrors collections and counters owned by the
 * LinkModelView the node is assigned to. Several link-dependent collections are fetched lazily
 * from LinkAssignedTo on first read and reset to null when the node is unassigned, so the next
 * read pulls them from the new link. DomainObject_PropertyChanged and
 * LinkAssignedTo_PropertyChanged turn domain and link notifications into this view-model's own
 * change events. Firmware-upgrade and DALI-extraction selections spread to children and parents,
 * and a parent becomes null when its children disagree.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// The IParentModelViewType list names the device, lamp and processor model views that can own
    /// a link node. Properties below cast ParentModelView to whichever of these they need, such as
    /// ProcessorModelView, EnclosureDeviceModelView or SmartLampModelView.
    /// </summary>
    public class LinkNodeModelView : RuntimeDomainObjectModelViewBase, IFirmwareUpgradeSupport, IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>
        , IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>,
        IParentModelViewType<LoadControlStationDeviceModelView, LoadControlStationDevice>,
        IParentModelViewType<ReceptacleControlStationDeviceModelView, ReceptacleControlStationDevice>,
        IParentModelViewType<DynamicKeypadModelView, DynamicKeypad>,
        IParentModelViewType<DMXControlStationDeviceModelView, DMXControlStationDevice>,
        IParentModelViewType<SliderControlStationDeviceModelView, SliderControlStationDevice>,
        IParentModelViewType<ControlStationDeviceModelView, PhantomKeypad>, IParentModelViewType<ProcessorModelView, Processor>, IParentModelViewType<ThirdPartyDeviceModelView, ThirdPartyDevice>, IParentModelViewType<SmartLampModelView, SmartLamp>
    {
        #region "Variables"
        /// <summary>
        /// Cached device nodes of the assigned link. DeviceNodesOnAssignedLink fills it on first
        /// read and it is cleared when the node is unassigned.
        /// </summary>
        ObservableCollection<LinkNodeModelView> deviceNodesOnAssignedLink;
        /// <summary>
        /// Cached zone nodes of the assigned link. It is filled lazily and cleared when the node is
        /// unassigned.
        /// </summary>
        ObservableCollection<ZoneModelView> zoneNodesOnAssignedLink;
        AssignedAndNotInDatabaseDeviceModelViewCollection devicesAssignedAndNotInDatabase;
        /// <summary>
        /// Tri-state selection flags. They start as null and take true or false once set. The
        /// setters also pass the value to the parent processor and to the project's link-type
        /// dictionary.
        /// </summary>
        bool? isFirmwareUpgradeRequested = null;
        bool? isDeviceFirmwareUpgradeRequested = null;
        /// <summary>
        /// Per-device-type counts on the assigned link, cached lazily.
        /// LinkAssignedTo_PropertyChanged re-raises their change events when the link's
        /// dictionaries change.
        /// </summary>
        ObservableDictionary<DeviceTypesForActivationSummary, int> deviceTypeDictionaryOnAssignedLink;
        ObservableDictionary<DeviceTypesForActivationSummary, int> activatedDeviceTypeDictionaryOnAssignedLink;
        PowerSupplyLinkAssociationModelViewCollection powerSupplyLinkAssociationsOnAssignedLink;


        #endregion

        #region "Properties"
        /// <summary>
        /// Only QUANTUMLAMP nodes get a name; every other link type returns an empty string. For
        /// example, with info number 3 the ballast part is the localized Ballast text, a space and
        /// 3, which is then formatted together with the link type name.
        /// </summary>
        public string LinkName
        {
            get
            {
                // Device Node doesn't have Link Name
                if (LinkNode.LinkType == LinkType.QUANTUMLAMP)
                {
                    string ballastNumber = VisualIdManager.GetManager().GetString(I18NStringKey.Ballast);
                    // Convert.ToByte throws OverflowException when the info number is outside 0 to
                    // 255.
                    ballastNumber = ballastNumber + " " + Convert.ToByte(LinkNode.LinkNodeInfo.LinkNodeInfoNumber);

                    return VisualIdManager.GetManager().GetString(I18NStringKey.LinkIDForBallast, ballastNumber, LinkNode.LinkType.ToString());
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The setter never writes directly. It goes through SetNewAddressAvailable, which ignores
        /// the change unless both the old and new address are non-null and differ. Assigning null
        /// here therefore never clears the address; ChangeAddressOnLink(null) does that.
        /// </summary>
        public uint? AddressOnLink
        {
            get { return LinkNode.AddressOnLink; }
            set
            {
                SetNewAddressAvailable(LinkNode.AddressOnLink, value);
            }
        }

        private void SetNewAddressAvailable(uint? oldAddress, uint? newAddress)
        {
            if (oldAddress.HasValue && newAddress.HasValue && oldAddress.GetValueOrDefault() != newAddress.GetValueOrDefault())
            {
                // Only Quantum, stand-alone and myRoom products swap with a node that already
                // holds the target address. Other products just overwrite, which can leave two
                // nodes on one address.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    // Example: old 5, new 7. If another node holds 7, this node is first set to
                    // null, the other node takes 5, and then the line below gives this node 7.
                    SwapAddressIfAlreadyAssigned(oldAddress, newAddress);
                }

                ChangeAddressOnLink(newAddress);
            }
        }

        private void SwapAddressIfAlreadyAssigned(uint? oldAddress, uint? newAddress)
        {
            // The search runs over the assigned link's device nodes. This node cannot match,
            // because its own address differs from newAddress.
            var swapLinkNode = DeviceNodesOnAssignedLink.FirstOrDefault(linkNode => linkNode.AddressOnLink == newAddress);
            if (swapLinkNode != null)
            {
                //Address ranges 1 to 240 or 256 are supported for RF only when LEAP enabled, 
                //to accommodate this assign null for address first and then assign the required address
                ChangeAddressOnLink(null);
                // The partner goes through ChangeAddressOnLink as well, so its H48
                // interface-number refresh runs too.
                swapLinkNode.ChangeAddressOnLink(oldAddress);
            }
        }

        /// <summary>
        /// Writes the address to the domain object without any range or duplicate check. It then
        /// clears cached H48 interface numbers so they are recomputed from the new address.
        /// </summary>
        public void ChangeAddressOnLink(uint? address)
        {
            LinkNode.AddressOnLink = address;
            UpdateInterfaceAddressForH48Devices();
        }

        private void UpdateInterfaceAddressForH48Devices()
        {
            // Only a HYBRIDHIGHRFLINK node affects interface numbers. Its address is what
            // GetInterfaceNumberForLinkNode turns into the interface number of H48 devices.
            if (LinkType == LinkType.HYBRIDHIGHRFLINK)
            {
                // Walks the device's sibling link nodes that own their link and collects the
                // H48-capable device nodes on those links. ToList takes a snapshot before the loop
                // writes to the nodes.
                foreach (LinkNodeModelView deviceLinkNode in DeviceModelView.LinkNodeModelViewCollection
                        .Where(deviceLinkNode => deviceLinkNode.IsLinkOwner)
                        .SelectMany(p => p.DeviceNodesOnAssignedLink)
                        .Where(p => p.IsH48LinkSupportedDevice).ToList())
                {
                    // Null means not computed. The next read of InterfaceNumber calls
                    // GetInterfaceNumberForLinkNode again and picks up the owner's new address.
                    deviceLinkNode.InterfaceNumber = null;
                }
            }
        }

        /// <summary>
        /// Lazily computed bus number. Null means not computed yet, so a null result from
        /// BusNumberForLinkNode is recomputed on every read, and setting null forces a fresh
        /// computation.
        /// </summary>
        private int? busNumber;
        public int? BusNumber
        {
            get
            {
                if (!busNumber.HasValue)
                {
                    busNumber = BusNumberForLinkNode;
                }

                return busNumber;
            }

            // The setter is private so only this class resets the cache. It raises the change
            // event only on a real change.
            private set
            {
                if (busNumber != value)
                {
                    busNumber = value;
                    OnPropertyChanged("BusNumber");
                }
            }
        }


        /// <summary>
        /// Lazily computed interface number. It follows the same null-means-recompute rule as
        /// busNumber and is reset by UpdateInterfaceAddressForH48Devices and on link reassignment.
        /// </summary>
        private int? interfaceNumber;

        public int? InterfaceNumber
        {
            get
            {
                if (!interfaceNumber.HasValue)
                {
                    interfaceNumber = GetInterfaceNumberForLinkNode();
                }

                return interfaceNumber;
            }

            private set
            {
                if (interfaceNumber != value)
                {
                    interfaceNumber = value;
                    OnPropertyChanged("InterfaceNumber");
                }
            }
        }

        public LinkNode LinkNode
        {
            // The cast assumes the wrapped domain object is a LinkNode; any other type throws
            // InvalidCastException.
            get { return (LinkNode)DomainObject; }
        }

        public byte LinkNumber
        {
            // Throws OverflowException for info numbers outside 0 to 255, the same as LinkName.
            get { return Convert.ToByte(LinkNode.LinkNodeInfo.LinkNodeInfoNumber); }
        }

        public bool IsH48Link
        {
            get { return LinkType == LinkType.HYBRIDHIGHRFLINK; }
        }

        public bool IsH48LinkSupportedDevice
        {
            get { return LinkNode.IsH48LinkSupportedDevice; }
        }
        public bool IsLinlorneRen
        {
            get
            {
                return LinkNode.IsLinlorneRen;
            }
            set
            {
                LinkNode.IsLinlorneRen = value;
            }
        }
        public bool IsLinkOwner
        {
            get { return LinkNode.LinkNodeInfo.IsLinkOwner; }
        }
        public LinkType LinkType
        {
            get { return LinkNode.LinkType; }
            // Written through SetProperty by name. The domain object's change event for "LinkType"
            // then reaches DomainObject_PropertyChanged, which refreshes the dependent flags.
            set { LinkNode.SetProperty("LinkType", value); }
        }

        public bool TakesUpAddressOnLink
        {
            get { return LinkNode.LinkNodeInfo.TakesUpAddressOnLink; }
        }

        /// <summary>
        /// Shows the one-based domain address as zero-based. A stored 1 reads as 0, and a null
        /// address stays null through lifted arithmetic.
        /// </summary>
        public uint? AddressOnLinkZeroBased
        {
            get
            {
                uint? tempValue = LinkNode.AddressOnLink;
                return tempValue - 1;
            }

            // A null value is ignored. Otherwise the value is stored plus one, so 4 is written as
            // 5, and the change event is raised only when the stored address actually changes.
            set
            {
                uint? currentAddressOnLink = LinkNode.AddressOnLink;
                if (value != null
                    && currentAddressOnLink != value + 1)
                {
                    LinkNode.AddressOnLink = value + 1;
                    OnPropertyChanged("AddressOnLinkZeroBased");
                }
            }
        }

        internal int CalculatedSortOrder
        {
            get { return LinkNode.CalculatedSortOrder; }
        }

        public bool IsRFLink
        {
            get { return LinkNode.IsRFLink; }
        }

        public bool IsCcaLink
        {
            get { return LinkNode.IsCcaLink; }
        }

        public bool IsProcessorQSLinkType
        {
            get { return LinkType.IsProcessorQSLinkType(); }
        }

        public bool IsQSOrMyRoomPlusQSLink
        {
            get
            {
                return LinkType.IsQSOrMyRoomPlusQSLink();
            }
        }
        public bool IsApplicableForVerifyDevices
        {
            get
            {
                // Verify Devices applies to link types that allow it, except LEAP-capable links
                // (Pegasus or CCA types, see IsLinkNodeSupportsLEAP).
                return LinkType.IsApplicableForVerifyDevices() && !IsLinkNodeSupportsLEAP();
            }
        }

        public bool IsLinkTypeBallast
        {
            get { return LinkType.IsLinkTypeBallast(); }
        }

        public PowerSupplyOutputModelView AssociatedPowerSupplyOutput
        {
            get
            {
                // The power supply output model view comes from ModelViewCache. It is null when
                // the domain node has no associated output.
                if (LinkNode.AssociatedPowerSupplyOutput != null)
                    return ModelViewCache.GetModelView<PowerSupplyOutputModelView>(LinkNode.AssociatedPowerSupplyOutput);

                return null;
            }
        }

        /// <summary>
        /// True or false for a direct choice. Null marks a parent whose children hold mixed
        /// selections.
        /// </summary>
        private bool? isSelectedForExtractingDaliParameter = false;

        public bool? IsSelectedForExtractingDaliParameter
        {
            get
            {
                return isSelectedForExtractingDaliParameter;
            }
            set
            {
                // A null set from the UI is turned into false, so clicking a mixed check box
                // clears it. The value is then pushed down to the children first and up to the
                // parents second.
                if (!(value != null)) value = false;
                SetIsSelectedForExtractingDaliParameterForChild(value);
                SetIsSelectedForExtractingDaliParameterForParent(value);
            }
        }

        //for all child
        internal void SetIsSelectedForExtractingDaliParameterForChild(bool? value)
        {
            // Downward pass. This node stores the value, and each matching child recurses. Ballast
            // children end the recursion because of the check below.
            isSelectedForExtractingDaliParameter = value;

            if (!IsLinkTypeBallast) //ballast doesn't have child but connected to power supply device
            {
                // On a QS or myRoom-plus-QS link owned by a processor, the children are the ESN
                // DALI devices on the link. Each of their link nodes then pushes on to its own
                // device's ballast link nodes.
                if (IsQSOrMyRoomPlusQSLink && ParentModelView is ProcessorModelView) //can have ballast as a child
                {
                    DeviceNodesOnAssignedLink.ToList().Where(deviceNode => deviceNode.DeviceModelView is DeviceModelViewBase deviceInsideLink &&
                                                                           deviceInsideLink.IsESNDALIDevice).ToList().ForEach(daliDevice =>
                                                                           {   // recursive function call
                                                                               daliDevice.SetIsSelectedForExtractingDaliParameterForChild(value);
                                                                           });
                }
                else if (DeviceModelView != null)
                {
                    //child  - for PS device - only one child is enough
                    DeviceModelView.LinkNodeModelViewCollection.Where(linkNode => linkNode.IsLinkTypeBallast).ToList().ForEach(loop =>
                    {   // recursive function call
                        loop.SetIsSelectedForExtractingDaliParameterForChild(value);
                    });
                }
            }

            RaisePropertyChangedEvent("IsSelectedForExtractingDaliParameter");
        }

        //for all parent
        private void SetIsSelectedForExtractingDaliParameterForParent(bool? value)
        {
            // Upward pass. This node stores the value, and the parent then receives either the
            // same value or null when a sibling differs.
            isSelectedForExtractingDaliParameter = value;

            if (IsLinkTypeBallast)  //can only have PS Device as a parent -  not checking that PS or not - only 1 device should there
            {
                // First requires the device to have a non-ballast link node and throws
                // InvalidOperationException otherwise.
                var psDevice = DeviceModelView.LinkNodeModelViewCollection.First(linkNode => !linkNode.IsLinkTypeBallast);

                //parent  - for PS device - any other selected child - device is not selected
                if (DeviceModelView.LinkNodeModelViewCollection.Any(loop => loop.IsLinkTypeBallast && loop != this && loop.IsSelectedForExtractingDaliParameter != value))
                {
                    psDevice.SetIsSelectedForExtractingDaliParameterForParent(null);
                }
                else
                {
                    //recursive function call
                    psDevice.SetIsSelectedForExtractingDaliParameterForParent(value);
                }
            }
            else if (IsQSOrMyRoomPlusQSLink && ParentModelView is ProcessorModelView processor)  //parent can be processor unless link assigned to device or to PS device
            {
                // The processor's siblings that count are its other link nodes whose link has an
                // ESN DALI device assigned. Any mismatch among them sends null up to the
                // processor.
                if (processor.LinkNodeModelViewCollection.Any(linkNode => linkNode != this && linkNode.LinkAssignedTo != null && linkNode.LinkAssignedTo.IsAnyESNDALIAssignedOnLink && linkNode.IsSelectedForExtractingDaliParameter != value))
                {
                    processor.SetIsSelectedForExtractingDaliParameterForParent(null);
                }
                else
                {
                    //recursive function call
                    processor.SetIsSelectedForExtractingDaliParameterForParent(value);
                }
            }
            else if (DeviceModelView != null) //parent can be PS device
            {
                // The link's owner node is the parent here. IsSelectedForExtractingDaliParameter
                // was set to value just above, so the comparison is against the new value.
                if (DeviceNodesOnAssignedLink.Any(deviceNode => deviceNode != this && deviceNode.DeviceModelView is DeviceModelViewBase psDevice &&
                                                         psDevice.IsESNDALIDevice &&
                                                         deviceNode.IsSelectedForExtractingDaliParameter != IsSelectedForExtractingDaliParameter))
                {
                    LinkAssignedTo.OwnerLinkNode.SetIsSelectedForExtractingDaliParameterForParent(null);
                }
                else
                {
                    //recursive function call
                    LinkAssignedTo.OwnerLinkNode.SetIsSelectedForExtractingDaliParameterForParent(value);
                }
            }

            RaisePropertyChangedEvent("IsSelectedForExtractingDaliParameter");
        }



        public int SortOrder
        {
            get { return DomainObject.SortOrder; }
        }

        /// <summary>
        /// Looked up through LinkModelView.GetModelView on every read. It is null while the domain
        /// node is unassigned.
        /// </summary>
        public LinkModelView LinkAssignedTo
        {
            get
            {
                if (LinkNode.LinkAssignedTo != null)
                    return LinkModelView.GetModelView(LinkNode.LinkAssignedTo);

                return null;
            }
        }

        /// <summary>
        /// Notification-aware
        /// </summary>
        public ObservableCollection<LinkNodeModelView> DeviceNodesOnAssignedLink
        {
            get
            {
                // Stays null while the node has no link. Once assigned, it keeps the link's
                // AssignedDeviceNodes until an unassignment resets the field.
                if (deviceNodesOnAssignedLink == null && LinkAssignedTo != null)
                {
                    deviceNodesOnAssignedLink = LinkAssignedTo.AssignedDeviceNodes;
                }

                return deviceNodesOnAssignedLink;
            }
            // Also raises the filtered property, because that one is rebuilt from this collection.
            private set
            {
                if (deviceNodesOnAssignedLink != value)
                {
                    deviceNodesOnAssignedLink = value;
                    OnPropertyChanged("DeviceNodesOnAssignedLink");
                    OnPropertyChanged("DeviceNodesOnAssignedLinkFiltered");
                }
            }
        }

        public int DevicesOnLinkCount
        {
            get
            {
                // A VIVE link reports the link's own NumberOfDevicesOnViveLink. Every other link,
                // or no link, counts the device nodes.
                if (LinkAssignedTo == null || LinkAssignedTo.LinkType != LinkType.Vive)
                {
                    return DeviceNodesOnAssignedLink?.Count ?? 0;
                }

                return LinkAssignedTo.NumberOfDevicesOnViveLink;
            }
        }

        public string AssignedLinkValue
        {
            get
            {
                string value = null;
                // A SmartLamp shows its owner node's path without the root area, a localized dash
                // and the link number. For example, path P and link 2 give P, the dash text and 2,
                // followed directly by the RF or CCA label.
                if (ParentModelView is SmartLampModelView linkSetLamp)
                {
                    // link name/number
                    Link link = linkSetLamp.LinkNodeResponsibleForLinkAssignment.LinkNode.LinkAssignedTo;
                    if (link != null)
                    {
                        value = string.Format("{0}" + VisualIdManager.GetManager().GetString(I18NStringKey.DashWithSpaces) + "{1}", (link.GetOwnerLinkNode().BelridorParent as ProjectDomainObjectBase).Path.FullPathWithoutRootAreaWithDisplayName, link.GetLinkNumber());
                    }

                    // link type
                    if (!string.IsNullOrEmpty(value))
                    {
                        value += GetLinkType(link.IsCcaLink);
                    }
                }
                else if (ParentModelView is DeviceModelViewBase device)
                {
                    // Other devices reuse their AssignedTo text. The RF or CCA suffix comes from
                    // the device's first link node and is added only when the text is non-empty.
                    // Any other parent yields null.
                    value = device.AssignedTo;

                    // link type
                    if (!string.IsNullOrEmpty(value))
                    {
                        value += GetLinkType(device.LinkNodeModelViewCollection[0].IsCcaLink);
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// Returns the localized CCA label for CCA links and the RF label otherwise.
        /// </summary>
        private string GetLinkType(bool isCcaLinkType)
        {
            if (!isCcaLinkType)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.RF);
            }
            return VisualIdManager.GetManager().GetString(I18NStringKey.CCA);
        }

        public ObservableCollection<LinkNodeModelView> DeviceNodesOnAssignedLinkFiltered
        {
            get
            {
                // A new collection is built on every read, so it does not track the source.
                // Bindings see changes only through the explicit change events raised for this
                // name.
                ObservableCollection<LinkNodeModelView> result = new ObservableCollection<LinkNodeModelView>();
                foreach (LinkNodeModelView item in DeviceNodesOnAssignedLink ?? Enumerable.Empty<LinkNodeModelView>())
                {
                    // Keeps only nodes whose parent model view supports activation.
                    if (item.ActivatableParentModelView.IsActivationSupported)
                    {
                        result.Add(item);
                    }
                }
                return result;
            }
        }

        public AssignedAndNotInDatabaseDeviceModelViewCollection DevicesAssignedAndNotInDatabase
        {
            get
            {
                // Unlike DeviceNodesOnAssignedLink, this getter has no null check on
                // LinkAssignedTo, so it expects to be read only while the node is assigned.
                if (devicesAssignedAndNotInDatabase == null)
                {
                    devicesAssignedAndNotInDatabase = LinkAssignedTo.DevicesAssignedAndNotInDatabase;
                }

                return devicesAssignedAndNotInDatabase;
            }
            private set
            {
                if (devicesAssignedAndNotInDatabase != value)
                {
                    devicesAssignedAndNotInDatabase = value;
                    OnPropertyChanged("DevicesAssignedAndNotInDatabase");
                }
            }
        }


        /// <summary>
        /// Notification aware
        /// </summary>
        public ObservableCollection<ZoneModelView> ZoneNodesOnAssignedLink
        {
            get
            {
                // Also reads LinkAssignedTo without a null check. It is cached until an
                // unassignment sets the field back to null.
                if (zoneNodesOnAssignedLink == null)
                {
                    zoneNodesOnAssignedLink = LinkAssignedTo.AssignedZoneNodes;
                }

                return zoneNodesOnAssignedLink;
            }
            private set
            {
                if (zoneNodesOnAssignedLink != value)
                {
                    zoneNodesOnAssignedLink = value;
                    OnPropertyChanged("ZoneNodesOnAssignedLink");
                }
            }
        }

        /// <summary>
        /// Link-dependent property - for display on Link node User control
        /// </summary>
        public ObservableDictionary<DeviceTypesForActivationSummary, int> DeviceTypeDictionaryOnAssignedLink
        {
            get
            {
                if (deviceTypeDictionaryOnAssignedLink == null)
                {
                    deviceTypeDictionaryOnAssignedLink = LinkAssignedTo.NumberOfDifferentTypesOfDevicesDictionary;
                }

                return deviceTypeDictionaryOnAssignedLink;
            }
            private set
            {
                if (deviceTypeDictionaryOnAssignedLink != value)
                {
                    deviceTypeDictionaryOnAssignedLink = value;
                    OnPropertyChanged("DeviceTypeDictionaryOnAssignedLink");
                }
            }
        }

        /// <summary>
        /// Link-dependent property - for display on Link node User control
        /// </summary>
        public ObservableDictionary<DeviceTypesForActivationSummary, int> ActivatedDeviceTypeDictionaryOnAssignedLink
        {
            get
            {
                if (activatedDeviceTypeDictionaryOnAssignedLink == null)
                {
                    activatedDeviceTypeDictionaryOnAssignedLink = LinkAssignedTo.NumberOfDifferentTypesOfActivatedDevicesDictionary;
                }

                return activatedDeviceTypeDictionaryOnAssignedLink;
            }
            private set
            {
                if (activatedDeviceTypeDictionaryOnAssignedLink != value)
                {
                    activatedDeviceTypeDictionaryOnAssignedLink = value;
                    OnPropertyChanged("ActivatedDeviceTypeDictionaryOnAssignedLink");
                }
            }
        }

        public ILinkAssignableModelView DeviceModelView
        {
            get
            {
                // Null when the parent is not an ILinkAssignableModelView. Several properties
                // below depend on that null to skip work.
                return base.ParentModelView as ILinkAssignableModelView;
            }

            // Written here (not in the first commit): 047's activate-devices xaml sets it on a
            // placeholder link node (one with no domain object), whose parent is then the device.
            set
            {
                base.ParentModelView = value as DomainObjectModelViewBase;
            }
        }

        public uint DeviceSerialNumber
        {
            get
            {
                // Returns 0 when there is no device. Otherwise the parent must also be
                // IActivatableObjectModelView for the cast below to succeed.
                if (DeviceModelView == null)
                    return 0;

                return ((IActivatableObjectModelView)DeviceModelView).SerialNumber;
            }
        }

        private EmitterModelView AssignedEmitter
        {
            get
            {
                EmitterModelView emitter = null;
                // Only enclosure devices have emitters, and only the first assigned emitter is
                // used.
                if (DeviceModelView is EnclosureDeviceModelView enclosureDevice)
                {
                    emitter = enclosureDevice.GetAssignedEmitters().FirstOrDefault();
                }
                return emitter;
            }
        }

        public IZonableModelView AssignedLoadModelView
        {
            get
            {
                // A switchleg takes priority over an emitter. When neither is present the result
                // is null.
                IZonableModelView iReportLoadModelView = null;
                if (AssignedSwitchleg != null)
                {
                    iReportLoadModelView = AssignedSwitchleg;
                }
                else if (AssignedEmitter != null)
                {
                    iReportLoadModelView = AssignedEmitter;
                }
                return iReportLoadModelView;
            }
        }

        private IZonableControllerModelView ZonableControllerModelView
        {
            get
            {
                // Returns the controller of the same load that AssignedLoadModelView picks, with
                // switchleg first and emitter second. It is null when there is no load.
                IZonableControllerModelView iReportLoadModelView = null;
                if (AssignedSwitchleg != null)
                {
                    iReportLoadModelView = AssignedSwitchleg.ZonableControllerModelView;
                }
                else if (AssignedEmitter != null)
                {
                    iReportLoadModelView = AssignedEmitter.EmitterControllerModelView;
                }
                return iReportLoadModelView;
            }

        }
        public SwitchLegModelView AssignedSwitchleg
        {
            get
            {
                SwitchLegModelView assignedSwitchleg = null;

                var enclosureDevice = DeviceModelView as EnclosureDeviceModelView;
                if (enclosureDevice != null)
                {
                    // An enclosure with more than one switchleg controller has to be resolved per
                    // ballast, through the controller matching this link node. With one or none,
                    // the enclosure's AssignedSwitchLegForBallast is used.
                    if (enclosureDevice.SwitchLegControllerModelViewCollection.Count > 1)
                        assignedSwitchleg = ModelViewCache.GetModelView<SwitchLegControllerModelView>(((LinkNode)DomainObject).GetCorrespondingBallastSwitchlegController).AssignedSwitchLeg;
                    else
                        assignedSwitchleg = enclosureDevice.AssignedSwitchLegForBallast;

                }
                return assignedSwitchleg;
            }
        }

        public LinkNodeInfo LinkNodeInfo
        {
            get
            {
                return this.LinkNode.LinkNodeInfo;
            }
        }

        public LinkNodeRuntimeDomainObject LinkNodeRuntimeDomainObject
        {
            get
            {
                return (LinkNodeRuntimeDomainObject)RuntimeDomainObject;
            }
        }

        #region Firmware Upgrade

        public bool? IsFirmwareUpgradeRequested
        {
            get { return isFirmwareUpgradeRequested; }
            // On a change the setter raises the event, recomputes the parent processor's tri-state
            // and records the choice per assigned link in the project. The last step reads
            // value.Value, so it expects true or false, and the processor step expects a
            // ProcessorModelView parent.
            set
            {
                if (isFirmwareUpgradeRequested != value)
                {
                    isFirmwareUpgradeRequested = value;
                    OnPropertyChanged("IsFirmwareUpgradeRequested");
                    UpdateParentProcessorFirmwareUpgradeChecked(value);

                    ProjectModelView.GetInstance.SelectedDomainModelView.UpdateLinkTypeToDeviceFirmwareUpdateTypeDictionary(LinkAssignedTo, value.Value);
                }
            }
        }

        public bool? IsDeviceFirmwareUpgradeRequested
        {
            get { return isDeviceFirmwareUpgradeRequested; }
            // Follows the same order as IsFirmwareUpgradeRequested, but updates the processor's
            // device-firmware tri-state. It likewise expects a non-null value and a processor
            // parent.
            set
            {
                if (isDeviceFirmwareUpgradeRequested != value)
                {
                    isDeviceFirmwareUpgradeRequested = value;
                    OnPropertyChanged("IsDeviceFirmwareUpgradeRequested");
                    UpdateParentProcessorDeviceFirmwareUpgradeChecked(value);

                    ProjectModelView.GetInstance.SelectedDomainModelView.UpdateLinkTypeToDeviceFirmwareUpdateTypeDictionary(LinkAssignedTo, value.Value);
                }
            }
        }

        public PowerSupplyLinkAssociationModelViewCollection PowerSupplyLinkAssociationsOnAssignedLink
        {
            get
            {
                if (powerSupplyLinkAssociationsOnAssignedLink == null)
                {
                    // Fetched lazily from the assigned link and cleared on unassignment.
                    powerSupplyLinkAssociationsOnAssignedLink = LinkAssignedTo.PowerSupplyLinkAssociations;
                }
                return powerSupplyLinkAssociationsOnAssignedLink;
            }
            private set
            {
                if (powerSupplyLinkAssociationsOnAssignedLink != value)
                {
                    powerSupplyLinkAssociationsOnAssignedLink = value;
                    OnPropertyChanged("PowerSupplyLinkAssociationsOnAssignedLink");
                }
            }
        }

        public bool ShowLinkNodeInDeviceFirmwareTool
        {
            get
            {
                // Link types that do not allow device firmware upgrades are never shown. Otherwise
                // the node is shown when at least one activatable device on the link is
                // upgradable.
                if (LinkType.IsApplicableForDeviceFirmwareUpgrade() == false)
                    return false;

                return DeviceNodesOnAssignedLinkFiltered.Any(deviceNode => deviceNode.DeviceModelView != null && deviceNode.DeviceModelView is DeviceModelViewBase device && device.IsDeviceUpgradable);
            }
        }

        public bool HasAnyFirmwareUpgradableDevice
        {
            get
            {
                if (LinkType.IsApplicableForDeviceFirmwareUpgrade())
                {
                    // Uses the same filter as ShowLinkNodeInDeviceFirmwareTool, but tests
                    // IsFirmwareUpgradeAvailable instead of IsDeviceUpgradable.
                    return DeviceNodesOnAssignedLinkFiltered.Any(deviceNode => deviceNode.DeviceModelView != null && deviceNode.DeviceModelView is DeviceModelViewBase && (deviceNode.DeviceModelView as DeviceModelViewBase).IsFirmwareUpgradeAvailable);
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion

        public bool SupportLeap
        {
            get
            {
                // Pegasus link types always support LEAP. RF links support it only while feature
                // flag FLAG_165 is enabled.
                return LinkNode.LinkType.IsPegasus() || (IsRFLink && FeatureFlagType.FLAG_165.IsFeatureFlagEnabled());
            }
        }
        #endregion

        #region "Constructors"
        /// <summary>
        /// Does nothing. Everything tied to the domain object is set up in InitializeMyself.
        /// </summary>
        public LinkNodeModelView()
        {

        }
        #endregion

        #region "Methods"
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // The base call comes first because it stores the domain object that LinkAssignedTo
            // and IsBallastAddressed read.
            base.InitializeMyself(domainObject);

            if (LinkAssignedTo != null)
            {
                // Subscribes to the current link so its counter and deletion events reach
                // LinkAssignedTo_PropertyChanged.
                LinkAssignedTo.PropertyChanged += LinkAssignedTo_PropertyChanged;
            }
            if (IsBallastAddressed == true)
            {
                // A ballast already marked as addressed starts with Good status, which lets
                // UpdateBallastStatus read live ballast data.
                DeviceStatus = DeviceActivationStates.Good;
            }
        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "LinkAssignedTo":
                    // Unassignment. The processor counts must be taken before the link collections
                    // are cleared below, because they are computed from DeviceNodesOnAssignedLink.
                    if (LinkAssignedTo == null) //current link is unassigned
                    {
                        if (ParentModelView is ProcessorModelView parentProcessorMV)
                        {
                            // Ignored link types and empty links leave the processor counts
                            // untouched.
                            if (DeviceNodesOnAssignedLink != null && DeviceNodesOnAssignedLink.Count > 0 && !ProcessorModelView.IgnoreLinkType(DeviceNodesOnAssignedLink[0].LinkType))
                            {
                                // Example: five activatable nodes, one of them on an H48 link,
                                // three activated. The processor's needs-activation count drops by
                                // 4 and its activated count by 3.
                                parentProcessorMV.UpdateAssignedDevicesNeedsActivationCount(-DeviceNodesOnAssignedLinkFiltered.Where(device => !device.IsH48Link).ToList().Count);
                                parentProcessorMV.UpdateActivatedDevicesCount(-DeviceNodesOnAssignedLinkFiltered.Count(linkNode => linkNode.ActivatableParentModelView.IsActivated));
                            }
                        }

                        // Each private setter raises its change event. The next read after a new
                        // assignment then fetches the collection from the new link.
                        DeviceNodesOnAssignedLink = null;
                        PowerSupplyLinkAssociationsOnAssignedLink = null;
                        ZoneNodesOnAssignedLink = null;
                        DevicesAssignedAndNotInDatabase = null;
                        ActivatedDeviceTypeDictionaryOnAssignedLink = null;
                        DeviceTypeDictionaryOnAssignedLink = null;
                    }
                    else
                    {
                        // Subscribes to the new link. The old link is unsubscribed separately
                        // through OnLinkNodeUnassignedFromLink.
                        LinkAssignedTo.PropertyChanged += new PropertyChangedEventHandler(LinkAssignedTo_PropertyChanged);
                        OnPropertyChanged("DeviceNodesOnAssignedLink");
                        OnPropertyChanged("DeviceNodesOnAssignedLinkFiltered");
                        OnPropertyChanged("DevicesOnLinkCount");
                    }

                    // Clears cached H48 interface numbers on both paths. A non-owner H48 node also
                    // drops its bus and interface numbers so they are recomputed against the new
                    // link.
                    UpdateInterfaceAddressForH48Devices();
                    if (IsH48LinkSupportedDevice && IsLinkOwner == false)
                    {
                        InterfaceNumber = null;
                        BusNumber = null;
                    }

                    // The grandparent enclosure's light or IR sensor availability depends on link
                    // assignment, so its binding is refreshed.
                    if (ParentModelView.ParentModelView is EnclosureModelView enclosureMV)
                    {
                        enclosureMV.OnPropertyChanged("CanAssignLightOrIRSensor");
                    }
                    break;

                // Re-raises the flags derived from LinkType and updates visibility in the firmware
                // tool.
                case "LinkType":
                    OnPropertyChanged("IsProcessorQSLinkType");
                    OnPropertyChanged("IsApplicableForVerifyDevices");
                    OnPropertyChanged("IsQSOrMyRoomPlusQSLink");
                    RaiseLinkNodeChangeForDeviceFirmwareUpgrade();
                    break;
            }
        }

        private void LinkAssignedTo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "NumberOfDifferentTypesOfActivatedDevicesDictionary":
                    OnPropertyChanged("ActivatedDeviceTypeDictionaryOnAssignedLink");
                    break;

                case "NumberOfDifferentTypesOfDevicesDictionary":
                    OnPropertyChanged("DeviceTypeDictionaryOnAssignedLink");
                    break;

                case "IsDeleted":
                    // The sender is assumed to be the subscribed LinkModelView. The serial number
                    // is released only when that link is deleted, this node is still alive, the
                    // parent is activatable and not a processor, and the link is not PLUGGED.
                    LinkModelView linkModelView = sender as LinkModelView;
                    bool parentMVIsProcessor = DeviceModelView != null && DeviceModelView.IsProcessor;
                    //When remove Ethernet cable from Processor and again plugged on DB, repeeater need not be deactivated                     
                    if (linkModelView.LinkType != LinkType.PLUGGED && linkModelView.IsDeleted && !IsDeleted && ActivatableParentModelView != null && !parentMVIsProcessor)
                    {
                        ActivatableParentModelView.DeactivateSerialNumberOnUnassignment();
                    }
                    break;

                // Any change in these link counters can change DevicesOnLinkCount.
                case "NumberOfAssignedOccVacSensors":
                case "NumberOfAssignedWallIRSensors":
                case "NumberOfAssignedDaylightSensors":
                case "NumberOfAssignedDevices":
                    OnPropertyChanged("DevicesOnLinkCount");
                    break;
            }
        }

        public ushort? BallastCurrentLevel
        {
            get
            {
                // Reads through ZonableControllerModelView, so it expects the node to have an
                // assigned switchleg or emitter.
                return ZonableControllerModelView.CurrentLevel;
            }
        }

        public DeviceResponseStateEnum? ControllingDeviceResponseState
        {
            get
            {
                // None when the parent is not a DeviceModelViewBase. Otherwise it reports the
                // response state of the device's communication master device.
                DeviceResponseStateEnum controllingDeviceResponseState = DeviceResponseStateEnum.None;
                DeviceModelViewBase deviceModelView = DeviceModelView as DeviceModelViewBase;

                if (deviceModelView != null)
                {
                    controllingDeviceResponseState = deviceModelView.CommunicationMasterDevice.DeviceResponseState;
                }

                return controllingDeviceResponseState;
            }
        }

        public BallastStatus BallastStatus
        {
            get { return ballastStatus; }
            set
            {
                if (ballastStatus != value)
                {
                    ballastStatus = value;
                    OnPropertyChanged("BallastStatus");
                }
            }
        }

        public void RefreshBallastAndLampStatus(CancellationToken cancellationToken)
        {
            if (DeviceModelView != null)
            {
                DeviceModelViewBase device = DeviceModelView as DeviceModelViewBase;
                if (device != null)
                {
                    // Only QS customer-interface enclosure devices (standard and ELV) refresh. The
                    // request is passed to the load's controller along with the cancellation
                    // token.
                    if (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QS_ELV_CUSTOMER_INTERFACE
                        || device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QS_CUSTOMER_INTERFACE)
                    {
                        if (ZonableControllerModelView != null)
                        {
                            ZonableControllerModelView.RefreshBallastAndLampStatus(cancellationToken);
                        }
                    }
                }
            }
        }

        public void UpdateBallastStatus()
        {
            if (ZonableControllerModelView != null)
            {
                // Any device status other than Good reports NotAddressed without reading the
                // controller.
                if (DeviceStatus != DeviceActivationStates.Good)
                {
                    BallastStatus = BallastStatus.NotAddressed;
                }
                else
                {
                    BallastStatusEnum deviceballast = ZonableControllerModelView.BallastStatus;
                    LampStatusEnum lampstatus = ZonableControllerModelView.LampStatus;

                    // Example: CONNECTED with lamp FAILURE becomes LampFailure. UNDEFINED and
                    // BALLAST_MIA both become MIA. An enum value not listed here leaves
                    // BallastStatus unchanged.
                    switch (deviceballast)
                    {
                        case BallastStatusEnum.UNDEFINED:
                            BallastStatus = BallastStatus.MIA;
                            break;
                        case BallastStatusEnum.NotAddressed:
                            BallastStatus = BallastStatus.NotAddressed;
                            break;
                        case BallastStatusEnum.CONNECTED:
                            BallastStatus = BallastStatus.Connected;
                            if (lampstatus == LampStatusEnum.FAILURE)
                            {
                                BallastStatus = BallastStatus.LampFailure;
                            }
                            break;
                        case BallastStatusEnum.MIA:
                            BallastStatus = BallastStatus.MIA;
                            break;
                        case BallastStatusEnum.BALLAST_HW_FAILURE:
                            BallastStatus = BallastStatus.HardwareFailure;
                            break;
                    }
                }
                // Runs after either branch so the level and response-state bindings reread the
                // controller.
                NotifyProperties();
            }
        }

        /// <summary>
        /// These getters have no change events of their own, so a status update has to refresh them
        /// explicitly.
        /// </summary>
        private void NotifyProperties()
        {
            OnPropertyChanged("BallastLightLevel");
            OnPropertyChanged("BallastCurrentLevel");
            OnPropertyChanged("ControllingDeviceResponseState");
        }

        public bool IsCompatibleWithLinkType(LinkType linkType)
        {
            return LinkNode.IsCompatibleWithLinkType(linkType);
        }

        internal void OnLinkNodeUnassignedFromLink(LinkModelView linkModelView)
        {
            // Unsubscribes only when the link no longer lists this node. A node that is still on
            // the link keeps receiving its events.
            if (linkModelView != null && !linkModelView.LinkNodeModelViewCollection.Contains(this))
            {
                linkModelView.PropertyChanged -= LinkAssignedTo_PropertyChanged;
            }
        }

        private void UpdateParentProcessorFirmwareUpgradeChecked(bool? valueToBeSet)
        {
            // An RF node leaves the processor untouched when the project cannot show RF links.
            if (!ProjectModelView.GetInstance.CanShowRFLinks && IsRFLink)
            {
                return;
            }

            // Example: siblings true, false and this node true gives a mismatch, so the processor
            // becomes null (mixed). When all siblings agree, the processor takes the value. The
            // cast expects a processor parent.
            foreach (LinkNodeModelView item in (ParentModelView as ProcessorModelView).GetChildLinkNodesBasedOnLinkType())
            {
                if (this != item)
                {
                    if (item.IsFirmwareUpgradeRequested != valueToBeSet)
                    {
                        (ParentModelView as ProcessorModelView).IsFirmwareUpgradeRequested = null;
                        return;
                    }
                }
            }
            (ParentModelView as ProcessorModelView).IsFirmwareUpgradeRequested = valueToBeSet;
        }

        private void UpdateParentProcessorDeviceFirmwareUpgradeChecked(bool? valueToBeSet)
        {
            // Only siblings visible in the device firmware tool count here. The RF visibility
            // check used for the firmware flag does not apply.
            foreach (LinkNodeModelView item in (ParentModelView as ProcessorModelView).LinkNodeModelViewCollection)
            {
                if (this != item && item.ShowLinkNodeInDeviceFirmwareTool)
                {
                    if (item.IsDeviceFirmwareUpgradeRequested != valueToBeSet)
                    {
                        (ParentModelView as ProcessorModelView).IsDeviceFirmwareUpgradeRequested = null;
                        return;
                    }
                }
            }
            (ParentModelView as ProcessorModelView).IsDeviceFirmwareUpgradeRequested = valueToBeSet;
        }

        public void RaiseLinkNodeChangeForDeviceFirmwareUpgrade()
        {
            // Refreshes this node's upgrade visibility and asks the parent processor to refresh
            // its link node list.
            OnPropertyChanged("ShowLinkNodeForUpgrade");
            if (ParentModelView is ProcessorModelView processorModelView)
            {
                processorModelView.RaiseLinkNodeCollectionChanged();
            }
        }

        private int? GetInterfaceNumberForLinkNode()
        {
            int? interfaceNumber = null;

            //Pack interface number for h48 devices after owner link node.
            if (IsH48LinkSupportedDevice && LinkAssignedTo != null)
            {
                // The interface number comes from the enclosure device that owns the assigned
                // link.
                EnclosureDeviceModelView enclosureDevice = LinkAssignedTo.OwnerLinkNode.DeviceModelView as EnclosureDeviceModelView;
                if (enclosureDevice != null)
                {
                    LinkNodeModelView h48Link = enclosureDevice.LinkNodeModelViewCollection.FirstOrDefault(p => p.LinkType == LinkType.HYBRIDHIGHRFLINK);
                    // The owner's first HYBRIDHIGHRFLINK node holds a one-based address. Address 3
                    // gives interface 2, and a null address gives null.
                    interfaceNumber = h48Link.AddressOnLink == null ? (int?)null : (h48Link.AddressOnLink == null ? (int?)null : ((int)h48Link.AddressOnLink - 1));
                }
            }

            return interfaceNumber;
        }

        public int? BusNumberForLinkNode
        {
            get
            {
                int? busNumber = null;
                // Only HYBRIDLIGHTINGRFLINK nodes on an assigned link get a bus number. All others
                // return null.
                if (LinkType == LinkType.HYBRIDLIGHTINGRFLINK && LinkAssignedTo != null)
                {
                    EnclosureDeviceModelView ownerDeviceNode = LinkAssignedTo.OwnerLinkNode.DeviceModelView as EnclosureDeviceModelView;
                    if (ownerDeviceNode != null)
                    {
                        List<LinkNodeModelView> allGroupLinks = ownerDeviceNode.LinkNodeModelViewCollection.Where(p => p.LinkType == LinkType.HYBRIDLIGHTINGRFLINK).ToList();
                        // One-based position of the link's owner node among the owner device's
                        // HYBRIDLIGHTINGRFLINK nodes. For example, the second such node gives bus
                        // 2. An owner missing from the list would give IndexOf -1, so 0.
                        busNumber = (allGroupLinks.IndexOf(LinkAssignedTo.OwnerLinkNode) + 1);
                    }
                }

                return busNumber;
            }
        }

        public IActivatableObjectModelView ActivatableParentModelView
        {
            get
            {
                // Null when the parent cannot be activated. Filters and count updates above call
                // members on this result.
                return ParentModelView as IActivatableObjectModelView;
            }
        }

        public bool IsBallastAddressed
        {
            get { return LinkNode.IsBallastAddressed; }
            set
            {
                // Writes straight to the domain object. The change event is raised even when the
                // value is unchanged.
                LinkNode.IsBallastAddressed = value;
                OnPropertyChanged("IsBallastAddressed");

            }
        }


        public DeviceActivationStates DeviceStatus
        {
            get
            {
                return deviceStatus;
            }
            set
            {
                // The event is raised only on a real change. UpdateBallastStatus reads this value
                // to decide whether live ballast data is used.
                if (value != deviceStatus)
                {
                    deviceStatus = value;
                    OnPropertyChanged("DeviceStatus");
                }
            }
        }

        public ProcessorModelView ControllingProcessor
        {
            get
            {
                if (LinkNode.LinkAssignedTo != null)
                {
                    // The processor is found as the parent of the link's owner node. It is null
                    // when the node is unassigned or when that parent is not a Processor.
                    return ModelViewCache.GetModelView<ProcessorModelView>(LinkNode.LinkAssignedTo.GetOwnerLinkNode().BelridorParent as Processor);
                }

                return null;
            }
        }

        private BallastStatus ballastStatus;

        private DeviceActivationStates deviceStatus;
        private uint issueCount;
        public uint IssueCount
        {
            get
            {
                return issueCount;
            }
            set
            {
                // Stores the value and raises the event on every set, even when the count is
                // unchanged.
                issueCount = value;
                RaisePropertyChangedEvent("IssueCount");
            }
        }

        public bool CanZoneAssignedOnLink
        {
            get
            {
                bool canZoneAssignedOnLink = true;
                // The cast to ProcessorModelView runs only after the link-type test passes,
                // because && short-circuits.
                if (LinkType == LinkType.WIRELESSLIGHTORIR && ((ProcessorModelView)ParentModelView).DeviceClassType == DeviceClass.RADIORA3_WALLBOX_PROCESSOR)
                {
                    // Don't allow zoning for Style wallbox LIRs.  The Light or Ir limited Zone is too restrictive
                    canZoneAssignedOnLink = false;
                }
                return canZoneAssignedOnLink;
            }
        }

        public void SetAddressingAndDeviceStatus(bool isAddressed, DeviceActivationStates status)
        {
            // Status is always applied. The link counters change only when the addressed flag
            // actually flips.
            DeviceStatus = status;

            // Example: false to true adds 1 to the link's activated device and ballast counts, and
            // true to false subtracts 1. Repeating the same value changes nothing, which keeps the
            // counts balanced. The node must be assigned to a link.
            if (IsBallastAddressed != isAddressed)
            {
                IsBallastAddressed = isAddressed;
                LinkModelView linkModelView = LinkAssignedTo;
                if (IsBallastAddressed)
                {
                    linkModelView.UpdateActivatedDevicesCount(1);
                    linkModelView.UpdateActivatedBallastsCount(1);
                }
                else
                {
                    linkModelView.UpdateActivatedDevicesCount(-1);
                    linkModelView.UpdateActivatedBallastsCount(-1);
                }
            }

        }
        #endregion

        #region static Public Methods
        public static LinkNodeModelView GetModelView(LinkNode linkNode)
        {
            LinkNodeModelView linkNodeModelView = null;

            // Picks the concrete model view type from the domain object type. Any other ObjectType
            // returns null.
            switch (linkNode.ObjectType)
            {
                case ObjectType.LinkNode:
                    linkNodeModelView = ModelViewCache.GetModelView<LinkNodeModelView>(linkNode);
                    break;
                case ObjectType.PegasusLinkNode:
                    linkNodeModelView = ModelViewCache.GetModelView<PegasusLinkNodeModelView>(linkNode);
                    break;
            }

            return linkNodeModelView;
        }

        public bool IsLinkNodeSupportsLEAP()
        {
            // Pegasus and CCA link types count as LEAP-capable here. IsApplicableForVerifyDevices
            // excludes these link types.
            return LinkType.IsPegasusOrCCALinkType();
        }
        #endregion
    }
}
