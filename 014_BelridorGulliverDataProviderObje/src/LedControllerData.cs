/*
 * Exposes an LED controller's default intensities, feedback and flash timings, model and component
 * numbers, its parent's ID and its Xid. Timings and intensities are passed through unchanged. The
 * model and component numbers are read through LedControllerInfo.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LedControllerData : DataObjectBase
    {
        private LedController ledController;

        public LedControllerData(IDomainObject domainObject)
            : base(domainObject)
        {
            ledController = domainObject as LedController;
        }

        #region Processor Properties

        public long DefaultNightlightIntensity
        {
            get { return ledController.DefaultNightlightIntensity; }
        }

        public long DefaultStatusOnIntensity
        {
            get { return ledController.DefaultStatusOnIntensity; }
        }

        public long FakeFeedbackTime
        {
            // The timing and intensity values here are copied as they are; no scaling is applied,
            // unlike LedData.StatusOnIntensity.
            get { return ledController.FakeFeedbackTime; }
        }

        public long FlashOneOffTime
        {
            get { return ledController.FlashOneOffTime; }
        }

        public long FlashOneOnTime
        {
            get { return ledController.FlashOneOnTime; }
        }

        public long FlashTwoOffTime
        {
            get { return ledController.FlashTwoOffTime; }
        }

        public long FlashTwoOnTime
        {
            get { return ledController.FlashTwoOnTime; }
        }

        public long ModelInfoID
        {
            get
            {
                // This chain reads LedControllerInfo and its ModelInfo with no null check, so both
                // must be set before the property is read.
                return ledController.LedControllerInfo.ModelInfo.Id;
            }
        }

        public long DeviceComponentNumber
        {
            get
            {
                // The device component number and the comm master component number both come from
                // LedControllerInfo.ComponentNumber and are always equal.
                return ledController.LedControllerInfo.ComponentNumber;
            }
        }
        public long CommMasterComponentNumber
        {
            get
            {
                return ledController.LedControllerInfo.ComponentNumber;
            }
        }

        public long? CommMasterDeviceId
        {
            // The parent object stands as the communications master, and its ID is sent in a
            // nullable long.
            get { return this.GetDefaultID(ledController.BelridorParent); }
        }

        /// <summary>
        ///Sandwich device side xid
        /// </summary>
        public string Xid
        {
            get { return ledController.Xid; }
        }
        #endregion 

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    ledController = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
