/*
 * Copies staged values onto an existing link node, and the only value copied is the unicast IPv6
 * address, stored as text. SetAllProperties and SetNonLinkProperties both end in that one step. A
 * bad address becomes a recoverable error whose remedy keeps the old value, so nothing is thrown
 * to the caller.
 */
namespace Belridor.PCDesigner.SystemSync.PegasusLinkNodeSync
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.PCDesigner.StagedDomainObjects;
    using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
    using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
    using Belridor.PCDesigner.SystemSyncCommon;
    using System.Net;
    [BelridorLogging]
    internal sealed class PegasusLinkNodePropertySetter : ILinkNodePropertySetter
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        public PegasusLinkNode PegasusLinkNode
        {
            get;
        }

        private readonly StagedPegasusLinkNode stagedPegasusLinkNode;
        private readonly IDiagnosticCollector diagnosticCollector;
        internal PegasusLinkNodePropertySetter(PegasusLinkNode pegasusLinkNode, StagedPegasusLinkNode stagedPegasusLinkNode, IDiagnosticCollector diagnosticCollector)
        {
            this.PegasusLinkNode = pegasusLinkNode;
            this.stagedPegasusLinkNode = stagedPegasusLinkNode;
            this.diagnosticCollector = diagnosticCollector;
        }
        public void SetAllProperties()
        {
            SetNonLinkProperties();
        }

        public void SetNonLinkProperties()
        {
            SetUnicastIpV6Address();
        }

        private void SetUnicastIpV6Address()
        {
            try
            {
                if(stagedPegasusLinkNode.UnicastIpv6Address == null)
                {
                    // A staged null clears the address. The null-forgiving operator only silences
                    // the nullable warning.
                    PegasusLinkNode.IPv6Address = null!;
                }
                else
                {
                    // IPAddress accepts 4 or 16 bytes and throws ArgumentException for any other
                    // length, so a 5-byte array ends in the catch below.
                    PegasusLinkNode.IPv6Address = new IPAddress(stagedPegasusLinkNode.UnicastIpv6Address).ToString();
                }
            }
            catch (Exception exception)
            {
                Log.LogError(exception);
                var error = new SetPropertyError<PegasusLinkNode, byte[]>(
                    PegasusLinkNode,
                    nameof(PegasusLinkNode.IPv6Address),
                    stagedPegasusLinkNode.UnicastIpv6Address,
                    UserReportOptions.ShowAsNeedsUserAction,
                    exception.Message);
                // The error carries the staged bytes, and its remedy leaves the node's previous
                // address in place.
                diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(error);
            }
        }
    }
}
