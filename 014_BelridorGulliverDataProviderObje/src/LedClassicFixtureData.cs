/*
 * Exposes an LED classic fixture's info ID and its chassis and shell finish IDs for transfer, on
 * top of FixtureData. Finishes that are not set are sent as 0.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LedClassicFixtureData : FixtureData
    {
        private LedClassicFixture ledClassicFixture;

        public LedClassicFixtureData(IDomainObject domainObject)
            : base(domainObject)
        {
            this.ledClassicFixture = domainObject as LedClassicFixture;
        }

        public long LedFixtureInfoIdProcessor
        {
            get
            {
                // The fixture info goes through the shared GetDefaultID, while the finishes use
                // the local GetDefaultDimensionId below.
                return GetDefaultID(ledClassicFixture.LedClassicFixtureInfo);
            }
        }

        public long ChassisFinishIdProcessor
        {
            get
            {
                return GetDefaultDimensionId(ledClassicFixture.ChassisFinish);
            }
        }

        public long ShellFinishIdProcessor
        {
            get
            {
                return GetDefaultDimensionId(ledClassicFixture.ShellFinish);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    ledClassicFixture = null;
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Maps a missing dimension to 0 and any other dimension to its ID. For example, a shell
        /// finish with ID 7 yields 7, and no shell finish yields 0.
        /// </summary>
        private long GetDefaultDimensionId(LedClassicFixtureDimension ledClassicFixtureDimension)
        {
            long defaultValue = 0;
            if (ledClassicFixtureDimension != null)
            {
                defaultValue = ledClassicFixtureDimension.ID;
            }
            return defaultValue;

        }
    }
}
