/*
 * Lists processor mounts; None is 0, Flush is 1 and Surface is 2 and none of these has text, while
 * Conduit is 3 and TableTop is 4 and both do.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Describes ProcessorMountType property Negotiation.
    /// </summary>
    public enum ProcessorMountType
    {
        None = 0,
        Flush,
        Surface,

        [I18NInformation(31610)]
        Conduit,

        [I18NInformation(31611)]
        TableTop
    }
}
