/*
 * Holds the options for building a support file and works out how long to wait for a device log
 * package. The timeout grows with the largest device count on any given processor's diagnostics
 * links.
 */
#nullable enable
namespace Belridor.Gulliver.ModelViews.Utilities
{
    using DomainObjects;
    using InfoObjects.ModelInfo;
    using Belridor.Services.Core.LAPFramework;

    public struct SupportFileParameter
    {
        public bool IncludeProcessorLogs { get; set; }

        public bool IncludeProjectLogs { get; set; }

        public bool IncludeSystemLogs { get; set; }

        public string? TempDeviceLogsProjectFile { get; set; }

        public string? FileFullName { get; set; }

        public SupportFileTypes SupportFileType { get; set; }

        public List<ProcessorModelView>? ProcessorsToExtractDeviceLogs { get; set; }

        public bool IsInPlaceFirstMode { get; set; }

        // Delegate for generating place file input.
        public Func<string, Dictionary<string, List<string>>>? GeneratePlaceFirstFileList { get; set; }
    }

    public static class SupportFileProviderHelper
    {
        /// <summary>
        /// 90 seconds per device.
        /// </summary>
        private static int timeoutPerDeviceInMilliSeconds = 90 * 1000;

        /// <summary>
        /// Example: processors with 3 and 5 devices give 5 × 90000 = 450000 ms. Zero devices still
        /// give 90000 ms because of Math.Max. Enumerable.Max needs at least one processor.
        /// </summary>
        public static int GetMaximumTimeInMiliSecondForExtractingDeviceLog(IEnumerable<ProcessorModelView> processorModelViews)
        {
            var maximumDeviceCountInProjectTasking = processorModelViews.Max(p => p.Processor.GetOwnerLinkNodes(LinkType.ProcessorDiagnosticsLink).SelectMany(l => l.LinkAssignedTo.GetAssignedActivatables()).Count());
            int maximumTimeoutInMilliSecond = Math.Max(SupportFileProviderHelper.timeoutPerDeviceInMilliSeconds * maximumDeviceCountInProjectTasking, SupportFileProviderHelper.timeoutPerDeviceInMilliSeconds);
            return maximumTimeoutInMilliSecond;
        }
    }
}
