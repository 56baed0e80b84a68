/*
 * Declared nowhere in the first commit; written from its caller, 047's DefineScenesViewModel (its apply-to-all
 * command takes one of these as its parameter and copies that daylighting setting to all areas), in the namespace
 * that file imported. Only the members it names.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.ViewProperties
{
    public enum ApplyToAllDaylightingTarget
    {
        DefaultLightTarget,
        TurnOffLevel,
        TurnOnLevel,
    }
}
