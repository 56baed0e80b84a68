/*
 * Drives the device tree of the firmware upgrade screen. It loads the leaf areas and shows only
 * those devices that are ticked in the link selection context and await firmware allocation. It
 * reads ticks from the link context and writes them only in its own UI context. Link events copy
 * device ticks across and recompute the parent areas. Area toggles push their tick down to
 * devices, and device toggles recompute the parent area. Every change ends by publishing a
 * selection-changed event.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    public class PegasusFirmwareUpgradeDeviceSelectionTreeViewModel : TreeViewModel
    {
        /// <summary>
        /// The list stays empty until the view-loaded event fills it, so the tree shows nothing
        /// before then.
        /// </summary>
        private List<AreaModelView> allLeafAreas = new List<AreaModelView>();

        public override ICollection SourceCollection
        {
            get
            {
                return allLeafAreas;
            }
        }

        /// <summary>
        /// After each incoming link selection event, this property is announced as changed so that
        /// bound trees filter again.
        /// </summary>
        public Predicate<object> IsVisibleInTreeViewPredicate
        {
            get
            {
                return IsVisibleInTreeView;
            }
        }

        public ICommand ToggleAreaSelectionCommand { get; private set; }

        public ICommand ToggleDeviceSelectionCommand { get; private set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // The two ToggleSelection overloads are picked by parameter type: an area pushes its
            // tick down to its devices, and a device pushes its tick up to its area.
            ToggleAreaSelectionCommand = new DelegateCommand<AreaModelView>(ToggleSelection);
            ToggleDeviceSelectionCommand = new DelegateCommand<IPegasusFirmwareUpgradableObject>(ToggleSelection);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPegasusDevicesFirmwareUpgradeViewLoaded, QuantumResiUICommunicationType.OpenPegasusDevicesFirmwareUpgradeView);
            // Only events from the link selection context that carry a device sequence get
            // through, which lets OnPegasusDeviceSelectionChanged cast Data without checking it.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPegasusDeviceSelectionChanged, QuantumResiUICommunicationType.PegasusDeviceFirmwareUpgradeSelectionChanged, args => args.UIContext == QuantumResiUIContext.PegasusFirmwareUpgradeLinkSelection && args.Data is IEnumerable<IPegasusFirmwareUpgradableObject>);
        }

        /// <summary>
        /// When the PegasusDevicesFirmwareUpgradeView loads, get all leaf areas and expand them.
        /// Also, deselect those areas and all devices under them.
        /// </summary>
        private void OnPegasusDevicesFirmwareUpgradeViewLoaded(UIEventArgs args)
        {
            // The whole list is replaced rather than updated, so the SourceCollection change at
            // the end is needed for bound views to see the new areas.
            allLeafAreas = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas(false);

            allLeafAreas.ForEach((area) => {
                // Every leaf area and each of its devices starts expanded and unticked in this
                // context, so no earlier tick remains.
                area.IsExpanded[UIContext] = true;
                area.IsSelected[UIContext] = false;

                area.GetPegasusAssignableObjects().ForEach((device) => {
                    device.IsSelected[UIContext] = false;
                });
            });

            OnPropertyChanged("SourceCollection");
        }

        /// <summary>
        /// When a device is selected from left hand side of FW upgrade selection link view, the device and its corresponding area should
        /// be selected.
        /// </summary>
        /// <param name="args">Arguments containing reference to selected device.</param>
        private void OnPegasusDeviceSelectionChanged(UIEventArgs args)
        {
            var devices = (IEnumerable<IPegasusFirmwareUpgradableObject>)args.Data;

            foreach (var device in devices)
            {
                // Copies each device's tick from the link selection context into this view model's
                // context.
                device.IsSelected[UIContext] = device.IsSelected[QuantumResiUIContext.PegasusFirmwareUpgradeLinkSelection];
            }

            // GetParentArea yields null for devices without an area, and OfType drops that null;
            // Distinct recomputes each area once. For example, devices A and B in Kitchen plus
            // device C with no area give only Kitchen.
            var parentAreas = devices.Select(device => GetParentArea(device))
                                      .Distinct()
                                      .OfType<AreaModelView>();

            foreach (var parentArea in parentAreas)
            {
                SelectDeselectArea(parentArea);
            }
            OnPropertyChanged("IsVisibleInTreeViewPredicate");

            RaisePegasusDeviceFirmwareUpgradeSelectionChangedEvent();
        }

        private void ToggleSelection(AreaModelView areaModelView)
        {
            // This acts only when the area has a value in this context. The area's current tick is
            // copied down as it is; nothing here flips it.
            if (areaModelView.IsSelected.ContainsContext(UIContext))
            {
                SelectDeselectDescendants(areaModelView);
                RaisePegasusDeviceFirmwareUpgradeSelectionChangedEvent();
            }
        }

        private void ToggleSelection(IPegasusFirmwareUpgradableObject device)
        {
            SelectDeselectAncestor(device);
            RaisePegasusDeviceFirmwareUpgradeSelectionChangedEvent();
        }

        private void SelectDeselectAncestor(IPegasusFirmwareUpgradableObject device)
        {
            AreaModelView parentArea = GetParentArea(device);
            if (parentArea != null)
            {
                SelectDeselectArea(parentArea);
            }
        }

        private void SelectDeselectDescendants(AreaModelView areaModelView)
        {
            // Hidden devices, meaning those not chosen in the link tree or not awaiting
            // allocation, keep their current tick.
            foreach (var device in areaModelView.GetPegasusAssignableObjects().Where((device) => IsVisibleInTreeView(device)))
            {
                device.IsSelected[UIContext] = areaModelView.IsSelected[UIContext];
            }
        }

        private void RaisePegasusDeviceFirmwareUpgradeSelectionChangedEvent()
        {
            var eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.PegasusDeviceFirmwareUpgradeSelectionChanged);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }

        private void SelectDeselectArea(AreaModelView areaModelView)
        {
            // ContainsContext is checked first so that devices without a value in this context
            // count as unticked. For example, an area with three devices and one ticked becomes
            // ticked, while an area with none ticked becomes unticked.
            if (areaModelView.GetPegasusAssignableObjects().Any(lamp => lamp.IsSelected.ContainsContext(UIContext) && lamp.IsSelected[UIContext]))
            {
                areaModelView.IsSelected[UIContext] = true;
            }
            else
            {
                areaModelView.IsSelected[UIContext] = false;
            }
        }

        private bool IsVisibleInTreeView(object parameter)
        {
            bool isVisible = false;
            // Any other object type, or a parameter that is not a DomainObjectModelViewBase, stays
            // hidden.
            switch ((parameter as DomainObjectModelViewBase)?.ObjectType)
            {
                case ObjectType.FloorAreaType:
                    isVisible = IsVisibleInTreeView(parameter as AreaModelView);
                    break;
                case ObjectType.GateWayArgonFirmwareUpgradeType:
                case ObjectType.PegasusFirmwareUpdateType:
                case ObjectType.PegasusDeviceType:
                    isVisible = IsVisibleInTreeView(parameter as IPegasusFirmwareUpgradableObject);
                    break;
            }

            return isVisible;
        }

        private bool IsVisibleInTreeView(AreaModelView areaModelView)
        {
            // An area shows only while at least one of its devices would show.
            return areaModelView.GetPegasusAssignableObjects().Any(device => IsVisibleInTreeView(device));
        }

        private bool IsVisibleInTreeView(IPegasusFirmwareUpgradableObject device)
        {
            // ContainsContext is checked first so that a device with no value in the link
            // selection context counts as hidden.
            return device.DeviceFirmwareStatus == DeviceFirmwareStatusEnum.AwaitFirmwareAllocation
                    && device.IsSelected.ContainsContext(QuantumResiUIContext.PegasusFirmwareUpgradeLinkSelection)
                    && device.IsSelected[QuantumResiUIContext.PegasusFirmwareUpgradeLinkSelection];
        }

        private AreaModelView GetParentArea(IPegasusFirmwareUpgradableObject device)
        {
            // Returns null when GetAncestorObject gives nothing or gives something other than an
            // AreaModelView.
            return device.GetAncestorObject(ObjectType.FloorAreaType) as AreaModelView;
        }
    }
}
