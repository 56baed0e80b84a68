/*
 * Pairs a source and a target connection; a default instance leaves both fields null.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public struct ReConnectResult
    {
        public IConnection SourceConnection;
        public IConnection TargetConnection;
    }
}
