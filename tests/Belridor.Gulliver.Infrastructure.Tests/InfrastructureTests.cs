/*
 * Provides a class fixture that writes a configuration file into a temporary folder and points the
 * process's current directory, config search order, I18N resource folder and culture at it; every
 * test class that takes ConfiguredFolder shares that set-up. The tests then check that the
 * protocol writer and reader agree byte for byte, that the zip service round-trips a folder and
 * rejects a non-zip, and that enum members map to the expected I18N text keys per flavor.
 */
using System.Globalization;
using System.IO.Compression;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.HVAC;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.NetworkFramework;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

public sealed class ConfiguredFolder : IDisposable
{
    /// <summary>
    /// CreateTempSubdirectory gives a new, uniquely named folder, created once per fixture
    /// instance.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("infra-tests").FullName;

    public ConfiguredFolder()
    {
        // The temp directory setting points inside Folder, so anything written there is removed by
        // Dispose.
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName), $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <appSettings>
                <add key="ApplicationTempDirectory" value="{Path.Combine(Folder, "Temp")}" />
                <add key="IsI18NFeatureBeingTested" value="false" />
                <add key="CrashOnMissingI18NStringKeys" value="false" />
              </appSettings>
            </configuration>
            """);
        // The file is written first and the current directory set next, so restricting the search
        // to the current directory makes ConfigAgent find exactly this file.
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        // Resources come from the test's output folder, not the temporary one.
        I18NConfiguration.ResourceFolderPath = Path.Combine(AppContext.BaseDirectory, I18NConfiguration.resourceFolderName);
        // A fixed culture keeps lookups independent of the machine's settings.
        I18NConfiguration.CurrentUICulture = new CultureInfo("en-US");
    }

    public void Dispose()
    {
        // Folder is the process's current directory; moving out first lets the recursive delete
        // remove it, which on Windows fails for a directory in use this way.
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

public class InfrastructureTests : IClassFixture<ConfiguredFolder>
{
    private readonly ConfiguredFolder configured;

    public InfrastructureTests(ConfiguredFolder configured) => this.configured = configured;

    [Fact]
    public void WhatTheProtocolWriterWritesTheReaderReadsBack()
    {
        var stream = new MemoryStream();
        using (var writer = new GulliverProtocolWriter(stream))
        {
            // The later check of the first six bytes shows most significant byte first: 0x1234
            // becomes 12 34, 0xDEADBEEF becomes DE AD BE EF.
            writer.Write((ushort)0x1234);
            writer.Write(0xDEADBEEFu);
            writer.Write(0x0102030405060708UL);
            writer.WriteVariableLengthString("Lobby");
            writer.WriteVariableLengthString("");
            writer.Write((byte)7);
            // Flush before ToArray so any buffered bytes reach the stream.
            writer.Flush();
            Assert.Equal(new byte[] { 0x12, 0x34, 0xDE, 0xAD, 0xBE, 0xEF }, stream.ToArray()[..6]);

            // The reader works on a snapshot of the bytes taken here.
            var reader = GulliverProtocolReader.CreateReader(new CLBuffer(stream.ToArray()));
            Assert.Equal(0x1234, reader.ReadUInt16());
            Assert.Equal(0xDEADBEEFu, reader.ReadUInt32());
            Assert.Equal(0x0102030405060708UL, reader.ReadUInt64());
            Assert.Equal("Lobby", reader.ReadVariableLengthString());
            // An empty variable-length string must round-trip as empty.
            Assert.Equal("", reader.ReadVariableLengthString());
            // Only the single trailing byte 7 is left.
            Assert.Equal(new byte[] { 7 }, reader.ReadBytesTillEOF());
            // Reading past the end throws rather than returning a default.
            Assert.Throws<EndOfStreamException>(() => reader.ReadUInt16());
        }
    }

    [Fact]
    public void TheWriterRefusesAStringLongerThanItsFixedLength()
    {
        using var writer = new GulliverProtocolWriter(new MemoryStream());

        // "too long" has 8 characters, more than the fixed length of 3.
        Assert.Throws<ProtocolException>(() => writer.WriteFixedLengthString("too long", 3));
    }

    [Fact]
    public void AFolderZippedAndUnzippedComesBackAndANonZipIsRefused()
    {
        string source = Directory.CreateDirectory(Path.Combine(configured.Folder, "project")).FullName;
        File.WriteAllText(Path.Combine(source, "floor.txt"), "ground floor");
        string zip = Path.Combine(configured.Folder, "project.zip");
        string target = Path.Combine(configured.Folder, "restored");
        var service = new ZipUnzipService();

        service.Zip(source, zip, overwriteExistingFile: true);
        service.UnZip(zip, target);

        Assert.True(service.IsZipValid(zip));
        // The search goes through all subdirectories, so the test holds whether or not the zip
        // keeps the source folder as a top-level entry; Single also requires exactly one match.
        Assert.Equal("ground floor", File.ReadAllText(Directory.GetFiles(target, "floor.txt", SearchOption.AllDirectories).Single()));
        string notAZip = Path.Combine(configured.Folder, "notes.zip");
        File.WriteAllText(notAZip, "plain text");
        // A plain text file is refused even with a .zip name.
        Assert.False(service.IsZipValid(notAZip));
    }

    [Fact]
    public void DeviceClassTextKeysFollowTheRequestedFlavor()
    {
        // The I18N attribute is read from the enum member's field, hence reflection.
        FieldInfo pico = typeof(DeviceClass).GetField(nameof(DeviceClass.LinePoweredPico2B))!;
        FieldInfo hercules = typeof(DeviceClass).GetField(nameof(DeviceClass.HerculesIntegratedController))!;

        Assert.Equal(I18NStringKey.Get("RadioRA2.PICOseeTouchKeypad"), I18NInformationAttribute.GetI18NStringKey(pico, TextFlavor.Default));
        // Residential gives a numeric key where Default and International share the string key.
        Assert.Equal(I18NStringKey.Get(9207), I18NInformationAttribute.GetI18NStringKey(pico, TextFlavor.Residential));
        Assert.Equal(I18NStringKey.Get("RadioRA2.PICOseeTouchKeypad"), I18NInformationAttribute.GetI18NStringKey(pico, TextFlavor.International));
        // GetI18NAttribute may return null, hence the null-forgiving operator.
        Assert.Equal(34944, I18NInformationAttribute.GetI18NAttribute(hercules, TextFlavor.International)!.NameTag);
    }

    [Fact]
    public void DistinctKindsHaveDistinctTextKeys()
    {
        Assert.NotEqual(BelridorEnum.GetValueStringKey(WiringControlType.RobinBulb), BelridorEnum.GetValueStringKey(WiringControlType.Orvis));
        Assert.NotEqual(BelridorEnum.GetValueStringKey(ReportFunctionType.BillOfMaterial), BelridorEnum.GetValueStringKey(ReportFunctionType.LoadSchedule));
        // 013's calculated call status changes only when the key does, so heating to cooling must change it.
        Assert.NotEqual(BelridorEnum.GetValueStringKey(HVACCallStatusEnum.HeatLast), BelridorEnum.GetValueStringKey(HVACCallStatusEnum.CoolLast));
    }

    [Fact]
    public void WeekdaysHaveAFullAndAnAbbreviatedKey()
    {
        FieldInfo monday = typeof(DayOfWeekTypes).GetField(nameof(DayOfWeekTypes.Monday))!;

        // Default gives the full weekday key and Abbreviation the short one.
        Assert.Equal(I18NStringKey.Get(Strings.Monday), I18NInformationAttribute.GetI18NStringKey(monday, TextFlavor.Default));
        Assert.Equal(I18NStringKey.Get(Strings.MondayAbbr), I18NInformationAttribute.GetI18NStringKey(monday, TextFlavor.Abbreviation));
    }
}
