/*
 * Queries a processor by link href for the link nodes on that link, either all of them or only
 * unaddressed ones, returned as a sequence of lists. It also refreshes the link diagnostics and
 * returns a string.
 */
using Belridor.Services.Core.LAPFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.ModelViews
{
    public interface ILinkRequestHandler
    {
        IEnumerable<List<LinkNodeExpandedDefinition>> GetAssociatedLinkNodes(ProcessorModelView processor, string linkHref);

        IEnumerable<List<LinkNodeExpandedDefinition>> GetAssociatedUnaddressedLinkNodes(ProcessorModelView processor, string linkHref);

        string RefreshLinkDiagnostics(ProcessorModelView processor, string linkHref);
    }
}
