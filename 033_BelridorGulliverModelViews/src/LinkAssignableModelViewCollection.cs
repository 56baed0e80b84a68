/*
 * Wraps link-assignable domain objects in model views typed as ILinkAssignableModelView, using the
 * same type-to-model-view mapping as the device collection. Unlike that collection, its
 * constructor adds no subscriptions of its own and only hands the source and owner to the base
 * class.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents a collection of ILinkAssignableModel View
    /// </summary>
    public class LinkAssignableModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<ILinkAssignable, ILinkAssignableModelView>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="LinkAssignableModelViewCollection"/>
        /// </summary>

        public LinkAssignableModelViewCollection(BelridorObservableReadOnlyCollection<ILinkAssignable> linkAssignableCollection, DomainObjectModelViewBase ownerModelView)
            :
                base(linkAssignableCollection, ownerModelView)
        { }
        #endregion Constructors
        #region Properties
        /// <summary>
        /// Gets the parent <see cref="ModelViewBase"/>
        /// Helper Property needed by multiple Link Assignable Modelviews
        /// </summary>

        public DomainObjectModelViewBase ParentModelView { get { return OwnerOfCollection; } }
        #endregion Properties
        /// <summary>
        /// Keeping this mapping identical to the one in DeviceModelViewCollection means a domain
        /// object gets the same model view type whichever of the two lists creates it.
        /// </summary>
        protected override ILinkAssignableModelView InstantiateModelView(ILinkAssignable domainObject)
        {
            ILinkAssignableModelView linkAssignableModelView = null;
            
            // Tests run top to bottom and the first match wins, so more derived types must stay
            // above ControlStationDevice and EnclosureDevice.
            if (domainObject is DynamicKeypad)
                linkAssignableModelView = GetModelView<DynamicKeypadModelView>(domainObject);
            else if (domainObject is DMXControlStationDevice)
                linkAssignableModelView = GetModelView<DMXControlStationDeviceModelView>(domainObject);
            else if (domainObject is SliderControlStationDevice)
                linkAssignableModelView = GetModelView<SliderControlStationDeviceModelView>(domainObject);
            else if (domainObject is LoadControlStationDevice)
                linkAssignableModelView = GetModelView<LoadControlStationDeviceModelView>(domainObject);
            else if (domainObject is ReceptacleControlStationDevice)
                linkAssignableModelView = GetModelView<ReceptacleControlStationDeviceModelView>(domainObject);
            else if (domainObject is VoiceCommandKeypad)
                linkAssignableModelView = GetModelView<VoiceCommandKeypadModelView>(domainObject);
            else if (domainObject is PhantomKeypad)
                linkAssignableModelView = GetModelView<PhantomKeypadDeviceModelView>(domainObject);
            else if (domainObject is ControlStationDevice)
                linkAssignableModelView = GetModelView<ControlStationDeviceModelView>(domainObject);
            else if (domainObject is EnclosureDevice)
            {
                EnclosureDevice enclosureDevice = (EnclosureDevice)domainObject;
                // The processor test runs before the third-party test, so a processor is never
                // shown as a third-party device.
                if (enclosureDevice.IsProcessor) linkAssignableModelView = GetModelView<ProcessorModelView>(domainObject);
                else if (
                    enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsThirdPartyDevice())
                    linkAssignableModelView = GetModelView<ThirdPartyDeviceModelView>(domainObject);
                else linkAssignableModelView = GetModelView<EnclosureDeviceModelView>(domainObject);
            }

            // Null for any ILinkAssignable whose type matches none of the tests.
            return linkAssignableModelView;
        }
    }
}
