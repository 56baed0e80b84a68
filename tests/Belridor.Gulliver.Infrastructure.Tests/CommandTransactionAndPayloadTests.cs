/*
 * Four tests: CommandManager ends a data-store transaction when a command throws, two processor
 * commands keep their marshaled payload layout, and ObservableCumulativeCollection follows changes
 * to its parent and child collections. The protocol tests write a payload with
 * GulliverProtocolWriter into a memory stream. They then either inspect the bytes directly or read
 * them back through the command's own UnmarshalData.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.NetworkFramework;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

public class CommandTransactionAndPayloadTests : IClassFixture<ConfiguredFolder>
{
    /// <summary>
    /// The fixture argument is unused; the IClassFixture interface makes xUnit create
    /// ConfiguredFolder before these tests run.
    /// </summary>
    public CommandTransactionAndPayloadTests(ConfiguredFolder configured) { }

    /// <summary>A model command whose change fails with an error that is not a command error.</summary>
    private sealed class BrokenRename : CommandBase
    {
        public BrokenRename(IDomainObject target) : base(target) { }
        protected override void ExecuteDo() => throw new InvalidOperationException("rename failed");
        protected override void UndoDo() { }
    }

    /// <summary>A data store as the domain parts register one: it counts the transactions it is given.</summary>
    private sealed class CountingStore : ICommandDataStorage
    {
        /// <summary>
        /// Public counters that the test reads after the failed command.
        /// </summary>
        public int Started, Ended;
        public void StartTransaction() => Started++;
        public void EndTransaction() => Ended++;
    }

    [Fact]
    public void ACommandThatFailsStillEndsTheTransactionItOpened()
    {
        var store = new CountingStore();
        // The store is registered on the process-wide CommandManager singleton, and a new store
        // starts both counts at zero.
        Singleton<CommandManager>.Instance.RegisterDataStorageManager(store);

        // The exception must come out of Execute as it was thrown, and the store must still see
        // one start and one end.
        Assert.Throws<InvalidOperationException>(() => new BrokenRename(new Area(7, null)).Execute());

        Assert.Equal(1, store.Started);
        Assert.Equal(1, store.Ended);
    }

    [Fact]
    public void APresenceReportOfTwentyBitsReadsThreeBytesForEachBitmap()
    {
        // Twenty bits need ceil(20 / 8) = 3 bytes, so each bitmap is exactly three bytes long.
        byte[] present = { 0xAB, 0xCD, 0x0F };
        byte[] addressed = { 0x01, 0x02, 0x03 };
        var stream = new MemoryStream();
        using (var writer = new GulliverProtocolWriter(stream))
        {
            // The count of 20 written here is what sizes each bitmap when the payload is read
            // back.
            new DeviceComponentPresentCommand(1, 2, 0x01020304, 0, 20, present, addressed).MarshalPayload(writer);
            writer.Flush();
        }
        // A version-1 command header from processor 2 of system 1.
        MessageHeader header = MessageHeader.ReadFrom((ushort)1, new MemoryStream(new byte[] { 0x4C, 0x45, 0x49, 0x00, 2, 1, 0, 1 }));

        // The payload bytes are wrapped in a CLBuffer reader and decoded with the header; both
        // bitmaps come back as byte arrays under their parameter keys.
        IncomingCommandValue value = new DeviceComponentPresentCommand().UnmarshalData(header, GulliverProtocolReader.CreateReader(new CLBuffer(stream.ToArray())));

        Assert.Equal(present, (byte[])value.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ComponentsPresent));
        Assert.Equal(addressed, (byte[])value.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ComponentsAddressed));
    }

    [Fact]
    public void ALongSystemFileNameIsCutToItsFieldSoTheSizeFollowsAtByte24()
    {
        var stream = new MemoryStream();
        using (var writer = new GulliverProtocolWriter(stream))
        {
            // The 35-character name is cut to its 24-byte field and followed by a 4-byte size, 28
            // bytes in all.
            new SendSystemFileCommand("project-lobby-and-hall-schedule.bin", 0x00010203).MarshalPayload(writer);
            writer.Flush();
        }

        byte[] payload = stream.ToArray();
        Assert.Equal(28, payload.Length);
        Assert.Equal("project-lobby-and-hall-s"u8.ToArray(), payload[..24]);
        // The size is written big-endian, so 0x00010203 appears as 00 01 02 03.
        Assert.Equal(new byte[] { 0x00, 0x01, 0x02, 0x03 }, payload[24..]);
    }

    [Fact]
    public void ClearingOrReplacingAParentsChildrenUpdatesTheMergedList()
    {
        var floor1 = new ObservableCollection<Area> { new Area(11, 1), new Area(12, 1) };
        var floor2 = new ObservableCollection<Area> { new Area(21, 2) };
        var floors = new ObservableCollection<ObservableCollection<Area>> { floor1, floor2 };
        // The merged view flattens every floor's areas in order, so it starts as 11, 12, 21.
        using var areas = new ObservableCumulativeCollection<Area, ObservableCollection<Area>>(floors, floor => floor);

        // Clearing a child collection removes all of its items from the merged list at once.
        floor1.Clear();
        Assert.Equal(new uint[] { 21 }, areas.Select(a => a.Id));

        floor2[0] = new Area(22, 2);
        Assert.Equal(new uint[] { 22 }, areas.Select(a => a.Id));

        // Replacing a whole child collection at its index swaps its items into the merged list in
        // place of the old ones.
        floors[1] = new ObservableCollection<Area> { new Area(31, 3) };
        Assert.Equal(new uint[] { 31 }, areas.Select(a => a.Id));
    }
}
