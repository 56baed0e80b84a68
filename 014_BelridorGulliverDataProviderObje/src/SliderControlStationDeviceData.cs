/*
 * Adds the master slider ID to the control-station fields inherited from ControlStationDeviceData,
 * reading it from a typed reference to the same domain object that the base receives.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Contains data for a SliderControlStationDevice
    /// </summary>
    public class SliderControlStationDeviceData : ControlStationDeviceData
    {
        #region Constructor

        private SliderControlStationDevice sliderControlStationDevice;

        public SliderControlStationDeviceData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The as cast leaves the field null for any other domain type, and MasterSliderID then
            // throws NullReferenceException.
            sliderControlStationDevice = domainObject as SliderControlStationDevice;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Converts the MasterSlider property    
        /// </summary>
        public long MasterSliderID => sliderControlStationDevice.MasterSliderID;

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    sliderControlStationDevice = null;
                }

                // Disposal then continues up the chain through ControlStationDeviceData.
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
