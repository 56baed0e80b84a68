/*
 * Builds the fixture popup and places the sensor settings view in the region named
 * "SensorSettingsDetailsCanvasRegion", which the popup's Regions list shows.
 */
#nullable enable

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    public class EditFixturePopupViewComposer : CompositeViewComposer<EditFixturePopupView>
    {        
        public EditFixturePopupViewComposer(
            EditFixturePopupViewModel editFixturePopupViewModel,
            ViewComposer<SensorSettingsDetailsViewModel, SensorSettingsDetailsView> sensorSettingsDetailsViewComposer
            ) : base(editFixturePopupViewModel)
        {
            AddViewComposerToRegion(
                "SensorSettingsDetailsCanvasRegion",
                sensorSettingsDetailsViewComposer);
            // The name is set after registration; the composer reads it later.
            sensorSettingsDetailsViewComposer.ViewName = "SensorSettingsDetailsView";
        }
    }
}
