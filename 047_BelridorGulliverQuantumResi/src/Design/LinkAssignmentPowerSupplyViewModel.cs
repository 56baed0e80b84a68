/*
 * Backs the popup that adds a power supply to the communication link of the device selected during
 * link assignment. Selection events fill SelectedDeviceModelViewBase, and for wiring-tree nodes
 * also SelectedTLinkNodeModelView. Changing the device makes bindings re-read PowerSupplyList,
 * which filters the available supplies against that device's link. AddPowerSupply creates the
 * chosen supply in the device's area and reorders the link around it. When the link needs T-tap
 * wiring, it also moves the supply's tree node, then announces the addition and closes the popup.
 * Automatic reordering on the link is switched off around each of these changes.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    //Disable this warning for not defining a default constructor
#pragma warning disable 1591, 1573, 1572

    /// <summary>
    /// ViewModel class that provides properties and commands for
    /// the View (LinkAssignmentPowerSupplyView).
    /// </summary>
    public class LinkAssignmentPowerSupplyViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the last list built by the PowerSupplyList getter; ClosePopup clears it and sets
        /// it to null.
        /// </summary>
        List<ModelInfo> powerSupplyList;
        private ModelInfo selectedPowerSupply;
        DeviceModelViewBase selectedDeviceModelViewBase;
        TLinkNodeModelView tLinkNodeModelView;

        public ICommand AddPowerSupplyCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// This is the supply that AddPowerSupply creates. Every read of PowerSupplyList sets it
        /// back to the first entry.
        /// </summary>
        public ModelInfo SelectedPowerSupply
        {
            get
            {
                return selectedPowerSupply;
            }
            set
            {
                if (selectedPowerSupply != value)
                {
                    selectedPowerSupply = value;
                    OnPropertyChanged("SelectedPowerSupply");
                }
            }
        }

        /// <summary>
        /// Rebuilt on every read from the project's plug-in supplies, always dropping obsolete
        /// ones. With a device selected, a supply must also have supply info and meet one of two
        /// conditions. Either the product supports the advanced canvas features and the supply's
        /// link-type list is empty or contains the device's link type, or the supply has nonzero
        /// power per output and an enclosure that is not a cellular supply.
        /// </summary>
        public List<ModelInfo> PowerSupplyList
        {
            get
            {
                if (SelectedDeviceModelViewBase != null)
                {
                    var selectedLinkType = SelectedDeviceModelViewBase.LinkToCommunicationsMasterDevice.LinkType;
                    powerSupplyList = ProjectModelView.GetPluginPowerSuppliesPowerAndPanels(ProjectModelView.GetInstance.TransformerPlug).Where(powerSupply => !powerSupply.IsObsolete
                        && powerSupply.PowerSupplyInfo != null
                        && (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures()
                        && (!powerSupply.PowerSupplyInfo.LinkTypeList.Any() ||
                        powerSupply.PowerSupplyInfo.LinkTypeList.Contains(selectedLinkType))
                        || (powerSupply.PowerSupplyInfo.MaximumPowerPerOutput != 0u &&
                        powerSupply.EnclosureDeviceInfo != null &&
                        !powerSupply.EnclosureDeviceInfo.EnclosureDeviceType.IsCellularPowerSupply()))).ToList();
                }
                else
                {
                    powerSupplyList = ProjectModelView.GetPluginPowerSuppliesPowerAndPanels(ProjectModelView.GetInstance.TransformerPlug).Where(powerSupply => !powerSupply.IsObsolete).ToList();
                }
                // Each read overwrites the current choice with the first entry, so any view that
                // re-reads the list resets the selection.
                SelectedPowerSupply = powerSupplyList.FirstOrDefault();
                return powerSupplyList;
            }
        }

        /// <summary>
        /// Also raises a change for PowerSupplyList so bound controls re-read the list filtered for
        /// the new device's link type.
        /// </summary>
        public DeviceModelViewBase SelectedDeviceModelViewBase
        {
            get
            {
                return selectedDeviceModelViewBase;
            }
            set
            {
                if (selectedDeviceModelViewBase != value)
                {
                    selectedDeviceModelViewBase = value;
                    OnPropertyChanged("SelectedDeviceModelViewBase");
                    OnPropertyChanged("PowerSupplyList");
                }
            }
        }

        public TLinkNodeModelView SelectedTLinkNodeModelView
        {
            get
            {
                return tLinkNodeModelView;
            }
            set
            {
                if (tLinkNodeModelView != value)
                {
                    tLinkNodeModelView = value;
                    OnPropertyChanged("SelectedTLinkNodeModelView");
                }
            }
        }
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Handles only selection events from the link-assignment context whose data is a
            // device or a wiring-tree node.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnDeviceModelViewSelected, args => args.UIContext == QuantumResiUIContext.LinkAssignment 
            && (args.Data is DeviceModelViewBase || args.Data is TLinkNodeModelView), false);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            AddPowerSupplyCommand = new DelegateCommand<object>(AddPowerSupply);
            CancelCommand = new DelegateCommand<object>(Cancel);
        }

        /// <summary>
        /// Uses the first link node of the selected device that is not the link owner; its
        /// LinkAssignedTo is the link that receives the supply. A validation failure while creating
        /// the supply is shown and leaves powerSupplyModelView null. In that case nothing more
        /// happens and the popup stays open.
        /// </summary>
        private void AddPowerSupply(object parameter)
        {
            if (SelectedPowerSupply != null)
            {
                EnclosureModelView powerSupplyModelView = null;
                var linkNodeModelViewAssignedTo = SelectedDeviceModelViewBase.LinkNodeModelViewCollection.Where(link => !link.IsLinkOwner).ToList()[0];
                try
                {
                    // Reordering is off while the device group is created, and the finally turns
                    // it back on even if creation throws. The link is then reordered explicitly
                    // below.
                    linkNodeModelViewAssignedTo.LinkAssignedTo.SkipReordering = true;
                    try
                    {
                        powerSupplyModelView = (EnclosureModelView)SelectedDeviceModelViewBase.AreaModelView.AddNewDeviceGroup(SelectedPowerSupply);
                    }
                    finally
                    {
                        linkNodeModelViewAssignedTo.LinkAssignedTo.SkipReordering = false;
                    }
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
                //Add Power Supply only if there are devices in it.
                if (powerSupplyModelView != null && powerSupplyModelView.DeviceModelViewCollection.Count > 0)
                {
                    // Placement always uses the first device of the new group together with the
                    // selected device.
                    try
                    {
                        if (linkNodeModelViewAssignedTo.LinkAssignedTo.RequiresTTapLink)
                        {
                            // For links requiring T-tap wiring, the reorder and the tree-node move
                            // both run with automatic reordering off.
                            linkNodeModelViewAssignedTo.LinkAssignedTo.SkipReordering = true;
                            try
                            {
                                linkNodeModelViewAssignedTo.LinkAssignedTo.ReorderDevices(powerSupplyModelView.DeviceModelViewCollection[0], SelectedDeviceModelViewBase, null);
                                ManageTTapLinkAfterAddingPowerSupply(powerSupplyModelView, linkNodeModelViewAssignedTo);
                            }
                            finally
                            {
                                linkNodeModelViewAssignedTo.LinkAssignedTo.SkipReordering = false;
                            }
                        }
                        else
                        {
                            linkNodeModelViewAssignedTo.LinkAssignedTo.ReorderDevices(powerSupplyModelView.DeviceModelViewCollection[0], SelectedDeviceModelViewBase, null);
                        }
                        // Shows the new supply expanded in the link-assigned item tree.
                        powerSupplyModelView.DeviceModelViewCollection[0].IsExpanded[QuantumResiUIContext.LinkAssignedItemTree] = true;
                        // Other views learn of the new supply through this event, which is
                        // published before the popup closes.
                        UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.LinkAssignmentPowerSupplyView, QuantumResiUICommunicationType.NewPowerSupplyAdded);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                        ClosePopup();
                    }
                    catch (PreValidationException ex)
                    {
                        // If reordering fails, the error is shown and the popup stays open, with
                        // the supply already created in the area.
                        MessageDialogService.ShowError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Method to manage T-Tap link after adding power supply
        /// </summary>
        /// <remarks>Do not change the sort order, if the power supply is getting added in the middle of link</remarks>
        /// <param name="enclosureModelView">Power supply</param>
        /// <param name="linkNodeModelView">Link node of copied item</param>
        /// | NOTE : - The below logic is moved here and added as a separate method so as to keep the link assignment 
        /// approach to adding ttap links and power supplies seperate from that in canvas
        private void ManageTTapLinkAfterAddingPowerSupply(EnclosureModelView enclosureModelView, LinkNodeModelView linkNodeModelView)
        {
            // Finds, in the link's root wiring tree, the node created for the new supply's first
            // device.
            var tLinkNodeModelView = linkNodeModelView.LinkAssignedTo.RootTLinkModelView.TLinkNodeModelViewCollection
                .First(tLinkNode => tLinkNode.DeviceModelView != null && tLinkNode.DeviceModelView == enclosureModelView.DeviceModelViewCollection[0]);
            // Requires a wiring-tree node to have been selected; the supply node is moved within
            // that node's parent tree.
            var parentTLinkModelView = SelectedTLinkNodeModelView.ParentModelView as TLinkModelView;
            // For example, a selected node at Index 4 gives a target of 3, and the node checked
            // next is element 2 of the parent's collection.
            int index = SelectedTLinkNodeModelView.Index - 1; // Before power supply insertion
            if (index > 0)
            {
                var previousTLinkNodeModelView = parentTLinkModelView.TLinkNodeModelViewCollection.ElementAt(index - 1);
                // If the previous node's device sits in an enclosure flagged IsQSDinRailPanel, the
                // target becomes the SortOrder of the first node of that device group. This moves
                // the supply to where the group starts instead of between its nodes.
                if (previousTLinkNodeModelView.AssociatedDeviceModelView is EnclosureDeviceModelView previousEnclosureDeviceModelView)
                {
                    if (((EnclosureModelView)previousEnclosureDeviceModelView.ParentModelView).IsQSDinRailPanel)
                        index = previousTLinkNodeModelView.AllTLinkNodesOfParentDeviceGroup.First().SortOrder;
                }
            }
            // The node is moved into the daisy chain first, so power assignment for the supply
            // runs with the node already at its new position.
            parentTLinkModelView.MoveTLinkNodeToDaisyChain(tLinkNodeModelView, parentTLinkModelView, index, true);
            parentTLinkModelView.ManagePowerAssignmentForPowerSupply(tLinkNodeModelView);
        }

        private void ClosePopup()
        {
            // The null check goes through the getter, which rebuilds the list before it is cleared
            // and dropped. The change notification lets bindings see the emptied list before the
            // popup registered under this key closes.
            if (PowerSupplyList != null)
            {
                powerSupplyList.Clear();
                powerSupplyList = null;
                RaisePropertyChangedEvent("PowerSupplyList");
            }
            this.ClosePopupView("LinkAssignmentPowerSupplyKey");
        }
        /// <summary>
        /// Closes without adding anything, clearing the list the same way as after a successful
        /// addition.
        /// </summary>
        private void Cancel(object parameter)
        {
            ClosePopup();
        }

        /// <summary>
        /// A device selection leaves the stored tree node as it was. A tree-node selection stores
        /// the node and then takes its device, which in turn refreshes the supply list.
        /// </summary>
        private void OnDeviceModelViewSelected(UIEventArgs args)
        {
            if (args.Data is DeviceModelViewBase)
            {
                SelectedDeviceModelViewBase = (DeviceModelViewBase)args.Data;
            }
            else if (args.Data is TLinkNodeModelView)
            {
                SelectedTLinkNodeModelView = (TLinkNodeModelView)args.Data;
                SelectedDeviceModelViewBase = SelectedTLinkNodeModelView.DeviceModelView;
            }
            OnPropertyChanged("IsExistingPowerSupplyOnLinkAvailable");
            // For a shade, the list is rebuilt here and the first supply that is neither a DIN
            // rail panel nor a cellular supply becomes the default; with none, nothing is chosen.
            if (SelectedDeviceModelViewBase != null && SelectedDeviceModelViewBase.IsShade)
            {
                // Set the default power supply in case of a shade.
                SelectedPowerSupply = PowerSupplyList.FirstOrDefault(powersupply => powersupply.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.QSDinRailPanel
                && powersupply.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.CellularPowerSupply);
            }
        }
    }
}
