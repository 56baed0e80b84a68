using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The ballast screens' DALI queries and sets find their codes in Ballast/BallastCommands.xml, which
/// 007's BallastCommandManager reads beside the program (here the test's output, where the build copies it).
/// </summary>
[Collection("Configured")]
public class BallastCommandTests
{
    private const ushort ShortAddress = 5;   // zero-based, as the screens pass a ballast's address

    private readonly Processor processor = (Processor)Activator.CreateInstance(typeof(Processor), nonPublic: true)!;

    /// <summary>The queries the DALI parameter extraction and the advanced addressing, diagnostic and verify screens send.</summary>
    public static readonly BallastCommandType[] CallersQueries =
    {
        BallastCommandType.QueryGroups0To7, BallastCommandType.QueryGroups8To16, BallastCommandType.QueryDeviceType,
        BallastCommandType.QueryVersionNumber, BallastCommandType.QueryStatus, BallastCommandType.QueryActualLevel,
        BallastCommandType.QueryPhysicalMinimumLevel, BallastCommandType.QueryMaxLevel, BallastCommandType.QueryMinLevel,
        BallastCommandType.QuerySystemFailureLevel, BallastCommandType.QueryFadeTimeFadeRate,
    };

    [Fact]
    public void EachCallersQueryGoesOutAsTheDaliFrameForTheBallastsShortAddress()
    {
        foreach (BallastCommandType query in CallersQueries)
        {
            byte[] frame = DataTransferCommand.CreateQueryBallastPropertyCommand(processor, 1, 2, 0x0A0B0C0D, ShortAddress, query).DataBuffer;

            // the forward frame: address byte 0AAAAAA1 (a command to a short address), then the command number
            Assert.Equal(new byte[] { ShortAddress << 1 | 1, (byte)query }, frame[8..10]);
        }
    }

    [Fact]
    public void ASetLoadsTheDtrOnceThenSendsTheConfigurationCommandTwice()
    {
        byte[] dtr = DataTransferCommand.CreateSetDaliDTRCommand(processor, 1, 2, 0x0A0B0C0D, 0x7F).DataBuffer;
        byte[] store = DataTransferCommand.CreateSetBallastPropertyCommand(processor, 1, 2, 0x0A0B0C0D, ShortAddress, BallastCommandType.StoreDTRAsMaxLevel).DataBuffer;

        Assert.Equal(new byte[] { 1, 0x02, 0xA3, 0x7F }, dtr[7..11]);                                   // DTR 0x7F, sent once
        Assert.Equal(new byte[] { 2, 0x02, ShortAddress << 1 | 1, 42 }, store[7..11]);                  // STORE DTR AS MAX LEVEL, twice
    }

    [Fact]
    public void ACommandWithNoEntryIsRefused()
    {
        // the extraction screen reads the GUI name from the project, never from the bus: the map holds no code for it
        Assert.Throws<KeyNotFoundException>(() => DataTransferCommand.CreateQueryBallastPropertyCommand(processor, 1, 2, 0x0A0B0C0D, ShortAddress, BallastCommandType.FetchGUIName));
    }
}
