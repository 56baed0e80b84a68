/*
 * Exposes an LED fixture's selected options as IDs for transfer, on top of FixtureData. These
 * cover color temperature, hanging option, ceiling thickness, color, lens, options, fixture info,
 * control method, beam and lamp wattage. Dimensions that are not set are sent as 0, and so is a
 * missing control method.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LedFixtureData : FixtureData
    {
        private LedFixture ledFixture;

        public LedFixtureData(IDomainObject domainObject)
            : base(domainObject)
        {
            this.ledFixture = domainObject as LedFixture;
        }

        #region Processor Properties

        public long ColorTempTypeIdProcessor
        {
            get
            {
                // Each dimension getter goes through GetDefaultDimensionId, so an unset choice
                // becomes 0 and is never a null reference.
                return GetDefaultDimensionId(ledFixture.ColorTemp);
            }
        }

        public long HangingOptionTypeIdProcessor
        {
            get
            {
                return GetDefaultDimensionId(ledFixture.HangingOption);
            }
        }

        public long CeilingThicknessTypeIdProcessor
        {
            get
            {
                return GetDefaultDimensionId(ledFixture.CeilingThickness);
            }
        }

        public long ColorTypeIdProcessor
        {
            get
            {
                return GetDefaultDimensionId(ledFixture.Color);
                
            }
        }

        public long LensTypeIdProcessor
        {
            get
            {
                return  GetDefaultDimensionId(ledFixture.Lens);
            }
        }

        public long OptionsTypeIdProcessor
        {
            get
            {
                return  GetDefaultDimensionId(ledFixture.Options);
            }
        }

        public long LedFixtureInfoIdProcessor
        {
            get
            {
                // The fixture info is the one value here reduced by the base GetDefaultID rather
                // than the local dimension helper.
                return  GetDefaultID(ledFixture.LedFixtureInfo);
            }
        }

        public long ControlMethodInfoIdProcessor
        {
            get
            {
                // A null control method is sent as 0; otherwise ControlMethodInfoID is cast to
                // long.
                return ledFixture.ControlMethodInfo == null ? 0 : (long) ledFixture.ControlMethodInfo.ControlMethodInfoID;
            }
        }

        /// <summary>
        /// used by GUI to transfer between IDK and control station
        /// </summary>
        public long BeamIdGUI
        {
            get 
            {
                // Beam and lamp wattage follow the same 0-for-missing rule as the other
                // dimensions.
                return GetDefaultDimensionId(ledFixture.Beam);
            }
        }

        /// <summary>
        /// used by GUI to transfer between IDK and control station
        /// </summary>
        public long LedFixtureLampWattageIdGUI
        {
            get 
            {
                return GetDefaultDimensionId(ledFixture.LedFixtureLampWattage);
            }
        }
        
        #endregion Processor Properties

        #region Other Protected Methods
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    ledFixture = null;
                }
                base.Dispose(disposing);
            }
        }
        #endregion Other Protected Methods

        #region Private Methods

        /// <summary>
        /// Returns the dimension's ID, or 0 when the dimension is null. For example, a lens with ID
        /// 12 yields 12, and no lens yields 0.
        /// </summary>
        private long GetDefaultDimensionId(LedFixtureDimension ledFixtureDimension)
        {
            long defaultValue = 0;
            if (ledFixtureDimension != null)
            {
                defaultValue = ledFixtureDimension.ID;
            }
            return defaultValue;

        }

        #endregion Private Methods
    }
}
