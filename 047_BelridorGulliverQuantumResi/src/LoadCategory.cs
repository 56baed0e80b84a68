/*
 * The load category chosen in the loads view (LoadsViewModel) and followed by the area tree (AreaTreeViewModel); the
 * first commit names no category, so none is listed here.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public enum LoadCategory
    {
    }
}
