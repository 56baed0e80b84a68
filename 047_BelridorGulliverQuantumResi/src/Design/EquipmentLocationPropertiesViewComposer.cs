/*
 * Builds the equipment location properties screen from child views. One region swaps between the
 * standard and international device properties, while notes and appearance each get their own
 * region. When an enclosure is selected, the composer activates the international view for
 * international enclosures and the standard view for all others. The view names set in the
 * constructor are the keys that activation looks up, so they must match the strings passed to
 * ActivateViewInRegion.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design;

public class EquipmentLocationPropertiesViewComposer : CompositeViewComposer<EquipmentLocationPropertiesView>
{
    public EquipmentLocationPropertiesViewComposer(EquipmentLocationPropertiesViewModel equipmentLocationPropertiesViewModel,
        ViewComposer<EquipmentPropertiesViewModel, EquipmentPropertiesView> equipmentPropertiesViewComposer,
        ViewComposer<InternationalEquipmentPropertiesViewModel, InternationalEquipmentPropertiesView> internationalEquipmentLocationPropertiesViewComposer,
        ViewComposer<ControlStationNotesViewModel, ControlStationNotesView> controlStationNotesViewComposer,
        ViewComposer<EquipmentColorViewModel, EquipmentColorView> equipmentColorViewComposer)
        : base(equipmentLocationPropertiesViewModel)
    {
        this.AddViewComposerToRegion("EquipmentLocationPropertiesRegion", equipmentPropertiesViewComposer, internationalEquipmentLocationPropertiesViewComposer);
        this.AddViewComposerToRegion("EquipmentPropertiesNotesRegion", controlStationNotesViewComposer);
        this.AddViewComposerToRegion("EquipmentPropertiesColorRegion", equipmentColorViewComposer);

        equipmentPropertiesViewComposer.ViewName = "EquipmentPropertiesView";
        internationalEquipmentLocationPropertiesViewComposer.ViewName = "InternationalEquipmentPropertiesView";
    }

    protected override void ConfigureEventSubscriptions()
    {
        // No UI-context filter is applied, so every ObjectSelectedEvent reaches the handler and
        // the type check below decides whether to act.
        this.EventMessenger.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this, OnPropertiesViewChanged);
    }

    private void OnPropertiesViewChanged(UIEventArgs eventArgs)
    {
        // Selections whose data is not an EnclosureModelView leave the active view unchanged.
        if (eventArgs.Data is Belridor.Gulliver.ModelViews.EnclosureModelView selectedEnclosure)
        {
            if (selectedEnclosure.EnclosureType == EnclosureType.International)
            {
                this.ActivateViewInRegion("EquipmentLocationPropertiesRegion",
                                          "InternationalEquipmentPropertiesView");
            }
            else
            {
                this.ActivateViewInRegion("EquipmentLocationPropertiesRegion",
                                          "EquipmentPropertiesView");
            }
        }
    }
}
