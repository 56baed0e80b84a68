/*
 * Holds the configuration record of one configurable product and loads it on the first read of
 * Value. Fetch keeps a stored record only when the owner is configurable and the
 * ProductConfigurationFull feature flag is on. In that same case, when nothing is stored, it
 * creates an unsaved record; otherwise it leaves the value empty.
 */
using System.ComponentModel;

using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// ProductConfigurationInformation is a single child of type ProductConfigurationInformation
    /// </summary>
    internal class ProductConfigurationInformationSingleChild<P> : DomainObjectSingleChildBase<ProductConfigurationInformation, P>
           where P : ProjectDomainObjectBase, IConfigurableProduct
    {
        #region Constructor/Destructor

        public ProductConfigurationInformationSingleChild(P owner, PropertyChangedEventHandler propertyChangedEventHandler)
            : base(owner, null, propertyChangedEventHandler)
        {
        }

        public ProductConfigurationInformationSingleChild(P owner)
            : base(owner, null)
        {
        }

        #endregion Constructor/Destructor

        #region Public Properties

        public override ProductConfigurationInformation Value
        {
            get
            {
                // hasFetched stops a second load when the first one left the value null.
                if (base.Value == null && !this.hasFetched)
                {
                    this.Fetch();
                }
                return base.Value;
            }
        }

        #endregion Public Properties   

        #region Public Methods

        public override void Fetch()
        {
            // Set before loading, so Value won't call Fetch again even if the load throws.
            this.hasFetched = true;
            var retVal = ProductConfigurationInformation.FetchByParentId(Owner.Id);
            var shouldEnableConfiguration = Owner.IsConfigurableProduct && FeatureFlagType.ProductConfigurationFull.IsFeatureFlagEnabled();

            // A stored record is cleared when configuration is disabled; with no stored record and
            // configuration disabled, nothing changes.
            if (retVal != null)
            {
                if (shouldEnableConfiguration)
                {
                    this.Set(retVal);
                }
                else
                {
                    Clear();
                }

            }
            else if (shouldEnableConfiguration)
            {
                this.SetNew();
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The new record takes the owner as its parent, which passes the constructor's
        /// IConfigurableProduct check because P is constrained to that interface.
        /// </summary>
        private void SetNew()
        {
            var productConfigurationInformation = new ProductConfigurationInformation(Owner);
            Set(productConfigurationInformation);
        }
        #endregion Private Methods      

        #region Private Fields (Members)
        private bool hasFetched;
        #endregion Private Fields (Members)
    }
}
