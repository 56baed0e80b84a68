/*
 * Builds the composite device location view by giving the view model to the base composer and
 * registering four child composers, each under a fixed region name string.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design;

public class DeviceLocationPropertiesViewComposer : CompositeViewComposer<DeviceLocationPropertiesView>
{
    public DeviceLocationPropertiesViewComposer(
        DeviceLocationPropertiesViewModel deviceLocationPropertiesViewModel,
        PropertiesViewComposer propertiesViewComposer,
        EngravingViewComposer engravingViewComposer,
        ControlStationColorViewComposer controlStationColorTab,
        ControlStationNotesViewComposer controlStationNotesViewComposer) : base(deviceLocationPropertiesViewModel)
    {
        // The base constructor has already received the view model, so these registrations run
        // afterwards, in the order properties, engraving, colour, notes.
        AddViewComposerToRegion("DeviceLocationPropertiesRegion", propertiesViewComposer);
        AddViewComposerToRegion("CSDPropertiesEngravingRegion", engravingViewComposer);
        AddViewComposerToRegion("DeviceLocationColorRegion", controlStationColorTab);
        AddViewComposerToRegion("CSDPropertiesNotesRegion", controlStationNotesViewComposer);
    }
}
