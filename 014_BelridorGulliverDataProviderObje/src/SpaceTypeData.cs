/*
 * Passes a space type's transparency and its red, green and blue values through as longs, with no
 * conversion or default handling.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SpaceTypeData : DataObjectBase
    {
        #region Constructor
        private SpaceType spaceType;

        public SpaceTypeData(IDomainObject domainObject)
        : base(domainObject)
        {
            // Null for any other domain type, which makes all four properties throw
            // NullReferenceException.
            spaceType = domainObject as SpaceType;
        }
        #endregion

        #region Properties
        public long Transparency => spaceType.Transparency;

        public long Red => spaceType.Red;

        public long Green => spaceType.Green;

        public long Blue => spaceType.Blue;
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Once this is cleared, the four colour properties can no longer be read.
                    spaceType = null;
                }

                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
