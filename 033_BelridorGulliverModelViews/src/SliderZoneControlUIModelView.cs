/*
 * Wraps one slider's zone control for a slider control station device. It passes the low-end type
 * through to the domain object. It works out whether this slider is the master by comparing its Id
 * with the parent device's MasterSliderID.
 */
using Belridor.Gulliver.ModelViews.ModelViews;
using Belridor.Gulliver.Infrastructure.Services;

namespace Belridor.Gulliver.ModelViews
{
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    public class SliderZoneControlUIModelView : ZoneControlUIModelView, IParentModelViewType<SliderControlStationDeviceModelView, SliderControlStationDevice>
    {
        #region properties
        /// <summary>
        ///   Gets the domain object that is wrapped by this view model.
        /// </summary>
        private SliderZoneControlUI SliderZoneControlUI
        {
            get { return (SliderZoneControlUI)DomainObject; }
        }
        #endregion

        #region Thresholds
        /// <summary>
        /// Gets or sets the slider low end type for this slider.
        /// </summary>
        public LowEndType SliderLowEndType
        {
            // The value is read and written directly on the domain object, with no notification
            // raised here.
            get { return SliderZoneControlUI.SliderLowEndType; }
            set { SliderZoneControlUI.SliderLowEndType = value; }
        }
        #endregion

        /// <summary>
        /// The flag to recognize the master dimmer slider between two dimmer sliders.
        /// </summary>
        public bool IsMasterSlider
        {
            get
            {
                // Requires the parent model view to be a SliderControlStationDeviceModelView, or
                // the cast throws. For example, with MasterSliderID 7, only the slider whose Id is
                // 7 reports true. IsMasterSlider raises no change notification when the master
                // changes.
                if (Id == ((SliderControlStationDeviceModelView)ParentModelView).MasterSliderID) //return true if it is master slider
                {
                    return true;
                }
                else
                {
                    return false; //return false if it is not master slider
                }
            }
        }
    }
}
