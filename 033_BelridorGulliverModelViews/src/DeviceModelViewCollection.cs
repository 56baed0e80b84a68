/*
 * Wraps a read-only observable collection of devices in model views, picking the model view type
 * from each device's runtime type. When the owner is a control station or an enclosure model view,
 * the collection also listens to that owner's device collection so it follows later changes.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents a collection of device model view objects
    /// </summary>
    public class DeviceModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<DomainDeviceBase, DeviceModelViewBase>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="DeviceModelViewCollection"/>
        /// </summary>
        /// <param name="deviceCollection">Observable Collection of device</param>
        public DeviceModelViewCollection(BelridorObservableReadOnlyCollection<DomainDeviceBase> deviceCollection, DomainObjectModelViewBase ownerModelView)
            :
                base(deviceCollection, ownerModelView)
        {
            // Owners of any other type get no extra subscription here.
            if (ownerModelView is ControlStationModelView)
                ((ControlStationModelView)ownerModelView).ControlStation.ObservableControlStationDevices.CollectionChanged += DomainObjectObservableCollection_CollectionChanged;
            else if (ownerModelView is EnclosureModelView)
            {
                ((EnclosureModelView)ownerModelView).Enclosure.ObservableEnclosureDevices.CollectionChanged += DomainObjectObservableCollection_CollectionChanged;
            }
        }

        #endregion Constructors

        /// <summary>
        /// The first matching type test wins, so a device type must be tested before any type it
        /// derives from. ControlStationDevice and EnclosureDevice act as fallbacks for their
        /// families, and an object that matches no test yields null.
        /// </summary>
        protected override DeviceModelViewBase InstantiateModelView(DomainDeviceBase domainObject)
        {
            DeviceModelViewBase deviceModelView = null;

            if (domainObject is DynamicKeypad)
                deviceModelView = GetModelView<DynamicKeypadModelView>(domainObject);
            else if (domainObject is DMXControlStationDevice)
                deviceModelView = GetModelView<DMXControlStationDeviceModelView>(domainObject);
            else if (domainObject is SliderControlStationDevice)
                deviceModelView = GetModelView<SliderControlStationDeviceModelView>(domainObject);
            else if (domainObject is LoadControlStationDevice)
                deviceModelView = GetModelView<LoadControlStationDeviceModelView>(domainObject);
            else if (domainObject is ReceptacleControlStationDevice)
                deviceModelView = GetModelView<ReceptacleControlStationDeviceModelView>(domainObject);
            else if (domainObject is VoiceCommandKeypad)
                deviceModelView = GetModelView<VoiceCommandKeypadModelView>(domainObject);
            else if (domainObject is PhantomKeypad)
                deviceModelView = GetModelView<PhantomKeypadDeviceModelView>(domainObject);
            else if (domainObject is ControlStationDevice)
                deviceModelView = GetModelView<ControlStationDeviceModelView>(domainObject);
            else if (domainObject is EnclosureDevice)
            {
                // Enclosure devices are split further. Processors are checked first, then
                // third-party devices are found through the enclosure device type in their model
                // info, and everything else becomes a plain enclosure device model view.
                EnclosureDevice enclosureDevice = (EnclosureDevice) domainObject;
                if (enclosureDevice.IsProcessor) deviceModelView = GetModelView<ProcessorModelView>(domainObject);
                else if (
                    enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsThirdPartyDevice())
                    deviceModelView = GetModelView<ThirdPartyDeviceModelView>(domainObject);
                else deviceModelView = GetModelView<EnclosureDeviceModelView>(domainObject);
            }
            return deviceModelView;
        }
    }
}
