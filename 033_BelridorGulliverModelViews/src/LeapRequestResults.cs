/*
 * Declared nowhere in the first commit; written from their callers (DeviceRequestHandler, which
 * fills them from a LEAP reply, ProcessorModelView and ProcessorFirmwareUpgradeManagerBase, which
 * read them): a reply's content together with the status code of its header.
 */
using System.Collections.Generic;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class DeviceDefinitionStatus
    {
        public DeviceDefinition DeviceDefinition { get; set; }

        public string StatusCode { get; set; }
    }

    public class DeviceExpandedStatusResult
    {
        public string StatusCode { get; set; }

        public List<DeviceExpandedStatus> DeviceExpandedStatusesCollection { get; set; }
    }
}
