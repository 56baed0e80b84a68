/*
 * Creates the non-public communication client through reflection, using a configuration whose
 * three streams are all Stream.Null, and runs its event listener on a worker task. Reading
 * Stream.Null ends at once, so the listener must return within 5 s without raising any event.
 */
using System.Reflection;
using Xunit;

namespace InterProcessCommunicationClient.Tests
{
    /// <summary>
    /// Once the server's event pipe is gone, the client's event listener stops instead of spinning.
    /// </summary>
    public class EventListenerEndTests
    {
        [Fact]
        public void TheEventListenerStopsWhenTheEventStreamHasEnded()
        {
            Assembly part = typeof(RaiseEventCallbackDelegate).Assembly;
            object configuration = Activator.CreateInstance(part.GetType("InterProcessCommunicationClient.CommunicationClientConfiguration")!,
                new object[] { Stream.Null, Stream.Null, Stream.Null })!;
            Type clientType = part.GetType("InterProcessCommunicationClient.CommunicationClient")!;
            object client = Activator.CreateInstance(clientType, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { configuration }, null)!;
            int raised = 0;
            RaiseEventCallbackDelegate callback = (type, name, arguments) => raised++;

            // Invoke runs synchronously inside the task, so the task ends only when the listener
            // returns.
            Task listening = Task.Run(() => clientType.GetMethod("ListenAndRaiseEvent")!.Invoke(client, new object[] { callback }));

            Assert.True(listening.Wait(5000));
            Assert.Equal(0, raised);
        }
    }
}
