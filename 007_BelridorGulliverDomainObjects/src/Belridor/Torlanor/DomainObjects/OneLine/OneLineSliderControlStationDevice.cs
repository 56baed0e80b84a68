/*
 * Wraps a slider control station device for the one-line diagram. It copies the slider count, the
 * take switch flag and the gang count from the model info, and replaces the item type that the
 * base constructor set.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineSliderControlStationDevice :
        OneLineControlStationDevice, IOneLineSliderControlStationDevice
    {

        #region Constructors

        public OneLineSliderControlStationDevice(SliderControlStationDevice controlStationDevice,
            IOneLineControlStation parent, IOneLineLink link) :
            base(controlStationDevice, parent, link)
        {
            // Requires QSSliderFilterInfo to be present in the model info. Otherwise this line
            // throws NullReferenceException.
            NumberOfSliders = controlStationDevice.ModelInfo.QSSliderFilterInfo.NumberOfSliders;
            IsTakeSwitchPresent = controlStationDevice.ModelInfo.QSSliderFilterInfo.IncludesTakeSwitch;
            // Overrides the item type given by the base constructor, so the diagram treats this
            // item as a slider.
            OneLineItemType = OneLineItemType.SliderControlStationDevice;
            // The gang count from the model info is converted to int here.
            NumberOfGangsTakenByQSSlider = (int)controlStationDevice.ModelInfo.ControlStationDeviceInfo.NumberOfGangs;
        }
        #endregion

        #region Public Properties

        public int NumberOfSliders { get; private set; }

        public bool IsTakeSwitchPresent { get; private set; }

        public int NumberOfGangsTakenByQSSlider { get; private set; }
        #endregion Public Properties
    }
}
