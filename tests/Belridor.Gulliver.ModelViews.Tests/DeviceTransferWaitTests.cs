/*
 * Sets up a DeviceTransferOperationStatusManager, puts one href into its private
 * expected-operations list by reflection, and then calls its private status handler directly. The
 * status list it passes holds a null entry next to a Complete status for that href. Afterwards the
 * test polls the manager's wait handle, and the finally block disposes the manager's timer so it
 * cannot fire after the test.
 */
using System.Reflection;
using Belridor.Services.Core.LAPFramework;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>
    /// A device transfer's wait ends when the status event reports the last awaited operation finished, even
    /// when the status list also holds an empty entry.
    /// </summary>
    public class DeviceTransferWaitTests
    {
        [Fact]
        public void AFinishedAwaitedOperationEndsTheWaitBesideAnEmptyStatusEntry()
        {
            var manager = new DeviceTransferOperationStatusManager(null!);
            var expected = (List<string>)Field(manager, "expectedOperationHrefs").GetValue(manager)!;
            expected.Add("/operation/7/status");
            try
            {
                typeof(DeviceTransferOperationStatusManager).GetMethod("OperationStatusHandler_ResponseReceived", BindingFlags.NonPublic | BindingFlags.Instance)!
                    .Invoke(manager, new object?[] { null, new List<OperationStatus> { null!, new OperationStatus { href = "/operation/7/status", Status = OperationStatusResult.Complete } } });

                // WaitOne(0) returns at once and is true only if the handler already set the
                // event. Because the event is an AutoResetEvent, this read also resets it.
                Assert.True(((AutoResetEvent)Field(manager, "operationStatusWaitHandle").GetValue(manager)!).WaitOne(0));
            }
            finally
            {
                ((System.Timers.Timer?)Field(manager, "operationStatusWaitTimer").GetValue(manager))?.Dispose();
            }
        }

        /// <summary>
        /// GetField returns null for an unknown name, and the null-forgiving operator lets that
        /// through. A renamed field therefore fails as a NullReferenceException where the result is
        /// used.
        /// </summary>
        private static FieldInfo Field(object owner, string name) => owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!;
    }
}
