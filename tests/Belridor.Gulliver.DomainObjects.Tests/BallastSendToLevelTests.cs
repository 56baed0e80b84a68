using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The ballast send-to-level command's repeat count.
/// </summary>
[Collection("Configured")]
public class BallastSendToLevelTests
{
    [Fact]
    public void TheSendToLevelCommandGoesOutOnce()
    {
        var processor = (Processor)Activator.CreateInstance(typeof(Processor), nonPublic: true)!;
        // BallastAddressingCommunicator.SendBallastsToLevel(100, 127): component 127 in bit 9 and up, level 100 below,
        // handed to SetBallastProperty(code, commandFrequency) with the Arc set type.
        byte[] frame = DataTransferCommand.CreateSetBallastPropertyCommand(processor, 1, 2, 0x0A0B0C0D, (ushort)(127 << 9 | 100), (byte)DALISetType.Arc).DataBuffer;

        // repeat count 1, as the command map gives a command sent once, then the fixed byte and the packed command
        Assert.Equal(new byte[] { 1, 0x02, 0xFE, 0x64 }, frame[7..11]);
    }
}
