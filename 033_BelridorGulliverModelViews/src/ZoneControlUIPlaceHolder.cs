/*
 * Pairs a zone control UI model view with the device model view it belongs to, so both can be
 * shown as one item. Both are set only by the two-argument constructor; the parameterless one
 * leaves them null.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class ZoneControlUIPlaceHolder : ModelViewBase
    {
        public ZoneControlUIModelView ZoneControlUIModelView { get; private set; }

        public DeviceModelViewBase DeviceModelView { get; private set; }

        /// <summary>
        /// Comes from the product-type feature flags, so it is the same for every instance.
        /// </summary>
        public bool IsDeviceNameReadOnly
        {
            get
            {
                return FeatureFlagValidatorForProductType.IsDeviceNameReadOnly();
            }
        }
        public ZoneControlUIPlaceHolder()
        {
            this.InitializeMyself();
        }

        public ZoneControlUIPlaceHolder(ZoneControlUIModelView zoneControlUIModelView, DeviceModelViewBase deviceModelView)
        {
            this.InitializeMyself();
            DeviceModelView = deviceModelView;
            ZoneControlUIModelView = zoneControlUIModelView;
        }       
    }
}
