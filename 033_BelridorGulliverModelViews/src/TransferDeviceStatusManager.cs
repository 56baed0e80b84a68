/*
 * Reports device status for one processor after a transfer. It reads the processor's device
 * definition, takes its owned links, gathers each link's nodes through a supplied lookup, and uses
 * each node's parent device definition. The parameterless ShowDeviceStatus splits these devices by
 * AddressedState, compared case-insensitively, into unaddressed devices shown directly and
 * addressed devices whose status is fetched. The overload looks up only unaddressed nodes and
 * fetches status for a caller-supplied list of addressed device hrefs. Every request and display
 * goes through the single manager given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Services.Core.LAPFramework;
// the links a device owns come as LEAP hyper references (href), not the catalogue LinkInfo
using LinkInfo = Belridor.Services.Core.LAPFramework.HyperReference;

namespace Belridor.Gulliver.ModelViews;

internal class TransferDeviceStatusManager
{
    private readonly ProcessorTransferManagerBase processorTransferManagerBase;

    internal TransferDeviceStatusManager(ProcessorTransferManagerBase processorTransferManagerBase)
    {
        this.processorTransferManagerBase = processorTransferManagerBase;
    }

    internal void ShowDeviceStatus()
    {
        // Devices whose AddressedState is null, empty or any other value fall into neither group
        // below and are not shown.
        IEnumerable<DeviceDefinition> linkNodes = this.GetDeviceDefinitions(new LinkRequestHandler().GetAssociatedLinkNodes);
        if (linkNodes.Any())
        {
            // Construct unaddressed device urls
            IEnumerable<string> unaddressedDeviceUrls = linkNodes
                .Where(deviceDefinition => !string.IsNullOrEmpty(deviceDefinition.AddressedState)
                && deviceDefinition.AddressedState.Equals("Unaddressed", StringComparison.OrdinalIgnoreCase))
                .Select(deviceDefinition => deviceDefinition.href);

            if (unaddressedDeviceUrls.Any())
            {
                TransferStatusHelper.ShowUnaddressedDevices(unaddressedDeviceUrls, this.processorTransferManagerBase);
            }

            // Construct addressed device urls
            IEnumerable<string> addressedDeviceUrls = linkNodes
                .Where(deviceDefinition => !string.IsNullOrEmpty(deviceDefinition.AddressedState)
                && deviceDefinition.AddressedState.Equals("Addressed", StringComparison.OrdinalIgnoreCase))
                .Select(deviceDefinition => deviceDefinition.href);

            if (addressedDeviceUrls.Any())
            {
                this.ShowAddressedDeviceStatus(addressedDeviceUrls);
            }
        }
    }

    /// <summary>
    /// Unlike the parameterless overload, this one requests addressed status even when the caller's
    /// list is empty or no link nodes were found.
    /// </summary>
    internal void ShowDeviceStatus(IEnumerable<string> addressedDevicesOnLink)
    {
        IEnumerable<DeviceDefinition> linkNodes = this.GetDeviceDefinitions(new LinkRequestHandler().GetAssociatedUnaddressedLinkNodes);
        if (linkNodes.Any())
        {
            // Construct unaddressed device urls
            IEnumerable<string> unaddressedDeviceUrls = linkNodes.Select(deviceDefinition => deviceDefinition.href);

            TransferStatusHelper.ShowUnaddressedDevices(unaddressedDeviceUrls, this.processorTransferManagerBase);
        }

        this.ShowAddressedDeviceStatus(addressedDevicesOnLink);
    }

    private void ShowAddressedDeviceStatus(IEnumerable<string> addressedDevicesOnLink)
    {
        DeviceRequestHandler deviceRequestHandler = new DeviceRequestHandler();
        // GetDeviceStatus returns groups of statuses, and each group is displayed by its own call.
        IEnumerable<List<DeviceStatus>> deviceStatuses = deviceRequestHandler.GetDeviceStatus(this.processorTransferManagerBase.Processor, addressedDevicesOnLink);
        foreach (List<DeviceStatus> deviceStatus in deviceStatuses)
        {
            TransferStatusHelper.ShowDeviceStatus(deviceStatus, this.processorTransferManagerBase);
        }
    }

    /// <summary>
    /// Returns an empty list when the processor's device definition can't be read, which leads
    /// GetDeviceDefinitions to return no devices.
    /// </summary>
    private List<LinkInfo> GetLinks()
    {
        List<LinkInfo> links = new List<LinkInfo>();
        DeviceRequestHandler deviceRequestHandler = new DeviceRequestHandler();
        DeviceDefinition systemLinkDevice = deviceRequestHandler.ReadDeviceDefinition(this.processorTransferManagerBase.Processor);
        if (systemLinkDevice != null)
        {
            links = systemLinkDevice.OwnedLinks;
        }

        return links;
    }

    /// <summary>
    /// Gets linknodes paired devices from owned links
    /// </summary>
    /// <param name="linkInfos"> Owned Links</param>
    private List<LinkNodeExpandedDefinition> GetLinkNodes(List<LinkInfo> linkInfos, Func<ProcessorModelView, string, IEnumerable<List<LinkNodeExpandedDefinition>>> getAssociatedLinkNodes)
    {
        List<LinkNodeExpandedDefinition> linkNodes = new List<LinkNodeExpandedDefinition>();
        foreach (LinkInfo linkInfo in linkInfos)
        {
            // The lookup can return several lists for one link; all of them are flattened into the
            // single result list.
            foreach (var linkNode in getAssociatedLinkNodes(this.processorTransferManagerBase.Processor, linkInfo.href))
            {
                linkNodes.AddRange(linkNode);
            }
        }

        return linkNodes;
    }

    private IEnumerable<DeviceDefinition> GetDeviceDefinitions(Func<ProcessorModelView, string, IEnumerable<List<LinkNodeExpandedDefinition>>> getAssociatedLinkNodes)
    {
        List<LinkInfo> links = GetLinks();

        List<DeviceDefinition> deviceDefinitions = new List<DeviceDefinition>();
        if (links.Any())
        {
            List<LinkNodeExpandedDefinition> linkNodes = GetLinkNodes(links, getAssociatedLinkNodes);
            if (linkNodes.Any())
            {
                // Each link node contributes its Parent and duplicates are not removed, so a
                // device reached through several nodes appears more than once.
                deviceDefinitions.AddRange(linkNodes.Select(linkNode => linkNode.Parent));
            }
        }

        return deviceDefinitions;
    }
}
