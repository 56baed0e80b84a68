/*
 * Covers several Core pieces. DataContract types round-trip through the XML and JSON serializers,
 * with a derived SpecialItem carried in an Item-typed member. GreeterContext registers IGreeter in
 * a SimpleInjector container that is then reached through the process-wide
 * Singleton<ServiceLocator>. Other tests read typed app settings, frame messages on a stream with
 * NetworkHelper, capture the connection checker's log lines through CaptureProvider, and point a
 * runtime DB provider at the configured server. The settings values and the server address come
 * from the test's configuration.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Core.DataAccess;
using Belridor.Core.Utils;
using Belridor.Core.Utils.Config;
using Belridor.Core.Utils.Serialization;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.Infrastructure.Config;
using Belridor.Services.Core.Infrastructure.Utils;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using SimpleInjector;
using Xunit;

[DataContract]
public class Item
{
    [DataMember] public string Name { get; set; }
}

[DataContract]
public class SpecialItem : Item
{
    [DataMember] public int Rank { get; set; }
}

[DataContract]
public class Bag : ISerializableTypeContainer
{
    [DataMember] public Item Content { get; set; }
    /// <summary>
    /// Bag names SpecialItem as a type its Item-typed Content may hold.
    /// </summary>
    public Type[] GetTypesInUse() => new[] { typeof(SpecialItem) };
}

[DataContract]
public class Envelope
{
    [DataMember] public string To { get; set; }
    [DataMember] public Bag Body { get; set; }
}

public interface IGreeter { string Greet(string name); }
public class Greeter : IGreeter { public string Greet(string name) => "Hello " + name; }

public class GreeterContext : ApplicationContext
{
    public override void Configure(Container container) => container.Register<IGreeter, Greeter>();
}

public class CoreTests
{
    [Fact]
    public void MessagesRoundTripThroughTheXmlAndJsonSerializers()
    {
        var envelope = new Envelope { To = "processor-1", Body = new Bag { Content = new SpecialItem { Name = "zone", Rank = 4 } } };

        foreach (var format in new[] { MessageBodyFormat.Xml, MessageBodyFormat.Json })
        {
            ISerializer serializer = Serializer.GetSerializer(format);
            string text = serializer.Serialize(envelope);
            // SpecialItem is passed as a known type so Content deserializes as SpecialItem and not
            // as a plain Item, which the IsType check below relies on.
            var back = (Envelope)serializer.Deserialize(text, typeof(Envelope), new[] { typeof(SpecialItem) });

            Assert.Equal("processor-1", back.To);
            var item = Assert.IsType<SpecialItem>(back.Body.Content);
            Assert.Equal(("zone", 4), (item.Name, item.Rank));
        }
        Assert.StartsWith("<Envelope>", Serializer.GetSerializer(MessageBodyFormat.Xml).Serialize(envelope));
        // An Unknown format gives a null serializer rather than throwing.
        Assert.Null(Serializer.GetSerializer(MessageBodyFormat.Unknown));
        Assert.Equal("zone", new Item { Name = "zone" }.Serialize().Deserialize<Item>().Name);
    }

    [Fact]
    public void ApplicationContextResolvesRegisteredComponentsThroughTheServiceLocator()
    {
        // The test relies on constructing the context alone to make the registration reachable
        // through the locator.
        new GreeterContext();

        Assert.Equal("Hello Ada", Singleton<ServiceLocator>.Instance.Get<IGreeter>().Greet("Ada"));
        Assert.IsType<Greeter>(Singleton<ServiceLocator>.Instance.Get(typeof(IGreeter)));
        // An unregistered type surfaces SimpleInjector's ActivationException.
        Assert.Throws<ActivationException>(() => Singleton<ServiceLocator>.Instance.Get<IDisposable>());
    }

    [Fact]
    public void ConfigProviderReadsTypedAppSettingsWithDefaults()
    {
        ServiceLocator locator = Singleton<ServiceLocator>.Instance;

        // "retries" converts to int 3, while a missing key returns the supplied default 9. The
        // non-numeric "gateway.id" throws FormatException when read as int.
        Assert.Equal(3, locator.GetProperty<int>("retries"));
        Assert.Equal(9, locator.GetProperty("absent", 9));
        Assert.Equal("gw-7", locator.GetProperty("gateway.id"));
        Assert.Throws<FormatException>(() => locator.GetProperty<int>("gateway.id"));
    }

    [Fact]
    public async Task NetworkHelperFramesMessagesOnAStream()
    {
        var stream = new MemoryStream();
        NetworkHelper.Instance.Write(stream, "{\"a\":1}");
        NetworkHelper.Instance.Write(stream, "second");
        // These bytes are written raw, without framing, so the third read hits the end of the
        // stream and throws EndOfStreamException. The partial text is left in the shared buffer,
        // as the last assert shows.
        stream.Write(Encoding.UTF8.GetBytes("partial"));
        stream.Position = 0;
        var received = new StringBuilder();

        Assert.Equal("{\"a\":1}", await NetworkHelper.Instance.ReadAsync(stream, received));
        Assert.Equal("second", await NetworkHelper.Instance.ReadAsync(stream, received));
        await Assert.ThrowsAsync<EndOfStreamException>(() => NetworkHelper.Instance.ReadAsync(stream, received));
        Assert.Equal("partial", received.ToString());
    }

    [Fact]
    public void InternetConnectionCheckerLogsPingsToTheGivenHost()
    {
        var lines = new BlockingCollection<string>();
        // The logger factory is replaced so every log line lands in the blocking collection.
        BelridorLogging.SetLoggerFactory(LoggerFactory.Create(b => b.AddProvider(new CaptureProvider(lines))));

        new InternetConnectionChecker(IPAddress.Loopback, 100).Start();

        // Start returns before the first ping is logged, so the test waits up to ten seconds for a
        // line.
        Assert.True(lines.TryTake(out string line, TimeSpan.FromSeconds(10)));
        Assert.Contains("Ping to 127.0.0.1", line);
        Assert.Contains("Success with RoundTrip time", line);
    }

    [Fact]
    public void RuntimeDbProviderRunsStoredProceduresOnTheConfiguredServer()
    {
        using IDbProvider provider = DataAccessManager.GetRuntimeDbProvider();
        provider.CreateConnection("GetAreas");

        Assert.Equal(System.Data.CommandType.StoredProcedure, provider.Command.CommandType);
        Assert.Equal("GetAreas", provider.Command.CommandText);
        // The data source comes from the configured connection string. Nothing answers there, so
        // LoadDataTable fails with a SqlException.
        Assert.Equal("127.0.0.1,1", provider.Connection.DataSource);
        Assert.Throws<SqlException>(() => provider.LoadDataTable());
    }

    /// <summary>
    /// CaptureProvider acts as both provider and logger: it returns itself for every category,
    /// enables every level, and adds each formatted message to the collection.
    /// </summary>
    private sealed class CaptureProvider(BlockingCollection<string> lines) : ILoggerProvider, ILogger
    {
        public ILogger CreateLogger(string categoryName) => this;
        public void Dispose() { }
        public IDisposable BeginScope<TState>(TState state) => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            => lines.Add(formatter(state, exception));
    }
}
