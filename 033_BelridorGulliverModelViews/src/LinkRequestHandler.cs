/*
 * Reads the devices on a link page by page and asks a processor to refresh a link's diagnostics.
 * Node lists are produced lazily. Each page is fetched with its own short-lived communication
 * manager only when the caller enumerates, and the continuation token in each reply drives the
 * next request.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;


namespace Belridor.Gulliver.ModelViews;

[BelridorLoggingAttribute]
public class LinkRequestHandler : ILinkRequestHandler
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    #region public Methods

    /// <summary>
    /// Passes null as the addressed-state filter, where the unaddressed variant passes
    /// "Unaddressed".
    /// </summary>
    public IEnumerable<List<LinkNodeExpandedDefinition>> GetAssociatedLinkNodes(ProcessorModelView processor, string linkHref)
    {
        return GetAssociatedLinkNodes(processor, linkHref, null);
    }

    public IEnumerable<List<LinkNodeExpandedDefinition>> GetAssociatedUnaddressedLinkNodes(ProcessorModelView processor, string linkHref)
    {
        return GetAssociatedLinkNodes(processor, linkHref, "Unaddressed");
    }

    /// <summary>
    /// Returns the reply's status code, or "Error" when there is no reply or no header; exceptions
    /// from the manager are not caught here and reach the caller.
    /// </summary>
    public string RefreshLinkDiagnostics(ProcessorModelView processor, string linkHref)
    {
        using var communicationManager = new LeapCommunicationManager(processor);

        RefreshLinkDiagnosticsRequest communicationRequest = new RefreshLinkDiagnosticsRequest(linkHref);

        return communicationManager.SendRequestAndGetBackResponse<LeapCommandResponse>(communicationRequest)?.Header?.StatusCode ?? "Error";
    }

    #endregion

    #region private Methods

    /// <summary>
    /// As an iterator, it sends nothing until enumeration begins, and stopping enumeration early
    /// sends no further requests.
    /// </summary>
    private IEnumerable<List<LinkNodeExpandedDefinition>> GetAssociatedLinkNodes(ProcessorModelView processor, string linkHref, string addressedState)
    {
        string continuationToken = string.Empty;

        do
        {
            LinkNodeExpandedDefinitionResponse linkNodeResponse = GetAssociatedLinkNodesInternal(processor, linkHref, continuationToken, addressedState);

            // Clearing the token first makes a null or invalid reply, or one without paging, end
            // the loop instead of fetching the same page again.
            continuationToken = string.Empty;

            if (linkNodeResponse is not null && linkNodeResponse.IsValid())
            {
                // A valid page without a node list is skipped, but its token is still followed.
                if (linkNodeResponse.Body is not null && linkNodeResponse.Body.LinkNodesExpanded is not null)
                {
                    yield return linkNodeResponse.Body.LinkNodesExpanded;
                }

                if (linkNodeResponse.Header?.Paging is not null)
                {
                    continuationToken = linkNodeResponse.Header.Paging.ContinuationToken;
                }
            }
        }
        while (!String.IsNullOrEmpty(continuationToken));
    }

    /// <summary>
    /// Any exception is logged and becomes a null reply, which the loop above treats as the last
    /// page.
    /// </summary>
    private LinkNodeExpandedDefinitionResponse GetAssociatedLinkNodesInternal(ProcessorModelView processor, string linkHref, string continuationToken, string addressedState)
    {
        LinkNodeExpandedDefinitionResponse linkNodeResponse = null;
        try
        {
            using var communicationManager = new LeapCommunicationManager(processor);

            LinkNodeExpandedDefinitonRequest communicationRequest = new LinkNodeExpandedDefinitonRequest(linkHref, continuationToken, addressedState);

            linkNodeResponse = communicationManager.SendRequestAndGetBackResponse<LinkNodeExpandedDefinitionResponse>(communicationRequest);
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "class: " + nameof(LinkRequestHandler) + " | Error while fetching associated link nodes for processor: {ProcessorPath}, link: {LinkHref}",
                         processor.FullPathWithoutRootArea, linkHref);
        }

        return linkNodeResponse;
    }
    #endregion
}
