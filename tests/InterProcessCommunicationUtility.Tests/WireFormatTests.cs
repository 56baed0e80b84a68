/*
 * Round-trips values through BinarySerializer and BinaryDeserializer over an in-memory stream, and
 * checks the reflection helpers in Utility and the static event on EventNotificationSender. Write
 * fills a new MemoryStream through a BinaryWriter and rewinds it, so a BinaryReader can read the
 * same bytes back. RoundTrip depends on SerializeData writing a leading PayloadType byte, which it
 * reads and passes to DeserializeData. Shape gives the method lookup two virtual Area overloads
 * and one non-virtual Perimeter to choose among.
 */
using Xunit;

namespace InterProcessCommunicationUtility.Tests
{
    /// <summary>
    /// Area(double) and Area(object) differ only in parameter type, and Perimeter is not virtual,
    /// so lookups can tell an exact match from a wider one and a virtual method from a non-virtual
    /// one.
    /// </summary>
    public class Shape
    {
        public virtual double Area(double side) => side * side;
        public virtual double Area(object side) => 0;
        public double Perimeter(double side) => 4 * side;
    }

    public class WireFormatTests
    {
        /// <summary>
        /// leaveOpen keeps the stream usable after the writer is disposed, and disposing the writer
        /// flushes it. Rewinding to 0 lets the reader start at the first written byte.
        /// </summary>
        private static MemoryStream Write(Action<BinaryWriter> write)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, leaveOpen: true)) write(writer);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// The first byte is taken as the PayloadType tag, so this works only if SerializeData
        /// writes that tag ahead of the payload.
        /// </summary>
        private static object RoundTrip(Type type, object value)
        {
            using var reader = new BinaryReader(Write(writer => BinarySerializer.SerializeData(writer, type, value)));
            return BinaryDeserializer.DeserializeData(reader, (PayloadType)reader.ReadByte());
        }

        [Fact]
        public void EveryPayloadTypeComesBackAsItWasSent()
        {
            // A null value is expected back as null, even though its declared type is string.
            Assert.Null(RoundTrip(typeof(string), null));
            Assert.Equal(typeof(Shape), RoundTrip(typeof(Type), typeof(Shape)));
            Assert.Equal(true, RoundTrip(typeof(bool?), true));
            Assert.Equal(-7, RoundTrip(typeof(int), -7));
            Assert.Equal("text", RoundTrip(typeof(string), "text"));
            Assert.Equal(7u, RoundTrip(typeof(uint), 7u));

            // When Exception is set, IsErrorOccured is expected to be true after the trip, and the
            // remote message and stack trace both survive it.
            var error = new Response<int> { ResponseData = 3, Exception = new RemoteException("failed", "at Remote()") };
            var back = (Response<int>)RoundTrip(error.GetType(), error);
            Assert.Equal(3, back.ResponseData);
            Assert.True(back.IsErrorOccured);
            Assert.Equal("failed", back.Exception.Message);
            Assert.Equal("at Remote()", back.Exception.StackTrace);
        }

        [Fact]
        public void UnsupportedDataIsRefused()
        {
            // A plain class such as Shape is refused as a payload.
            Assert.Throws<ArgumentException>(() => RoundTrip(typeof(Shape), new Shape()));
            using var invalid = new BinaryReader(new MemoryStream(new byte[] { 1 }));
            // An unknown tag byte such as 42 is refused, even though a data byte follows it.
            Assert.Throws<ArgumentException>(() => BinaryDeserializer.DeserializeData(invalid, (PayloadType)42));
            using var unserializable = new BinaryReader(Write(writer => writer.Write(typeof(Shape).AssemblyQualifiedName)));
            // Shape's assembly-qualified name under a Serializable tag is also refused with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => BinaryDeserializer.DeserializeData(unserializable, PayloadType.Serializable));
        }

        [Fact]
        public void ArgumentsAreReadAndMatchedToVirtualMethodsAndConstructors()
        {
            using var reader = new BinaryReader(Write(writer =>
            {
                // The argument count comes first, then each argument as a serialized Type followed
                // by its serialized value. ReadArguments pairs these into Tuple<Type, object>.
                writer.Write((byte)2);
                BinarySerializer.SerializeData(writer, typeof(Type), typeof(string));
                BinarySerializer.SerializeData(writer, typeof(string), "side");
                BinarySerializer.SerializeData(writer, typeof(Type), typeof(int));
                // A null value declared as int must come back as a null Item2, not as 0.
                BinarySerializer.SerializeData(writer, typeof(int), null);
            }));
            var arguments = Utility.ReadArguments(reader);
            Assert.Equal(Tuple.Create(typeof(string), (object)"side"), arguments[0]);
            Assert.Equal(Tuple.Create(typeof(int), (object)null), arguments[1]);

            // A double finds Area(double). A string has no exact overload and falls to
            // Area(object). Non-virtual Perimeter, and ToString with no arguments, throw
            // InvalidOperationException instead of returning null.
            Assert.Equal(typeof(double), Utility.FindMatchingMethod(typeof(Shape), "Area", new[] { typeof(double) }).GetParameters()[0].ParameterType);
            Assert.Equal(typeof(object), Utility.FindMatchingMethod(typeof(Shape), "Area", new[] { typeof(string) }).GetParameters()[0].ParameterType);
            Assert.Throws<InvalidOperationException>(() => Utility.FindMatchingMethod(typeof(Shape), "Perimeter", new[] { typeof(double) }));
            Assert.Throws<InvalidOperationException>(() => Utility.FindMatchingMethod(typeof(Shape), "ToString", Type.EmptyTypes));

            // RemoteException is expected to offer a (string, string) constructor. An argument
            // list that no constructor fits throws ArgumentException.
            Assert.NotNull(Utility.FindMatchingConstructor(typeof(RemoteException), new[] { typeof(string), typeof(string) }));
            Assert.Throws<ArgumentException>(() => Utility.FindMatchingConstructor(typeof(RemoteException), new[] { typeof(int) }));
            // All 25 bytes are expected back in order when the stream is read from its start.
            Assert.Equal(Enumerable.Range(0, 25).Select(i => (byte)i), Utility.ReadMemoryStreamIntoBuffer(new MemoryStream(Enumerable.Range(0, 25).Select(i => (byte)i).ToArray())));
        }

        [Fact]
        public void RaisedEventReachesTheSubscribers()
        {
            var received = new List<(string, Type, Tuple<Type, object>[])>();
            RemoteEventRaisedDelegate handler = (name, type, args) => received.Add((name, type, args));
            // RemoteEvent is static, so the handler is removed in finally; otherwise it would keep
            // receiving events raised by other tests.
            EventNotificationSender.RemoteEvent += handler;
            try
            {
                EventNotificationSender.RaiseEvent("Changed", typeof(Shape), new[] { Tuple.Create(typeof(int), (object)5) });
            }
            finally
            {
                EventNotificationSender.RemoteEvent -= handler;
            }
            // Assert.Single checks that RaiseEvent reached this handler exactly once, with the
            // name, type and argument values unchanged.
            var (eventName, remoteType, arguments) = Assert.Single(received);
            Assert.Equal(("Changed", typeof(Shape), 5), (eventName, remoteType, arguments[0].Item2));
        }
    }
}
