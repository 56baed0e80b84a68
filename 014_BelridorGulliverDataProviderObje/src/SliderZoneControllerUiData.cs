/*
 * Adds the slider low-end type to the zone-controller user-interface fields inherited from
 * ZoneControllerUserInterfaceData, reading it through a typed SliderZoneControlUI reference.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Contains data for a SliderZoneControllerUi
    /// </summary>
    public class SliderZoneControllerUiData : ZoneControllerUserInterfaceData
    {
        #region Constructor

        private SliderZoneControlUI sliderZoneControllerUi;

        public SliderZoneControllerUiData(IDomainObject domainObject)
            : base(domainObject)
        {
            // A domain object of another type leaves the field null, so SliderLowEndType throws
            // NullReferenceException when read.
            sliderZoneControllerUi = domainObject as SliderZoneControlUI;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Converts the SliderLowEndType property    
        /// </summary>
        public long SliderLowEndType => (uint)sliderZoneControllerUi.SliderLowEndType;

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Only this class's reference is cleared here; the base call handles the rest
                    // of the chain.
                    sliderZoneControllerUi = null;
                }

                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
