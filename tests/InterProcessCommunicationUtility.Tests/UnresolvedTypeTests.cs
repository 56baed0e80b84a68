using Xunit;

namespace InterProcessCommunicationUtility.Tests
{
    /// <summary>
    /// A serialized value whose type the receiving process cannot resolve is refused, not handed on untyped.
    /// </summary>
    public class UnresolvedTypeTests
    {
        [Fact]
        public void AValueOfATypeThisProcessCannotResolveIsRefused()
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, leaveOpen: true))
            {
                writer.Write("Elsewhere.Shape, Elsewhere.Assembly");
                writer.Write("{\"Side\":2}");
            }
            stream.Position = 0;
            using var reader = new BinaryReader(stream);

            Assert.Throws<ArgumentException>(() => BinaryDeserializer.DeserializeData(reader, PayloadType.Serializable));
        }
    }
}
