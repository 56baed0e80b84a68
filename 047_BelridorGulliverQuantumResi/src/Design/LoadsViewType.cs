/*
 * Which loads grid a loads view shows: the default one or the segmented-fixture one.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum LoadsViewType
    {
        Default,
        Segmented
    }
}
