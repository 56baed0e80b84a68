/*
 * Sends one processor's details to the cloud as a logical device under a given system cluster.
 * CreateLogicalDevice builds a LogicalProcessorDto from the processor model view and the cloud
 * area id given to the constructor. It logs the request and response as JSON and calls the
 * processor sync API. IsSyncedSuccessfully becomes true only when a non-null response arrives;
 * exceptions are logged and not rethrown, so callers read that flag instead.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.QuantumResi.Activation
{
  [BelridorLogging]
  public class ProcessorSyncManager : IProcessorSyncManager
  {
    /// <summary>
    /// areaCloudId is sent as the Area id in the create request.
    /// </summary>
    public ProcessorSyncManager(ProcessorModelView processor, string areaCloudId)
    {
      ProcessorModelView = processor;
      LogicalAreaId = areaCloudId;
    }

    private static ILogger<ProcessorSyncManager> Log => BelridorLogging<ProcessorSyncManager>.Log;

    public ProcessorModelView ProcessorModelView { get; private set; }
    public string LogicalAreaId { get; private set; }
    /// <summary>
    /// Starts false and is never reset, so a later failed call leaves an earlier success in place.
    /// </summary>
    public bool IsSyncedSuccessfully { get; private set; }

    public async Task CreateLogicalDevice(Guid systemClusterId)
    {
      try
      {
        var logicalDeviceApiClient = TelsaTraContainer.GetProcessorSyncApiService();
        Log.LogInformation(
                    "ABPA |{MethodName} | Processor: {ProcessorId} | Sending request to create/upload proc details on cloud.",
                    nameof(CreateLogicalDevice), ProcessorModelView.Id);

        // An exception while building the request, such as from a null address on the model view,
        // is caught below and no request is sent.
        var request = LogicalDeviceCreateRequest();
        LogServicesRequest(request);

        var result = await logicalDeviceApiClient.CreateLogicalDevice(
          request,
          systemClusterId,
          CancellationToken.None);

        LogServicesResponse(result);

        // A null response counts as failure without an exception; the flag stays false and the log
        // shows an empty LogicalDeviceId.
        if (result != null)
        {
          IsSyncedSuccessfully = true;
        }

        Log.LogInformation(
                    "ABPA |{MethodName} | Processor: {ProcessorId} LogicalProcID: {LogicalDeviceId} | Received response for proc details creation on cloud.",
                    nameof(CreateLogicalDevice),
                    ProcessorModelView.Id,
                    result?.LogicalDevice?.LogicalDeviceId);
      }
      catch (Exception ex)
      {
        Log.LogError(
                    ex,
                    "ABPA |{MethodName} | Processor: {ProcessorId} | Failed to create processor details on cloud.",
                    nameof(CreateLogicalDevice), ProcessorModelView.Id);
      }
    }

    private LogicalProcessorDto LogicalDeviceCreateRequest()
    {
      var createRequest = new LogicalProcessorDto()
      {
        LogicalDevice = new LogicalDeviceDto()
        {
          Xid = ProcessorModelView.Processor.Xid,
          Name = GetProcessorName(),
          Area = new AreaHyperReferenceDTO
          {
            AreaId = LogicalAreaId
          },
          LogicalNetworkInterface = GetLogicalNetworkInterfaceDto(),
          IPLSettings = new IPLSettingsDto
          {
            IPLProcessorID = ProcessorModelView.AddressOfProcessorInSystemZeroBased,
            MulticastAddress = ProcessorModelView.AssignedProcessorSystemModelView.MulticastAddress.ToString()
          },
          DeviceClassType = GetProcessorDeviceClassType()
        }
      };

      return createRequest;
    }

    private LogicalNetworkInterfaceDto GetLogicalNetworkInterfaceDto()
    {
      var networkInterface = new LogicalNetworkInterfaceDto()
      {
        DNSProperties = new List<string>(),
        IPv4Properties = new IPv4PropertiesDto()
      };

      // With DHCP only the Type "automatic" is sent, with no addresses and an empty DNS list;
      // static sends gateway, IP, subnet prefix, "static_ip" and the processor system's preferred
      // DNS as the single entry.
      if (ProcessorModelView.DHCPEnabled)
      {
        networkInterface.IPv4Properties.Type = NetworkInterfaceType.Dynamic.Description;
      }
      else
      {
        networkInterface.IPv4Properties.GatewayIPV4 = ProcessorModelView.DefaultGateway.ToString();
        networkInterface.IPv4Properties.IPV4 = ProcessorModelView.IPAddress.ToString();
        networkInterface.IPv4Properties.SubnetPrefixIPV4 = SubnetMaskUtilities.GetCIDRNotation(ProcessorModelView.SubnetMask);
        networkInterface.IPv4Properties.Type = NetworkInterfaceType.Static.Description;
        networkInterface.DNSProperties.Add(ProcessorModelView.AssignedProcessorSystemModelView.PreferredDnsAddress.ToString());
      }

      return networkInterface;
    }

    /// <summary>
    /// Uses the parent's name when the processor sits in a panel that is not a container panel and
    /// its enclosure device type passes IsClearConnectGateway; otherwise, including with no parent
    /// panel, the processor's own name.
    /// </summary>
    private string GetProcessorName()
    {
      Processor processor = ProcessorModelView.Processor;
      Enclosure parentPanel = processor.ParentPanel;
      if (parentPanel != null
          && !parentPanel.IsContainerPanel
          && processor.EnclosureDeviceType.IsClearConnectGateway())
      {
        return processor.BelridorParent.Name;
      }

      return processor.Name;
    }

    private DeviceClass GetProcessorDeviceClassType()
    {
      return ProcessorModelView.Processor.DeviceClassType;
    }

    /// <summary>
    /// CallerMemberName fills in the calling method, here CreateLogicalDevice; JsonConvert writes a
    /// null argument as the text null.
    /// </summary>
    private void LogServicesRequest<T>(T requestObject, [CallerMemberName] string CallerMemberName = "")
        where T : class
    {
      var serializedRequest = JsonConvert.SerializeObject(requestObject);
      Log.LogInformation(
        "ABPA | {ClassName} | {CallerMemberName} | Request:\r\n{Request}",
        nameof(ProcessorSyncManager),
        CallerMemberName,
        serializedRequest);
    }

    private void LogServicesResponse<T>(T responseObject, [CallerMemberName] string CallerMemberName = "")
        where T : class
    {
      var serializedResponse = JsonConvert.SerializeObject(responseObject);
      Log.LogInformation(
        "ABPA | {ClassName} | {CallerMemberName} | Response:\r\n{Response}",
        nameof(ProcessorSyncManager),
        CallerMemberName,
        serializedResponse);
    }
  }
}
