/*
 * Wraps an AvailableOption domain object for the user interface and passes IsAuto and the optional
 * model info through to it. The model info getter returns a cached copy rather than reading the
 * domain object. That cache is filled at initialization and refreshed only when the domain object
 * reports a changed value. When the model info is set or cleared and the parent device is a
 * TelneriaELI, the owning area's count of link-assignable objects is moved up or down by one.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System.ComponentModel;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// This class represents the model view for Available option.
    /// </summary>
    public class AvailableOptionModelView : DomainObjectModelViewBase, IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>, IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>
    {
        /// <summary>
        /// Last model info seen from the domain object; it is compared with the current value to
        /// tell a real change from a repeated notification.
        /// </summary>
        private ModelInfo availableOptionalModelInfo;

        /// <summary>
        /// Initializes the model view and caches the current optional model info.
        /// </summary>
        /// <param name="domainObject">The domain object wrapped by this model view.</param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            // Seeds the cache, so the first change notification has a value to compare against.
            this.availableOptionalModelInfo = this.AvailableOption.AvailableOptionalModelInfo;
        }

        /// <summary>
        /// Gets available option.
        /// </summary>
        /// <value>
        /// available option.
        /// </value>
        internal AvailableOption AvailableOption  
        {
            get
            {
                return (AvailableOption)this.DomainObject;
            }
        }

        /// <summary>
        /// Gets or sets option model info.
        /// </summary>
        /// <value>
        /// AvailableOptionalModelInfo value.
        /// </value>
        public ModelInfo AvailableOptionalModelInfo
        {
            get
            {
                return this.availableOptionalModelInfo;
            }

            set
            {
                // Writes only to the domain object, so the getter keeps returning the old cached
                // value until DomainObject_PropertyChanged handles the resulting notification.
                this.AvailableOption.AvailableOptionalModelInfo = value;
            }
        }

        /// <summary>
        /// Get/set the property to AvailableOption.IsAuto.
        /// </summary>
        public bool? IsAuto
        {
            get => this.AvailableOption.IsAuto;
            set => this.AvailableOption.IsAuto = value;
        }

        private AreaModelView AreaModelView
        {
            get
            {
                // Looks upward from the parent model view for the nearest Area ancestor; the as
                // cast yields null if that ancestor is not an AreaModelView.
                return this.ParentModelView.GetAncestorObject(ObjectType.Area) as AreaModelView;
            }
        }

        /// <summary>
        /// Handles property changes of the wrapped domain object.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Notifications whose value equals the cache are ignored, so the area count is
            // adjusted once per actual change and not once per event.
            if ((e.PropertyName == "AvailableOptionalModelInfo") && (this.availableOptionalModelInfo != this.AvailableOption.AvailableOptionalModelInfo))
            {
                // Runs before the cache is refreshed, but it reads the new value from the domain
                // object and not from the cache.
                this.UpdatePowerPanelLinkAssignableItemForLUTELI();
                this.availableOptionalModelInfo = this.AvailableOption.AvailableOptionalModelInfo;
            }

            base.DomainObject_PropertyChanged(sender, e);
        }

        private void UpdatePowerPanelLinkAssignableItemForLUTELI()
        {
            // Only a change between null and a model info moves the count; replacing one model
            // info with another leaves it as it is. The cache still holds the old value here.
            if (this.AvailableOption.IsParentDeviceTelneriaELI && (this.availableOptionalModelInfo == null) != (this.AvailableOption.AvailableOptionalModelInfo == null))
            {
                // Clearing the model info to null gives +1, and assigning one gives -1; setting
                // and then clearing a value nets zero.
                int delta = 1;
                if (this.AvailableOption.AvailableOptionalModelInfo != null)
                {
                    delta = -1;
                }

                this.AreaModelView.UpdateLinkAssignableObjectCount(this.ParentModelView as DeviceModelViewBase, delta);
            }
        }
    }
}
