/*
 * Represents the Ethernet node under a processor and decides which devices may be assigned to it:
 * third-party devices, and phantom keypads when the configured product type allows them.
 * Assignment goes through the parent ProcessorModelView. Unassignment and the lookup helpers are
 * static and reach the processor through the device's own ProcessorAssignedTo, so they work
 * without an EthernetModelView at hand. Every check branches the same way: third-party devices
 * first, then the test in IsEthernetAssignablePhantomKeypad. Any other device type is never
 * reported as assigned or assignable, and is never unassigned here.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// EthernetModelView
    /// </summary>
    public class EthernetModelView : DomainObjectModelViewBase
    {
        #region Fields
        /// <summary>
        /// Ethernet string Id
        /// </summary>
        public const int EthernetStringId = 24221;

        /// <summary>
        /// Looked up once, when the class is first used, so every instance shows the same localised
        /// text for the rest of the process.
        /// </summary>
        private static readonly string name = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)EthernetStringId);
        #endregion

        #region Properties
        /// <summary>
        /// Name
        /// </summary>
        public override string Name
        {
            get
            {
                return name;
            }
        }
        /// <summary>
        /// ParentModelView
        /// </summary>
        public override DomainObjectModelViewBase ParentModelView
        {
            get
            {
                return base.ParentModelView;
            }
            protected set
            {
                base.ParentModelView = value;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Get full path of the model view.
        /// </summary>
        public override string GetFullPath()
        {
            // Appends Name directly to the processor's path with no separator, so the result
            // depends on how the parent's path ends.
            return ParentModelView.GetFullPath() + Name;
        }

        /// <summary>
        /// Gets the full path of the model view without considering the root area.
        /// </summary>
        /// <returns>Full path.</returns>
        public override string GetFullPathWithoutRootArea()
        {
            return base.GetFullPathWithoutRootArea();
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Ethernet Model View
        /// </summary>
        internal EthernetModelView(ProcessorModelView processorModelView)
        {
            // The parent processor is set first because every method here reads ParentModelView.
            // AssignEthernetDeviceInternal casts the parent back to ProcessorModelView, which
            // holds because this is the only constructor.
            ParentModelView = processorModelView;
            InitializeMyself();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Checks if the given device is already assigned on this ethernet node or not.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>True if device is already assigned on this ethetnet node or not.</returns>
        public bool IsAssignedOnThisEthernetNode(DeviceModelViewBase device)
        {
            bool isAssigned = false;

            if (device is ThirdPartyDeviceModelView)
            {
                // A device counts as assigned here only if its ProcessorAssignedTo is this node's
                // own processor; a device on another processor gives false.
                isAssigned = (device as ThirdPartyDeviceModelView).ProcessorAssignedTo == this.ParentModelView;
            }
            else if (IsEthernetAssignablePhantomKeypad(device))
            {
                isAssigned = (device as PhantomKeypadDeviceModelView).ProcessorAssignedTo == this.ParentModelView;
            }
            return isAssigned;
        }

        /// <summary>
        /// Ethernet Node Assignment and Unassignment
        /// </summary>
        /// <param name="device">The device.</param>
        public void AssignEthernetDevice(DeviceModelViewBase device)
        {
            if (device is ThirdPartyDeviceModelView thirdPartyDevice)
            {
                // The assignment is recorded on the parent processor, not on this node.
                AssignEthernetDeviceInternal(thirdPartyDevice);
            }
            else if (IsEthernetAssignablePhantomKeypad(device))
            {
                AssignEthernetDeviceInternal(device);
            }
        }

        /// <summary>
        /// Unassigns the ethernet node from the given device. The process unassigns device from processor node (if any) to which it is assigned to on the link.
        /// </summary>
        /// <param name="device">The device.</param>
        public static void UnassignEthernetDevice(DeviceModelViewBase device)
        {
            // Static because it needs no node: it asks whichever processor the device is on to
            // drop it. It does nothing if the device is unassigned or of another type.
            if (device is ThirdPartyDeviceModelView thirdPartyDevice)
            {
                if (thirdPartyDevice.ProcessorAssignedTo != null)
                {
                    thirdPartyDevice.ProcessorAssignedTo.UnassignEthernetDevice(thirdPartyDevice);
                }
            }
            else if (IsEthernetAssignablePhantomKeypad(device))
            {
                var ethernetDevice = (device as PhantomKeypadDeviceModelView);
                if (ethernetDevice.ProcessorAssignedTo != null)
                {
                    ethernetDevice.ProcessorAssignedTo.UnassignEthernetDevice(ethernetDevice);
                }
            }
        }

        /// <summary>
        /// Determines whether [is assigned on ethernet] [the specified device].
        /// </summary>
        /// <param name="device">The device.</param>
        public static bool IsAssignedOnEthernet(DeviceModelViewBase device)
        {
            bool assigned = false;
            if (device is ThirdPartyDeviceModelView)
            {
                // True when the device is on any processor, unlike IsAssignedOnThisEthernetNode,
                // which checks one specific processor.
                assigned = (device as ThirdPartyDeviceModelView).ProcessorAssignedTo != null;
            }
            else if (IsEthernetAssignablePhantomKeypad(device))
            {
                assigned = (device as PhantomKeypadDeviceModelView).ProcessorAssignedTo != null;
            }
            return assigned;
        }

        /// <summary>
        /// Returns whether device is assignable on Ethernet.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>Whether device is assignable on Ethernet.</returns>
        public static bool IsAssignableOnEthernet(DeviceModelViewBase device)
        {
            bool assignable = false;
            // && binds tighter than ||, so this reads as (third-party device with no
            // LinkNodeResponsibleForLinkAssignment) or qualifying phantom keypad. A third-party
            // device already handled by a link node is not assignable on Ethernet.
            if (device is ThirdPartyDeviceModelView && (device as ThirdPartyDeviceModelView).LinkNodeResponsibleForLinkAssignment == null || IsEthernetAssignablePhantomKeypad(device))
            {
                assignable = true;
            }
            return assignable;
        }

        /// <summary>
        /// Returns ethernet node the device is assigned to
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>Ethernet node the device is assigned to</returns>
        public static EthernetModelView GetEthernetNodeAssignedOn(DeviceModelViewBase device)
        {
            EthernetModelView ethernetNode = null;
            if (device is ThirdPartyDeviceModelView)
            {
                // ProcessorAssignedTo is dereferenced without a null check, so the device has to
                // be assigned already, for example after IsAssignedOnEthernet returned true.
                ethernetNode = (device as ThirdPartyDeviceModelView).ProcessorAssignedTo.EthernetNode;
            }
            else if (IsEthernetAssignablePhantomKeypad(device))
            {
                ethernetNode = (device as PhantomKeypadDeviceModelView).ProcessorAssignedTo.EthernetNode;
            }
            return ethernetNode;
        }
        #endregion

        #region Privates

        /// <summary>
        /// Assigns the ethernet device.
        /// </summary>
        /// <param name="ethernetDevice">The ethernet device that needs to be assigned.</param>
        private void AssignEthernetDeviceInternal(DeviceModelViewBase ethernetDevice)
        {
            (this.ParentModelView as ProcessorModelView).AssignEthernetDevice(ethernetDevice);
        }
        #endregion

        #region Helper

        /// <summary>
        /// Private method which returns whether given device is a Phantom Keypad device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>Whether given device is a Phantom Keypad device.</returns>
        private static bool IsEthernetAssignablePhantomKeypad(DeviceModelViewBase device)
        {
            var phantomKeypad = device as PhantomKeypadDeviceModelView;
            // The product-type check runs first, so for other product types no phantom keypad
            // qualifies and every helper above handles third-party devices only. The null check on
            // the cast comes before ControlStationDeviceInfo is read, and && stops at the first
            // false.
            return GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()
                && phantomKeypad != null
                && phantomKeypad.ControlStationDeviceInfo.ControlStationDeviceType.IsPhantomKeypad();
        }
        #endregion

        #region Overridden methods

        /// <summary>
        /// Compare 2 EthernetModelView for equality.
        /// </summary>
        /// <param name="modelView">The EthernetModelView.</param>
        /// <returns>Whether the 2 Ethernet Model Views are equal or not.</returns>
        public override bool Equals(DomainObjectModelViewBase modelView)
        {
            // Two Ethernet nodes are equal when their parent processors have the same Id; a model
            // view of any other type is never equal.
            return modelView is EthernetModelView && modelView.ParentModelView.Id == this.ParentModelView.Id;
        }
        #endregion
    }
}
