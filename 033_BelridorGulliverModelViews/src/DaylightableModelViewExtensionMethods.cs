/*
 * Passes daylighting updates from an IDaylightableModelView to its concrete switch leg or emitter
 * model view, chosen by ObjectType. Any other ObjectType does nothing. The casts assume that
 * ObjectType matches the model view's actual class, because each cast result is called directly.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews;

public static class DaylightableModelViewExtensionMethods
{
    internal static void UpdateDescendantSensorAssignedSwitchLegCountForAreaAndZone(this IDaylightableModelView daylightable)
    {
        switch (daylightable.ObjectType)
        {
            case ObjectType.SwitchLeg:
                (daylightable as SwitchLegModelView).UpdateDescendantSensorAssignedSwitchLegCountForAreaAndZone();
                break;
            // For emitters the daylightable count update is called, not the switch-leg count
            // update.
            case ObjectType.Emitter:
                (daylightable as EmitterModelView).UpdateDescendantSensorAssignedDaylightableCountForAreaAndZone();
                break;
        }
    }

    internal static void ResetSelectedRowIndexForAreaAndZone(this IDaylightableModelView daylightable)
    {
        switch (daylightable.ObjectType)
        {
            case ObjectType.SwitchLeg:
                (daylightable as SwitchLegModelView).ResetSelectedRowIndexForAreaAndZone();
                break;
            case ObjectType.Emitter:
                (daylightable as EmitterModelView).ResetSelectedRowIndexForAreaAndZone();
                break;
        }
    }

    /// <summary>
    /// Delegates the check to the wrapped daylightable domain object.
    /// </summary>
    public static bool SupportsInFixtureDaylighting(this IDaylightableModelView daylightable)
    {
        return daylightable.Daylightable.SupportsInFixtureDaylighting();
    }
}
