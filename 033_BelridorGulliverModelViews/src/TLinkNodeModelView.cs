/*
 * Wraps one node on a communication-link chain, which is either a device or a TTap branch point,
 * and exposes the node's position, power state and branch contents to the UI. Nodes and chains
 * alternate in the tree: a node's parent is a chain, and a TTap node owns child chains, with its
 * branch in element 0. First/last position flags are cached and recomputed by RefreshPosition,
 * which the parent chain calls whenever its collection changes. Event handlers push
 * unpowered-device and device-count changes up to collapsed TTap ancestors. Power, move and
 * validation work is handed to the TLinkNode domain object and to PowerAssignmentManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Implements the display and behavior for the TLink Node.
    /// </summary>
    public class TLinkNodeModelView : DomainObjectModelViewBase, IParentModelViewType<TLinkModelView, TLink>, IParentModelViewType<PowerSupplyTLinkModelView, PowerSupplyTLink>
    {
        #region Initialization

        /// <summary>
        /// Built lazily by the TLinkModelViewCollection property.
        /// </summary>
        TLinkModelViewCollection tLinkModelViewCollection;

        /// <summary>
        /// Read by CheckIsLastTLinkNodeInParentChain. When every node after a power-supply device
        /// has this set, that device counts as the visible end of the chain.
        /// </summary>
        bool isCurrentTLinkNodeCollapsedWithPowerSupplyingGroup = false;

        /// <summary>
        /// Cached result of GetDeviceCountInTTap. It stays at its last value until that method runs
        /// again, for example when a TTap's expand state changes.
        /// </summary>
        int deviceCountInTTap;

        bool isTLinkNodeDragging = false;

        bool isShowAnimationOnTLinkNode = false;

        /// <summary>
        /// Shared by all node views; the graph expand state is stored under this context. Some
        /// readers below check it for null first.
        /// </summary>
        public static UIContext LinkAssignedItemsGraphViewUIContext = null;

        internal TLinkNode TLinkNode
        {
            get
            {
                return (TLinkNode)this.DomainObject;
            }
        }

        public bool IsDinRailTlinkNode
        {
            get
            {
                return TLinkNode.IsDinRailTlinkNode;
            }
        }

        public bool IsGPPanelTlinkNode
        {
            get
            {
                return TLinkNode.IsGPPanelTlinkNode;
            }
        }

        public bool IsXPPanelTlinkNode
        {
            get
            {
                return TLinkNode.IsXPPanelTlinkNode;
            }
        }

        public bool IsLPPanelTlinkNode
        {
            get
            {
                return TLinkNode.IsLPPanelTlinkNode;
            }
        }

        public bool IsSpecGradeTLinkNode
        {
            get
            {
                return TLinkNode.IsSpecGradeTLinkNode;
            }
        }

        public bool IsGenericPanelTLinkNode
        {
            get
            {
                return TLinkNode.IsGenericPanelTLinkNode;
            }
        }

        public int SortOrder
        {
            get
            {
                return TLinkNode.SortOrder;
            }
        }

        /// <summary>
        /// Resolves the device through GetAssociatedDevice. DeviceModelView below uses the node's
        /// Device property instead, and the panel checks compare against this one.
        /// </summary>
        public DeviceModelViewBase AssociatedDeviceModelView
        {
            get
            {
                DomainDeviceBase associatedDevice = TLinkNode.GetAssociatedDevice();
                if (associatedDevice == null)
                {
                    return null;
                }
                return DeviceModelViewBase.GetDeviceModelView(associatedDevice);
            }
        }

        public bool IsTLinkNodeVisible
        {
            get
            {
                return TLinkNode.IsTLinkNodeVisible;
            }
        }

        /// <summary>
        /// Wraps the domain node's child chains, with this node as parent. For a TTap, element 0 is
        /// the branch that the counting and unpowered checks read.
        /// </summary>
        public TLinkModelViewCollection TLinkModelViewCollection
        {
            get
            {
                if (tLinkModelViewCollection == null)
                {
                    tLinkModelViewCollection = new TLinkModelViewCollection(TLinkNode.ObservableChildTLinks, this);
                }

                return tLinkModelViewCollection;
            }
        }

        public TLinkNodeType TLinkNodeType
        {
            get
            {
                return TLinkNode.TLinkNodeType;
            }
        }

        /// <summary>
        /// Null for nodes that carry no device, such as TTap nodes.
        /// </summary>
        public DeviceModelViewBase DeviceModelView
        {
            get
            {
                DeviceModelViewBase deviceModelView = null;
                if (this.TLinkNode.Device != null)
                {
                    deviceModelView = DeviceModelViewBase.GetDeviceModelView(this.TLinkNode.Device);
                }
                return deviceModelView;
            }
        }

        /// <summary>
        /// Tri-state cache: -1 means not yet computed, 0 false, 1 true. The setter below ignores
        /// its value and only raises the change notification; RefreshPosition updates the field
        /// itself before calling it.
        /// </summary>
        private short isLastTLinkNodeInParentChain = -1;
        public bool IsLastTLinkNodeInParentChain
        {
            get
            {
                if (isLastTLinkNodeInParentChain == -1)
                {
                    isLastTLinkNodeInParentChain = CheckIsLastTLinkNodeInParentChain();
                }
                return isLastTLinkNodeInParentChain == 1;
            }
            private set
            {

                OnPropertyChanged("IsLastTLinkNodeInParentChain");
            }
        }

        /// <summary>
        /// Same tri-state scheme as the last-in-chain cache, filled by
        /// CheckIsFirstTLinkNodeInParentChain.
        /// </summary>
        private short isFirstTLinkNodeInParentChain = -1;
        public bool IsFirstTLinkNodeInParentChain
        {
            get
            {
                if (isFirstTLinkNodeInParentChain == -1)
                {
                    isFirstTLinkNodeInParentChain = CheckIsFirstTLinkNodeInParentChain();
                }
                return isFirstTLinkNodeInParentChain == 1;
            }
            private set
            {

                OnPropertyChanged("IsFirstTLinkNodeInParentChain");
            }
        }

        /// <summary>
        /// Only a TTap with at least one child chain can report true, and only its first chain is
        /// inspected.
        /// </summary>
        public bool IsAnyUnpoweredDeviceInTTap
        {
            get
            {
                if (TLinkNodeType == TLinkNodeType.TTap && this.TLinkModelViewCollection.Count > 0)
                {
                    if (this.TLinkModelViewCollection[0].IsAnyUnpoweredDeviceInTLink())
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsCurrentTLinkNodeCollapsedWithPowerSupplyingGroup
        {
            get { return isCurrentTLinkNodeCollapsedWithPowerSupplyingGroup; }
            set
            {
                if (isCurrentTLinkNodeCollapsedWithPowerSupplyingGroup != value)
                {
                    isCurrentTLinkNodeCollapsedWithPowerSupplyingGroup = value;
                    OnPropertyChanged("IsCurrentTLinkNodeCollapsedWithPowerSupplyingGroup");
                }
            }
        }

        public int DeviceCountInTTap
        {
            get { return deviceCountInTTap; }
        }

        public bool IsTLinkNodeDragging
        {
            get
            {
                return isTLinkNodeDragging;
            }
            set
            {
                if (isTLinkNodeDragging != value)
                {
                    isTLinkNodeDragging = value;
                    OnPropertyChanged("IsTLinkNodeDragging");
                }
            }
        }

        public bool IsShowAnimationOnTLinkNode
        {
            get
            {
                return isShowAnimationOnTLinkNode;
            }
            set
            {
                isShowAnimationOnTLinkNode = value;
                OnPropertyChanged("IsShowAnimationOnTLinkNode");
            }
        }

        #endregion

        /// <summary>
        /// When a device's supply assignment changes, this walks up two levels at a time (node,
        /// then chain, then the enclosing TTap node). It notifies every collapsed TTap ancestor,
        /// whose indicator summarises the hidden branch. The walk stops when the grandparent is no
        /// longer a node view. Expanded ancestors are not notified here; their handler refreshes on
        /// IsExpanded instead.
        /// </summary>
        private void DeviceModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PowerSupplyOutputAssignedTo")
            {
                //On PowerSupplyOutputAssignedTo changed update all parent ancestor's IsAnyUnpoweredDeviceInTTap.

                TLinkNodeModelView currentTLinkNodeModelView = this;

                while(currentTLinkNodeModelView.ParentModelView.ParentModelView is TLinkNodeModelView)
                {
                    currentTLinkNodeModelView = (TLinkNodeModelView)currentTLinkNodeModelView.ParentModelView.ParentModelView;
                    if (currentTLinkNodeModelView.TLinkNodeType == TLinkNodeType.TTap && TLinkNodeModelView.LinkAssignedItemsGraphViewUIContext != null
                        && currentTLinkNodeModelView.IsExpanded[TLinkNodeModelView.LinkAssignedItemsGraphViewUIContext] == false)
                    {
                        currentTLinkNodeModelView.OnPropertyChanged("IsAnyUnpoweredDeviceInTTap");
                    }
                }
            }

            if (e.PropertyName == "IsAssignedToLink")
            {
                DeviceModelViewBase senderDeviceModelView = (DeviceModelViewBase)sender;
                if (!senderDeviceModelView.IsAssignedToLink)
                {
                    // When TLinkNodeModelView is disposed, TLinkNode (DomainObject) property returns null. Because of that, PropertyChanged event handler is not removed.
                    // Therefore using DeviceModelView.IsAssignedToLink property to find out that we are no longer observing DeviceModelView.
                    senderDeviceModelView.PropertyChanged -= DeviceModelView_PropertyChanged;
                }
            }
        }

        private void AssignedPowerDrawnDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Whenever link is deleted all the expand states are deleted. But this state is persisted in GraphView.
            // Therefore we are persisting the expand state (state is added only once) explicitly whenever an item is added 
            // to the collection to persist the IsExpanded state between the name changes

            this.IsExpanded[LinkAssignedItemsGraphViewUIContext] = true;
        }

        /// <summary>
        /// A TTap's expand state changes what it shows, so its unpowered indicator is raised again
        /// and its device count recomputed.
        /// </summary>
        private void TLinkNodeModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsExpanded" && this.TLinkNodeType == TLinkNodeType.TTap)
            {
                OnPropertyChanged("IsAnyUnpoweredDeviceInTTap");
                GetDeviceCountInTTap();
            }
        }
        
        /// <summary>
        /// Index is 1-based here: a node is last when Index equals the chain's count, e.g. Index 3
        /// of 3. Two other cases also count as last. A power-supply device counts when every later
        /// node is collapsed into its supplying group; Skip(Index) drops this node and all before
        /// it. A visible device inside a DIN-rail, GP, XP, LP or spec-grade panel counts when every
        /// later node belongs to the same enclosure. Example: count 5 and Index 3, with nodes 4 and
        /// 5 in the same panel, gives 3 + 2 = 5 and returns 1.
        /// </summary>
        private short CheckIsLastTLinkNodeInParentChain()
        {
            short returnValue = 0;
            TLinkModelView parentTLinkModelView = this.ParentModelView as TLinkModelView;
            if (Index == parentTLinkModelView.TLinkNodeModelViewCollection.Count)
            {
                returnValue = 1;
            }
            else
            {
                if (TLinkNodeType == TLinkNodeType.Device && DeviceModelView.ModelInfo.PowerSupplyInfo != null)
                {
                    if (!parentTLinkModelView.TLinkNodeModelViewCollection.Skip(Index).Any(t => t.IsCurrentTLinkNodeCollapsedWithPowerSupplyingGroup == false))
                    {
                        returnValue = 1;
                        return returnValue;
                    }
                }

                if (TLinkNodeType == TLinkNodeType.Device)
                {
                    var deviceModelView = DeviceModelViewBase.GetDeviceModelView(this.TLinkNode.Device);

                    EnclosureModelView parentEnclosureModelView = deviceModelView.ParentModelView as EnclosureModelView;
                    if (parentEnclosureModelView != null)
                    {
                        if (parentEnclosureModelView.IsQSDinRailPanel || parentEnclosureModelView.IsLVDinRailPanel
                            || parentEnclosureModelView.IsGPPanel || parentEnclosureModelView.IsXPPanel || parentEnclosureModelView.IsLPDimmingPanel
                            || parentEnclosureModelView.IsSpecGradePanel)
                        {
                            if (IsTLinkNodeVisible)
                            {
                                //Get visible tLinknodeModelViews in parent tLink.
                                List<TLinkNodeModelView> tLinkNodeModelViewsInParentTLinkNode = ((TLinkModelView)ParentModelView)
                                                                                                    .TLinkNodeModelViewCollection
                                                                                                    .Where(tLN => tLN.Index > this.Index
                                                                                                        && parentEnclosureModelView.DeviceModelViewCollection
                                                                                                                                      .Contains(tLN.AssociatedDeviceModelView)).ToList();
                                if (parentTLinkModelView.TLinkNodeModelViewCollection.Count
                                    == (this.Index + tLinkNodeModelViewsInParentTLinkNode.Count()))
                                {
                                    returnValue = 1;
                                }
                            }
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Only Index 1 is first, matching the 1-based Index used for the last-node check.
        /// </summary>
        private short CheckIsFirstTLinkNodeInParentChain()
        {
            if (this.Index == 1)
            {
                return 1;
            }

            return 0;
        }

        #region Custom Logic

        /// <summary>
        /// Called by the parent chain after any collection change. Each flag is recomputed and
        /// compared with its cache. If it changed, the new value is stored first and the setter is
        /// then called only to raise the notification, because the setter discards what it is
        /// given. IsTLinkNodeVisible is raised every time.
        /// </summary>
        internal void RefreshPosition()
        {
            short isLastTLinkNodeInParentChain = CheckIsLastTLinkNodeInParentChain();
            if (isLastTLinkNodeInParentChain != this.isLastTLinkNodeInParentChain)
            {
                this.isLastTLinkNodeInParentChain = isLastTLinkNodeInParentChain;

                // To Hide/Unhide rearangedButton, as this returns list containg itself. (Rearange button appears only 
                // in last tLinkNode of TLink)
                IsLastTLinkNodeInParentChain = !IsLastTLinkNodeInParentChain;
            }

            short isFirstTLinkNodeInParentChain = CheckIsFirstTLinkNodeInParentChain();
            if (isFirstTLinkNodeInParentChain != this.isFirstTLinkNodeInParentChain)
            {
                this.isFirstTLinkNodeInParentChain = isFirstTLinkNodeInParentChain;

                // To Hide/Unhide earlyStartModel as this returns list containg itself. (Early start model appears only in first tLinkNode of daisychain)
                IsFirstTLinkNodeInParentChain = !IsFirstTLinkNodeInParentChain;
            }

            this.OnPropertyChanged("IsTLinkNodeVisible");

            if (TLinkNodeType == TLinkNodeType.Device)
            {
                var deviceModelView = DeviceModelViewBase.GetDeviceModelView(this.TLinkNode.Device);
                EnclosureModelView parentEnclosureModelView = deviceModelView.ParentModelView as EnclosureModelView;
                if (parentEnclosureModelView != null)
                {
                    if (parentEnclosureModelView.IsQSDinRailPanel || parentEnclosureModelView.IsLVDinRailPanel)
                    {
                        // An ESN module at the head of its chain in a QS or LV DIN-rail panel
                        // affects the enclosing chain. Three levels up (chain, TTap node, outer
                        // chain), the first visible node from the same enclosure is refreshed, and
                        // the TTap node's visibility and DIN-rail flags are raised again.
                        if (deviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel() && Index == 1)
                        {
                            TLinkNodeModelView tLinkNodeModelView = ((TLinkModelView)ParentModelView.ParentModelView.ParentModelView)
                                                                                             .TLinkNodeModelViewCollection
                                                                                              .FirstOrDefault(tLN => parentEnclosureModelView.DeviceModelViewCollection
                                                                                                                                       .Contains(tLN.AssociatedDeviceModelView)
                                                                                                                                        && tLN.IsTLinkNodeVisible);

                            if (tLinkNodeModelView != null)
                            {
                                tLinkNodeModelView.RefreshPosition();
                            }

                            ParentModelView.ParentModelView.OnPropertyChanged("IsTLinkNodeVisible");

                            ParentModelView.ParentModelView.OnPropertyChanged("IsDinRailTlinkNode");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A DIN-rail node unpowers every enclosure device that draws from the link, each through
        /// its own node. Any other node unpowers only itself.
        /// </summary>
        public void UnpowerTLinkNode()
        {
            if (IsDinRailTlinkNode)
            {
                foreach (EnclosureDevice enclosureDevice in ((AssociatedDeviceModelView.ParentModelView as EnclosureModelView).Enclosure.ObservableEnclosureDevices).Where(item => item.PowerDrawFromLink > 0))
                {
                    TLinkNode powerDrawnDeviceTLinkNode = TLinkNode.GetTLinkNodeOfDevice(enclosureDevice);
                    powerDrawnDeviceTLinkNode.UnpowerTLinkNode();
                }
            }
            else
            {
                TLinkNode.UnpowerTLinkNode();
            }            
        }

        public void PowerTLinkNode() 
        {
            TLinkNode.PowerTLinkNode();
        }

        /// <summary>
        /// Null when the domain finds no supply able to power this node.
        /// </summary>
        public DeviceModelViewBase PowerSupplyNearestToCurrentNodeAndCanSupplyPower
        {
            get
            {
                DomainDeviceBase powerSupplyNearestToCurrentNodeAndCanSupplyPower = TLinkNode.GetPowerSupplyNearestToCurrentNodeAndCanSupplyPower(true);
                DeviceModelViewBase powerSupplyNearestToCurrentNodeAndCanSupplyPowerModelView = null;

                if (powerSupplyNearestToCurrentNodeAndCanSupplyPower != null)
                {
                    powerSupplyNearestToCurrentNodeAndCanSupplyPowerModelView = DeviceModelViewBase.GetDeviceModelView(powerSupplyNearestToCurrentNodeAndCanSupplyPower);
                }
                return powerSupplyNearestToCurrentNodeAndCanSupplyPowerModelView;
            }
        }

        /// <summary>
        /// Used by the parent chain when a TTap's branch receives its first node.
        /// </summary>
        internal void ExpandCurrentTLinkNode()
        {
            this.IsExpanded[LinkAssignedItemsGraphViewUIContext] = true;
        }

        /// <summary>
        /// Each domain node in the power group is mapped to its cached model view, so the list
        /// holds shared instances, built anew on each read.
        /// </summary>
        public List<TLinkNodeModelView> PowerGroupForPowerSupplyDevice
        {
            get
            {
                List<TLinkNodeModelView> tLinkNodeModelViews = new List<TLinkNodeModelView>();
                foreach (TLinkNode tLinkNode in TLinkNode.GetPowerGroupForPowerSupplyDevice())
                {
                    tLinkNodeModelViews.Add(ModelViewCache.GetModelView<TLinkNodeModelView>(tLinkNode));
                }
                return tLinkNodeModelViews;
            }
        }

        /// <summary>
        /// Returns list of tLinkNodeModelViews belonging to parent device group, parent device group is for the first listed device associated with
        /// current tLinkNodeModelView.
        /// </summary>
        public List<TLinkNodeModelView> AllTLinkNodesOfParentDeviceGroup
        {
            get
            {
                List<TLinkNodeModelView> tLinkNodeModelViews = new List<TLinkNodeModelView>();
                foreach (TLinkNode tLinkNode in TLinkNode.GetAllTLinkNodesOfParentDeviceGroup())
                {
                    tLinkNodeModelViews.Add(ModelViewCache.GetModelView<TLinkNodeModelView>(tLinkNode));
                }
                return tLinkNodeModelViews;
            }
        }

        /// <summary>
        /// Wraps both nodes in one-element lists for the manager's list-based check.
        /// </summary>
        public bool IsAnyPowerSupplyGivingPowerFrom(TLinkNodeModelView destinationTlinkNode)
        {
            return PowerAssignmentManager.IsAnyPowerSupplyGivingPowerFrom(new List<TLinkNode>() {this.TLinkNode}, new List<TLinkNode>() {destinationTlinkNode.TLinkNode});
        }

        /// <summary>
        /// return true if this tLinkNode is a device that can supply power to other devices.
        /// </summary>
        /// <returns></returns>
        public bool IsPowerSupplyingDeviceTLinkNode()
        {
            // Resolved before the device check; a node with no Link ancestor gives null, and the
            // null-conditional compare then reads as false.
            var linkModelView = GetAncestorObject(ObjectType.Link) as LinkModelView;
            if(DeviceModelView != null)
            {
                // A device node qualifies either through its own power-supply info or because its
                // link can supply power to devices. Nodes with no device always return false.
                if (DeviceModelView.ModelInfo.PowerSupplyInfo != null
                    || linkModelView?.Link.CanSupplyPowerToDevices == true)
                {
                    return true;
                }
            }

            //Default return value is false
            return false;
        }

        /// <summary>
        /// return true if this tLinkNode is a device that can only draw power from other devices.
        /// </summary>
        /// <returns></returns>
        public bool IsPowerDrawingDeviceTLinkNode()
        {
            // Device nodes without power-supply info; TTap nodes return false before the device is
            // read.
            return TLinkNodeType == TLinkNodeType.Device && DeviceModelView.ModelInfo.PowerSupplyInfo == null;
        }
        public void ValidateDragDropAllowed(TLinkNodeModelView tlinkNodeAtTarget, TLinkModelView tlinkAtTarget, DragDropInLinkAssignmentRule[] rulesToValidate)
        {
            // Null targets are forwarded as null to the domain validation.
            TLinkNode.ValidateDragDropAllowed(tlinkNodeAtTarget == null ? null : tlinkNodeAtTarget.TLinkNode,
                                    tlinkAtTarget == null ? null : tlinkAtTarget.TLink,
                                    rulesToValidate);
        }

        /// <summary>
        /// Recounts only for TTaps: the first branch is counted, or zero when there is none. The
        /// change notification is raised for every node type.
        /// </summary>
        public void GetDeviceCountInTTap()
        {
            if (TLinkNodeType == TLinkNodeType.TTap)
            {
                if (this.TLinkModelViewCollection.Count != 0)
                {
                    deviceCountInTTap = CalculateNumberOfDevices(this.TLinkModelViewCollection[0].TLinkNodeModelViewCollection);
                }
                else
                {
                    deviceCountInTTap = 0;
                }
            }
            this.RaisePropertyChangedEvent("DeviceCountInTTap");
        }

        /// <summary>
        /// Each device counts one. A power-supplying device with more than one output also adds
        /// every device assigned to each output. TTaps are counted recursively through their first
        /// branch. Example: a plain device, a supply with two outputs holding 2 and 1 devices, and
        /// a TTap whose branch has 2 devices give 1 + (1 + 3) + 2 = 7.
        /// </summary>
        private int CalculateNumberOfDevices(TLinkNodeModelViewCollection tLinkNodeModelViewCollection)
        {
            int count = 0;
            foreach (TLinkNodeModelView item in tLinkNodeModelViewCollection)
            {
                if (item.TLinkNodeType == TLinkNodeType.Device)
                {
                    count++;
                    if (item.IsPowerSupplyingDeviceTLinkNode() && item.DeviceModelView.PowerSupplyOutputModelViewCollection.Count > 1)
                    {
                        //just need to add all assigned power devices now
                        item.DeviceModelView.PowerSupplyOutputModelViewCollection.ToList().ForEach(p => count += p.AssignedPowerDrawnDevices.Count);
                    }
                }
                else if (item.TLinkNodeType == TLinkNodeType.TTap && item.TLinkModelViewCollection.Count > 0)
                {
                    count += CalculateNumberOfDevices(item.TLinkModelViewCollection[0].TLinkNodeModelViewCollection);
                }
            }
            return count;
        }

        /// <summary>
        /// Get devices directly connected to this tlink parent or any device which will added to new child tlink creating
        /// </summary>
        /// <returns></returns>
        private IEnumerable<TLinkNodeModelView> GetDescendantDevicesOnLink()
        {
            // Non-TTap nodes, and TTaps with no branch, return an empty list.
            List<TLinkNodeModelView> result = new List<TLinkNodeModelView>();
            if (TLinkNodeType == TLinkNodeType.TTap)
            {
                if (TLinkModelViewCollection.Count > 0)
                {
                    // Add devices on the Dt link
                    foreach (var child in TLinkModelViewCollection[0].TLinkNodeModelViewCollection)
                    {
                        // While calculation list view count does not include any TTap Indicator. 
                        // When we created any child TLink new TTap Indicator will be created.
                        if (child.DeviceModelView == null)
                        {
                            result.AddRange(child.GetDescendantDevicesOnLink());
                        }
                        else
                        {
                            result.Add(child);
                        }
                    }
                }
            }
            return result;
        }

        public IEnumerable<TLinkNodeModelView> ListOfDescendentDevicesOnLink
        {
            get
            {
                // Rebuilt on every read; nothing is cached.
                return this.GetDescendantDevicesOnLink();
            }
        }
        
        public double GetPowerRequiredByTTapAndVerifyIsCompatibleWithPowerSupplyingDevice(DeviceModelViewBase powerSupplyingDevice, out PowerRequiredByTTapErrorCode powerRequiredByTTapErrorCode)
        {
            // Passes the underlying device to the domain; the error code comes back through the
            // out parameter with the required power.
            double powerRequired = TLinkNode.GetPowerRequiredByTTapAndVerifyIsCompatibleWithPowerSupplyingDevice(powerSupplyingDevice.Device,
                                                                                                                          out powerRequiredByTTapErrorCode);
            return powerRequired;
        }

        public void PowerAllDevicesFromPowerSupplyingDevice()
        {
            this.TLinkNode.PowerAllDevicesFromPowerSupplyingDevice();
        }

        /// <summary>
        /// For a link node
        /// Returns a list of Link if current link node being set to Primary or Alternate
        /// If current link node is not set, returns empty collection
        /// </summary>
        public IEnumerable<Link> LinkAssignedTo
        {
            get { return TLinkNode.GetLinksAssignedTo(); }
        }

        #endregion
   }
}
