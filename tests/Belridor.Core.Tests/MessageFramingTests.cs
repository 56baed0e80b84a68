using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Core.Utils;
using Xunit;

/// <summary>Message framing on a stream.</summary>
public class MessageFramingTests
{
    [Fact]
    public async Task AMessageWhoseCharacterArrivesInTwoReadsKeepsItsText()
    {
        var stream = new OneByteAtATime();
        NetworkHelper.Instance.Write(stream, "Küche");
        stream.Position = 0;

        Assert.Equal("Küche", await NetworkHelper.Instance.ReadAsync(stream, new StringBuilder()));
    }

    /// <summary>A stream whose reads hand over one byte each, as a slow connection may.</summary>
    private sealed class OneByteAtATime : MemoryStream
    {
        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) =>
            base.ReadAsync(buffer, offset, Math.Min(count, 1), cancellationToken);
    }
}
