/*
 * Builds the devices screen by placing three child composers into regions of the composite view.
 * The device and equipment location composers share one region, and the partition walls composer
 * gets its own. When the design action changes, the matching location view is activated by the
 * name it was given in the constructor, so those names must stay in step. Changes that arrive
 * before the composer is initialized are ignored.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Composes the <see cref="DevicesView"/>
    /// </summary>
    public class DevicesViewComposer : CompositeViewComposer<DevicesView>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicesViewComposer"/> class.
        /// </summary>
        /// <param name="devicesViewModel">DevicesViewModel</param>
        /// <param name="deviceLocationsViewComposer">deviceLocationsViewComposer</param>
        /// <param name="equipmentLocationsViewComposer">equipmentLocationsViewComposer</param>
        /// <param name="partitionWallsViewComposer">partitionWallsViewComposer</param>
        public DevicesViewComposer(DevicesViewModel devicesViewModel, DeviceLocationsViewComposer deviceLocationsViewComposer, EquipmentLocationsViewComposer equipmentLocationsViewComposer, ViewComposer<PartitionWallsViewModel, PartitionWallsView> partitionWallsViewComposer)
            : base(devicesViewModel)
        {
            // These view names are the keys that DesignActionChanged later passes to
            // ActivateViewInRegion; renaming one here without changing it there leaves that view
            // unreachable.
            deviceLocationsViewComposer.ViewName = "DeviceLocationsView";
            equipmentLocationsViewComposer.ViewName = "EquipmentLocationsView";
            partitionWallsViewComposer.ViewName = "PartitionWallsView";

            // Both location composers go into the same region, and DesignActionChanged decides
            // which of the two is active.
            this.AddViewComposerToRegion(DevicesViewModel.DeviceLocationRegion, deviceLocationsViewComposer, equipmentLocationsViewComposer);
            // The partition walls region is named by a string literal here, unlike the device
            // region, which uses the view model's constant.
            this.AddViewComposerToRegion("PartitionWallsRegion", partitionWallsViewComposer);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Listens for design-action selector changes; DesignActionChanged maps each action to
            // the view it should show.
            this.EventMessenger.SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(this, this.DesignActionChanged, null, false);
        }

        #endregion

        #region Event Handlers

        private void DesignActionChanged(UIEventArgs<DesignAction> eventArgs)
        {
            // Events raised before the composer has set up its regions would try to activate views
            // that are not yet registered, so they are dropped.
            if (!this.IsInitialized)
            {
                return;
            }

            DesignAction designAction = eventArgs.Data;
            // Only DefineControls and DefineEquipment switch views; any other action leaves the
            // view that is currently active in place.
            if (designAction == DesignAction.DefineControls)
            {
                this.ActivateViewInRegion(DevicesViewModel.DeviceLocationRegion, "DeviceLocationsView");
            }
            else if (designAction == DesignAction.DefineEquipment)
            {
                this.ActivateViewInRegion(DevicesViewModel.DeviceLocationRegion, "EquipmentLocationsView");
            }
        }

        #endregion
    }
}
