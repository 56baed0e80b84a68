/*
 * Supplies the IGreenGlanceInfo instance through a single resolve call.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public interface IGreenGlanceInfoResolver
    {
        IGreenGlanceInfo ResolveGreenGlanceInfo();
    }
}
