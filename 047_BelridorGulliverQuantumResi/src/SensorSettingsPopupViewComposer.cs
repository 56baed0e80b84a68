/*
 * Composes the sensor settings popup by placing the sensor settings details view composer in the
 * popup's details region, so the details view and its view model appear inside the popup.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// The composite view composer used to compose the sensor settings popup view with the sensor settings details view.
    /// </summary>
    public class SensorSettingsPopupViewComposer : CompositeViewComposer<SensorSettingsPopupView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SensorSettingsPopupViewComposer"/> class.
        /// </summary>
        /// <param name="sensorSettingsDetailsViewComposer">The sensor settings details view composer.</param>
        public SensorSettingsPopupViewComposer(ViewComposer<SensorSettingsDetailsViewModel, SensorSettingsDetailsView> sensorSettingsDetailsViewComposer)
        {
            AddViewComposerToRegion(QuantumResiRegionNames.SensorSettingsDetailsRegion, sensorSettingsDetailsViewComposer);
            // The child composer's view name is assigned right after it is registered in the
            // region.
            sensorSettingsDetailsViewComposer.ViewName = "SensorSettingsDetailsView";
        }
    }
}
