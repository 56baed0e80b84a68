/*
 * Checks that a Zone's LampSettings property is written as its property number, a size byte of 8
 * and the eight value bytes, and that the converter reads the value back from just after the
 * number and size.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// An eight-byte configuration value goes to the processor behind a size of eight.
/// </summary>
public class LampSettingsSizeTests : IClassFixture<ConfiguredFolder>
{
    [Fact]
    public void LampSettingsAreWrittenBehindTheirEightByteSize()
    {
        using var stream = new MemoryStream();
        RuntimePropertyConverter.Instance.WriteConfigurationProperty(7, ObjectType.Zone,
            new Dictionary<ConfigurationPropertyNumberEnum, object> { { ConfigurationPropertyNumberEnum.LampSettings, 0x0102030405060708UL } },
            new GulliverProtocolWriter(stream));
        // Rewinds so the reader starts at the first byte written.
        stream.Position = 0;
        var reader = new GulliverProtocolReader(stream);
        ushort written = reader.ReadUInt16();

        Assert.Equal((ushort)ConfigurationPropertyNumberEnum.LampSettings, written);
        // The size byte must say 8 for a 64-bit value.
        Assert.Equal(8, reader.ReadByte());
        Assert.Equal(0x0102030405060708UL, RuntimePropertyConverter.Instance.ReadConfigurationProperty(7, ObjectType.Zone, written, reader));
        // Nothing is left over: 2 bytes of number, 1 of size and 8 of value, 11 in all.
        Assert.Equal(stream.Length, stream.Position);
    }
}
