/*
 * Drives the remote-object client against the real server executable. The manager maps each hosted
 * type to a local proxy type and starts the server, and CreateInstance returns a proxy bound to
 * the instance built in the server. Proxy methods forward their own type, the method name and
 * typed argument tuples through RemoteInvoke, and failures in the server come back as
 * RemoteException. WordCounter runs in the server and raises an event that reaches its proxy
 * through RaiseEvent.
 */
using System.Reflection;
using System.Runtime.Serialization;
using InterProcessCommunicationClient;
using InterProcessCommunicationUtility;
using Xunit;

namespace InterProcessCommunicationClient.Tests
{
    /// <summary>
    /// Local proxy of the 010 type <see cref="RemoteException"/>, hosted in the 055 server.
    /// </summary>
    public class RemoteExceptionProxy
    {
        private readonly ProxyRemoteCommunicationManager manager;

        /// <summary>
        /// Takes the hosted constructor's two strings after the manager but keeps only the manager;
        /// the values exist in the server's instance, which is why ToString below returns them.
        /// </summary>
        public RemoteExceptionProxy(ProxyRemoteCommunicationManager manager, string message, string stackTrace) => this.manager = manager;

        public override string ToString() => manager.RemoteInvoke<string>(GetType(), nameof(ToString));

        /// <summary>
        /// Sends the info argument and a null StreamingContext, each paired with its declared type;
        /// a null info makes the server throw, and the error comes back as a RemoteException naming
        /// info.
        /// </summary>
        public bool GetObjectData(SerializationInfo info) =>
            manager.RemoteInvoke<bool>(GetType(), nameof(GetObjectData), Tuple.Create(typeof(SerializationInfo), (object)info), Tuple.Create(typeof(StreamingContext), (object)null));
    }

    /// <summary>
    /// Hosted in the server for the event job: the tree's hosted class that raises remote events
    /// (007's LDPlusDomainObjectProvider) is not in the build, so this raises one the way it does.
    /// </summary>
    public class WordCounter
    {
        public virtual int Count(string text)
        {
            // RemoveEmptyEntries keeps doubled spaces from adding empty words: "one  two three"
            // gives 3, not 4.
            int count = text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length;
            EventNotificationSender.RaiseEvent("Counted", typeof(WordCounter), new[] { Tuple.Create(typeof(int), (object)count) });
            return count;
        }
    }

    public class WordCounterProxy : IEventNotificationReceiver
    {
        private readonly ProxyRemoteCommunicationManager manager;
        /// <summary>
        /// TrySetResult keeps only the first event; later ones are dropped.
        /// </summary>
        public readonly TaskCompletionSource<(string, object[])> Received = new();

        public WordCounterProxy(ProxyRemoteCommunicationManager manager) => this.manager = manager;

        public int Count(string text) => manager.RemoteInvoke<int>(GetType(), nameof(Count), Tuple.Create(typeof(string), (object)text));

        public void RaiseEvent(string eventName, object[] args) => Received.TrySetResult((eventName, args));
    }

    public class RemoteObjectTests
    {
        internal static readonly string ServerPath = Path.Combine(AppContext.BaseDirectory,
            OperatingSystem.IsWindows() ? "InterProcessCommunicationServerApp.exe" : "InterProcessCommunicationServerApp");

        private static ProxyRemoteCommunicationManager StartServer()
        {
            var manager = new ProxyRemoteCommunicationManager(new Dictionary<Type, Type>
            {
                [typeof(RemoteException)] = typeof(RemoteExceptionProxy),
                [typeof(WordCounter)] = typeof(WordCounterProxy),
            }, ServerPath);
            Assert.True(manager.StartService());
            return manager;
        }

        [Fact]
        public void RemoteObjectComputesRaisesEventsAndThrows()
        {
            using var manager = StartServer();

            var exception = (RemoteExceptionProxy)manager.CreateInstance(typeof(RemoteException).GetConstructor(new[] { typeof(string), typeof(string) }), "pipe broke", "at Server.Run()");
            string text = exception.ToString();
            Assert.Contains("pipe broke", text);
            Assert.Contains("at Server.Run()", text);

            var thrown = Assert.Throws<RemoteException>(() => exception.GetObjectData(null));
            Assert.Contains("info", thrown.Message);

            var counter = (WordCounterProxy)manager.CreateInstance(typeof(WordCounter).GetConstructor(Type.EmptyTypes));
            Assert.Equal(3, counter.Count("one  two three"));
            // The event is delivered apart from the return value, so the test waits up to 10 s for
            // it.
            Assert.True(counter.Received.Task.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("Counted", counter.Received.Task.Result.Item1);
            Assert.Equal(new object[] { 3 }, counter.Received.Task.Result.Item2);
        }

        [Fact]
        public void ServerAnswersRequestsItCannotServeWithRemoteExceptions()
        {
            using var manager = StartServer();
            // This proxy is built directly rather than through CreateInstance, so no
            // RemoteException instance exists in this server and the call is refused.
            var notCreated = new RemoteExceptionProxy(manager, "", "");
            Assert.Equal("Remote instance is not created", Assert.Throws<RemoteException>(() => notCreated.ToString()).Message);

            ConstructorInfo ctor = typeof(WordCounter).GetConstructor(Type.EmptyTypes);
            var first = (WordCounterProxy)manager.CreateInstance(ctor);
            var second = (WordCounterProxy)manager.CreateInstance(ctor);
            // Calls are looked up by proxy type and method name; the server refuses a name that
            // the hosted type lacks.
            Assert.StartsWith("No such method exist in this type", Assert.Throws<RemoteException>(() => manager.RemoteInvoke<int>(typeof(WordCounterProxy), "Missing")).Message);

            // One object per type in the server; the proxy made last receives its events.
            Assert.Equal(2, second.Count("a b"));
            Assert.True(second.Received.Task.Wait(TimeSpan.FromSeconds(10)));
            Assert.False(first.Received.Task.IsCompleted);
        }

        [Fact]
        public void ClientRefusesBadRequestsBeforeSendingThem()
        {
            // The server path does not exist, so StartService throws, and each later check is
            // refused by the client with no server running.
            using var manager = new ProxyRemoteCommunicationManager(new Dictionary<Type, Type> { [typeof(WordCounter)] = typeof(WordCounterProxy) }, ServerPath + ".missing");
            Assert.Throws<InvalidOperationException>(() => manager.StartService());
            Assert.Throws<ArgumentNullException>(() => manager.CreateInstance(null));
            Assert.Throws<ArgumentException>(() => manager.CreateInstance(typeof(WordCounter).GetConstructor(Type.EmptyTypes), "extra"));
            // RemoteExceptionProxy is not in this manager's map.
            Assert.Equal("Remote Type not found", Assert.Throws<InvalidOperationException>(() => manager.RemoteInvoke<int>(typeof(RemoteExceptionProxy), "ToString")).Message);
        }
    }
}
