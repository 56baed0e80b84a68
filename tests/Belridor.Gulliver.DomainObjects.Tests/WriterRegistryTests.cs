using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The writer registry (WriterInfo) that the cache loader, the partial transfer and the database, network and XML writers
/// read: each type a class writes, with its procedures and the names its properties are written under.
/// </summary>
[Collection("Configured")]
public class WriterRegistryTests
{
    [Fact]
    public void EachWrittenTypeNamesItsProceduresAndThePropertiesItsClassWrites()
    {
        var registry = WriterInfo.InfoDictionary;
        WriterInfoItem zone = registry[ObjectType.Zone];

        // The procedures in the form the program calls them (it reads sel_ProcessorAll from the processor's entry).
        Assert.Equal("sel_ProcessorAll", registry[ObjectType.Processor].SelectAllStoredProcedure);
        Assert.Equal(("ins_Zone", "upd_Zone", "del_Zone"), (zone.InsertStoredProcedure, zone.UpdateStoredProcedure, zone.DeleteStoredProcedure));
        // One class writing several types passes the type to its select-all, and the other types reuse its entry.
        Assert.True(registry[ObjectType.Dimmer].UseObjectTypeAsParamForSelectAllStoredProcedure);
        Assert.Same(registry[ObjectType.Dimmer], registry[ObjectType.MainRepeater]);
        Assert.False(registry[ObjectType.Processor].UseObjectTypeAsParamForSelectAllStoredProcedure);

        // Each property under the name the zone writes, as the parameter of that name; the processor's copy goes to it alone.
        Assert.Equal("@ZoneNumber", zone.PropertyInfoList["ZoneNumber"].PropertyNameInDB);
        Assert.Equal(WrittenTo.Both, zone.PropertyInfoList["UniqueID"].PropertyWrittenTo);
        Assert.Equal(WrittenTo.Processor, zone.PropertyInfoList["UniqueID_PROCESSOR"].PropertyWrittenTo);
        // so the processor's limit applies to a zone's name
        Assert.Equal(50, zone.GetMaxUnicodeCharacters("Name"));
    }

    [Fact]
    public void ATypeWithoutAProcedureIsTakenFromTheCacheWithoutTheDatabase()
    {
        // No entry (no class writes Dummy): the loader returns at once. No need-transfer procedure (Zone): the partial
        // transfer takes the zones that the cache holds (none here).
        CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Dummy);
        Assert.Empty(PartialTransferHelper.GetObjectsNeedingTransferForType(ObjectType.Zone, true));
    }
}
