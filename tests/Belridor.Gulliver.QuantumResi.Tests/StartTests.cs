using System.Xml;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>What the start reads before any window: the settings file beside the program, and the headless mode's arguments.</summary>
public class StartTests
{
    [Fact]
    public void TheStartReadsTheProductsItMayRunAsFromTheSettingsFileAndRefusesAMissingFile()
    {
        // The settings file the program ships, beside it (and beside this test).
        Assert.Equal(
            new[] { ProductType.PlaceByBelridor, ProductType.eStandalone, ProductType.eRealizeMyLighting, ProductType.ePCDesignerOQPlus, ProductType.eContractorUI },
            AppConfiguration.AuthorisedProductTypes);
        Assert.Equal(30, AppConfiguration.NoOfDaysForPrivacyNoticeDismiss);
        Assert.False(string.IsNullOrEmpty(AppConfiguration.Configuration()["SQLLocalDBInstanceName"]));

        // Refused: the file is not optional.
        string file = Path.Combine(AppContext.BaseDirectory, "QuantumResi.appsettings.json");
        File.Move(file, file + ".away");
        try
        {
            Assert.Throws<FileNotFoundException>(() => AppConfiguration.Configuration());
        }
        finally
        {
            File.Move(file + ".away", file);
        }
    }

    [Fact]
    public void TheHeadlessModeReadsItsArgumentsAsTheReportRunIsStartedAndRefusesAMissingOne()
    {
        // As BackgroundServiceReportPdfProvider starts the report run.
        var args = new DesignerAsBackgroundServiceStartupArgument(["-report", "-project=/tmp/a=b.db", "-product=RadioRA2", "-openpdf", "-retries=3", "-quiet=false"]);
        Assert.True(args.HasFlag("-report"));
        Assert.True(args.HasFlag("-OPENPDF"));
        Assert.False(args.HasFlag("-quiet"));
        Assert.False(args.HasFlag("-rt"));
        Assert.Equal("/tmp/a=b.db", args.GetArgument<string>("-project="));
        Assert.Equal(ProductType.RadioRA2, args.GetOptionalArgument("-product=", ProductType.Unknown));
        Assert.Equal(3, args.GetOptionalArgument("-retries=", 1));
        Assert.Equal(1, args.GetOptionalArgument("-missing=", 1));

        // Refused: a required argument that is absent, or given as a bare flag.
        Assert.Throws<ArgumentException>(() => args.GetArgument<string>("-path="));
        Assert.Throws<ArgumentException>(() => args.GetArgument<string>("-openpdf"));
    }

    [Fact]
    public void TheHeadlessModeRunsTheRunnerOfTheFirstFlagInItsOrderAndRefusesARunnerWithoutItsArguments()
    {
        // As App.OnStartup hands the command line to the factory: the report run (as the report centre starts it), and
        // a remote transfer that wins over it; each runner reads its arguments when it is made.
        string system = Guid.NewGuid().ToString(), place = Guid.NewGuid().ToString();
        Assert.IsType<Belridor.Gulliver.QuantumResi.Reports.ReportPDFGenerateViaBackgroundService>(
            DesignerAsBackgroundServiceFactory.GetDesignerBackgroundService(["-REPORT", "-project=/tmp/p.db", "-type=BillOfMaterial", "-path=/tmp/p.pdf"]));
        Assert.IsType<Belridor.Gulliver.QuantumResi.Transfer.RemoteTransferViaBackgroundService>(
            DesignerAsBackgroundServiceFactory.GetDesignerBackgroundService(["-report", "-rt", $"-SystemId={system}", $"-PlaceId={place}"]));
        Assert.IsType<Belridor.Gulliver.QuantumResi.Transfer.QSFirmwareUpgradeViaBackgroundService>(
            DesignerAsBackgroundServiceFactory.GetDesignerBackgroundService(["-rqsf", "-rorm", $"-SystemId={system}", $"-PlaceId={place}", "-firmwareFilePath= /tmp/qs.bin"]));
        // Arguments that name no runner give none (App.OnStartup then shuts the application down: DesignerAsBackgroundServiceApplication).
        Assert.Null(DesignerAsBackgroundServiceFactory.GetDesignerBackgroundService(["-project=/tmp/p.db"]));

        // Refused: the report run without the path of its PDF.
        Assert.Throws<ArgumentException>(() => DesignerAsBackgroundServiceFactory.GetDesignerBackgroundService(["-report", "-project=/tmp/p.db", "-type=BillOfMaterial"]));
    }

    [Fact]
    public void TheShippedSettingsFileGivesTheStartsLocalDBStringsAndTheProjectOpenItsOwnDatabaseAndRefusesAFileWithoutTheProjectString()
    {
        // The settings file the program ships beside it (UTF-16, as ConfigAgent writes it), read as GulliverCoreConfiguration reads it.
        var shipped = new XmlDocument();
        shipped.Load(Path.Combine(AppContext.BaseDirectory, ConfigAgent.MultipleInstanceConfigurationFileName));
        var settings = new GulliverCoreConfiguration { UseTestXmlDocument = true, TestXmlDocument = shipped };

        // The three strings App.IsConnectionStringContainsLocalDB lowers and searches for "localdb" before Bootstrapper.Init.
        string[] startStrings =
        [
            settings.CommonReferenceInfoConnectionString,
            settings.CommonModelInfoConnectionString,
            settings.GetAppSettingKeyValue(GulliverConfiguration.commonGlobalReferenceDataSQLConnectionStringKey),
        ];
        Assert.All(startStrings, connectionString => Assert.Contains("localdb", connectionString.ToLower()));

        // The project open's string: its database made unique to this process.
        Assert.StartsWith($"Project_{Environment.ProcessId}_", CoreInfrastructureUtilities.GetDatabaseFromConnectionString(settings.ActualProjectConnectionString));

        // Refused: a settings file without the project's string.
        var withoutProject = new XmlDocument();
        withoutProject.LoadXml("<configuration><appSettings /></configuration>");
        Assert.Throws<BelridorException>(() => new GulliverCoreConfiguration { UseTestXmlDocument = true, TestXmlDocument = withoutProject }.ActualProjectConnectionString);
    }
}
