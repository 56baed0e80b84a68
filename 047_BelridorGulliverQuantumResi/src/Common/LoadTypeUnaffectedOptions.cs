/*
 * Declared nowhere in the first commit; written from its caller, LightingAreasAssignableObjectHandler, which looks
 * for the level list's current-load entry by this display value. Nothing gives the number, so it takes one that no
 * level takes: without a current-load entry the handler moves the unaffected entry to the end, as it says.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum LoadTypeUnaffectedOptions
    {
        CurrentLoadType = -1,
    }
}
