using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Services.Core.LAPFramework;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>
    /// Device log extraction still counts a processor's summary when one of its failed extractions lists
    /// no devices, and a firmware upgrade whose devices reach no processor estimates no time instead of throwing.
    /// </summary>
    public class LogExtractionAndUpgradeTimeTests
    {
        [Fact]
        public void AFailedExtractionWithoutDevicesStillRaisesTheTotal()
        {
            // Built without its constructor, whose failed-device list names a WPF type that doesn't load here.
            var manager = (ExtractDeviceLogManager)RuntimeHelpers.GetUninitializedObject(typeof(ExtractDeviceLogManager));
            Field("syncRoot")?.SetValue(manager, new object());
            Field("opStatusSummaryMapping")!.SetValue(manager, new ConcurrentDictionary<string, Summary>(new[] { new KeyValuePair<string, Summary>("/operation/3", null!) }));
            int? total = null;
            manager.OnTotalLogFileCountReceived += count => total = count;

            typeof(ExtractDeviceLogManager).GetMethod("OperationStatusRequestHandler_OperationStatusReceived", BindingFlags.NonPublic | BindingFlags.Instance)!
                .Invoke(manager, new object?[] { null, new List<OperationStatus> { new OperationStatus
                {
                    href = "/operation/3/status",
                    DeviceLogExtractionStatus = new MultipleDeviceLogExtractionDetails
                    {
                        Extractions = new List<LogExtraction> { new LogExtraction { Status = "Failed", Devices = new List<HyperReference>() } },
                        Summary = new Summary { Total = 4, Remaining = 1 }
                    }
                } } });

            Assert.Equal(4, total);
        }

        [Fact]
        public void AnUpgradeWithoutUpdatersEstimatesNoTime()
        {
            var manager = LeapDeviceUpdateManager.Instance;
            manager.EstimatedTimeRemainingInSeconds = 90;

            typeof(LeapDeviceUpdateManager).GetMethod("RecalculateEstimatedTimeRemaining", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(manager, null);

            Assert.Equal(0, manager.EstimatedTimeRemainingInSeconds);
        }

        private static FieldInfo? Field(string name) => typeof(ExtractDeviceLogManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
    }
}
