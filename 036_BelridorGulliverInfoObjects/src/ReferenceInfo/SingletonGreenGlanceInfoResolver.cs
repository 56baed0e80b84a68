/*
 * Returns the same GreenGlanceInfo on every call for a given resolver instance. It is the default
 * value of GreenGlanceInfo.GreenGlanceInfoResolver, so GetInfo returns one shared object unless
 * another resolver is assigned.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This resolver returns a single instance of the <c>GreenGlanceInfo</c>.
    /// </summary>
    public class SingletonGreenGlanceInfoResolver : IGreenGlanceInfoResolver
    {
        /// <summary>
        /// The single instance of the <c>GreenGlanceInfo</c>.
        /// </summary>
        readonly GreenGlanceInfo greenGlanceInfo = new GreenGlanceInfo();

        /// <summary>
        /// Returns <c>GreenGlanceInfo</c>.
        /// </summary>
        /// <returns>The singular instance of <c>GreenGlanceInfo</c>.</returns>
        public IGreenGlanceInfo ResolveGreenGlanceInfo()
        {
            return greenGlanceInfo;
        }
    }
}
