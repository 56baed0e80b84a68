/*
 * Checks two sync helpers on small inputs: whether activation data's serial number may sync, and
 * whether a processor's database modifications name one id under two object types.
 */
using Belridor.Gulliver.DomainObjects.SystemSyncUtils;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>Job h: the sync helpers that decide what a processor's or the cloud's data may change.</summary>
public class CloudSyncTests
{
    [Fact]
    public void ActivationDataWithAContradictorySerialNumberIsNotSynced()
    {
        // The device class stays Unknown, so only the serial number and its state differ between
        // the cases.
        ActivationData Read(uint serial, SerialNumberState state) =>
            new() { SerialNumber = serial, SerialNumberState = state, DeviceClass = DeviceClass.Unknown };

        Assert.Equal(SerialNumberSyncValidity.CanBeSynced, SerialNumberUtils.GetSerialNumberSyncValidity(Read(0x01A2B3C4, SerialNumberState.Verified), null));
        // A zero serial is refused even when verified, and a nonzero one when its state is
        // Unknown.
        Assert.Equal(SerialNumberSyncValidity.NotSyncable, SerialNumberUtils.GetSerialNumberSyncValidity(Read(0, SerialNumberState.Verified), null));
        Assert.Equal(SerialNumberSyncValidity.NotSyncable, SerialNumberUtils.GetSerialNumberSyncValidity(Read(0x01A2B3C4, SerialNumberState.Unknown), null));
    }

    [Fact]
    public void AProcessorsModificationsClashOnlyWhereOneIdHasTwoTypes()
    {
        // Load 5 listed twice is the same object, so no clash.
        Assert.False(ProcessorSyncingDuplicateObjectHandler.DoesDuplicateObjectExistInDbModifications(
            [(ObjectType.Load, 5u), (ObjectType.Load, 5u), (ObjectType.Zone, 6u)]));
        // Id 5 under both Load and Zone is the clash.
        Assert.True(ProcessorSyncingDuplicateObjectHandler.DoesDuplicateObjectExistInDbModifications(
            [(ObjectType.Load, 5u), (ObjectType.Zone, 6u), (ObjectType.Zone, 5u)]));
    }
}
