/*
 * Exercises the feature-flag service against a temporary configuration folder that is named
 * through the Rox configuration-folder variable. Start disposes the factory's shared service,
 * builds a new one for a product type, registers every flag type and runs Setup. Flags then answer
 * through extension methods on the flag enum, from per-product defaults, configuration rules,
 * saved overrides, or values set on the mock service. Lifetime attributes and the country and
 * voltage parsers are checked directly. Each test resets the service type in the constructor, and
 * Dispose disposes the service and deletes the folder.
 */
using System.Reflection;
using System.Reflection.Emit;
using Xunit;
using static Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagLifetime;

// The factory's service, the Rox client and the configuration folder are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.FeatureFlagServiceProvider.Tests;

public class FeatureFlagServiceTests : IDisposable
{
    /// <summary>
    /// One rule turns AllowDeviceNameEditing off only when the system type is Homeworks. BuildType
    /// is QA for every product type.
    /// </summary>
    private const string Configuration = """
        { "flags": {
          "BelridorDesigner.AllowDeviceNameEditing": { "rules": [ { "property": "systemType", "in": ["Homeworks"], "value": false } ] },
          "BelridorDesigner.BuildType": { "value": "QA" } } }
        """;

    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public FeatureFlagServiceTests()
    {
        // The file name matches the environment key "test-env" that Start passes to Setup.
        File.WriteAllText(Path.Combine(folder, "test-env.json"), Configuration);
        Environment.SetEnvironmentVariable(Io.Braledex.Rox.Core.Core.ConfigurationFolderVariable, folder);
        // This is set again for every test because the mock tests switch the process-wide
        // configuration to the mock service.
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.CloudBeesService;
    }

    public void Dispose()
    {
        // The service is disposed before the folder is deleted, so the next test's GetService
        // builds a new service.
        FeatureFlagServiceFactory.DisposeService();
        Directory.Delete(folder, true);
    }

    /// <summary>Starts the service as the application does: properties, registration, then Setup.</summary>
    private IFeatureFlagService Start(string productType)
    {
        // Disposing first makes each call build a new service, so a new product type takes effect
        // and saved overrides are read back from the folder.
        FeatureFlagServiceFactory.DisposeService();
        var service = FeatureFlagServiceFactory.GetService();
        service.SetProperty(SystemPropertyType.ProductType, productType);
        service.Register(FeatureFlagEnumExtensions.GetAllFeatureFlagTypes());
        // The folder passed here is also where overrides are saved; featureOverrides.json appears
        // in it later in the test.
        service.Setup("test-env", "26.5.0", folder);
        return service;
    }

    [Fact]
    public void Flags_AnswerPerProductTypeFromDefaultsAndConfiguration()
    {
        Start("MyRoom");
        // MyRoom's defaults turn AdvancedConditionalRoomProperties and AllowDeviceNameEditing on.
        // RadioRA3's defaults turn both off, though the configuration has no rule for RadioRA3.
        Assert.True(FeatureFlagType.AdvancedConditionalRoomProperties.IsFeatureFlagEnabled());
        Assert.True(FeatureFlagType.AllowDeviceNameEditing.IsFeatureFlagEnabled());
        Assert.Equal("QA", FeatureFlagType.BuildType.GetFeatureFlagValue());
        // A string flag with no value for the product type reads as empty; Belridor Designer+
        // instead gets "US,CA" and reports the flag as enabled.
        Assert.Equal("", FeatureFlagType.AvailableCountriesForQuoteViaDTDT.GetFeatureFlagValue());

        Start("RadioRA3");
        Assert.False(FeatureFlagType.AdvancedConditionalRoomProperties.IsFeatureFlagEnabled());
        Assert.False(FeatureFlagType.AllowDeviceNameEditing.IsFeatureFlagEnabled());

        Start("Belridor Designer+");
        Assert.Equal("US,CA", FeatureFlagType.AvailableCountriesForQuoteViaDTDT.GetFeatureFlagValue());
        Assert.True(FeatureFlagType.AvailableCountriesForQuoteViaDTDT.IsFeatureFlagEnabled());

        // A configuration rule for the product type beats the default.
        Start("Homeworks");
        // The Homeworks rule in the configuration turns the flag off. GetAllFeatureFlagValues
        // lists entries as "name: value".
        Assert.False(FeatureFlagType.AllowDeviceNameEditing.IsFeatureFlagEnabled());
        Assert.Contains("BuildType: QA", FeatureFlagTypeExtentionMethods.GetAllFeatureFlagValues());
    }

    [Fact]
    public void Setup_WithMalformedEnvironmentKey_FailsWithArgumentException()
    {
        var service = FeatureFlagServiceFactory.GetService();
        service.Register(FeatureFlagEnumExtensions.GetAllFeatureFlagTypes());
        // The key "test env!" is refused, and the ArgumentException arrives wrapped as the inner
        // exception of an AggregateException.
        var error = Assert.Throws<AggregateException>(() => service.Setup("test env!", null, folder));
        Assert.IsType<ArgumentException>(error.InnerException);
    }

    [Fact]
    public void Overrides_ChangeAnswersAndAreSavedForTheNextStart()
    {
        var overrideService = Start("MyRoom").GetOverrideService();
        overrideService.SetOverride(FeatureFlagType.BuildType, "Dev");
        overrideService.SetOverride(FeatureFlagType.AllowLiveEditForOfflineXC, true);
        overrideService.SetOverride(FeatureFlagType.EnableFeatureFlagOverride, true);

        Assert.Equal("Dev", FeatureFlagType.BuildType.GetFeatureFlagValue());
        // GetOriginalString still gives the configured value under the override.
        Assert.Equal("QA", overrideService.GetOriginalString(FeatureFlagType.BuildType));
        Assert.True(FeatureFlagType.AllowLiveEditForOfflineXC.IsFeatureFlagEnabled());
        // An override set on EnableFeatureFlagOverride is not recorded, unlike the two flags
        // before it.
        Assert.False(overrideService.HasOverride(FeatureFlagType.EnableFeatureFlagOverride));
        Assert.Contains("BuildType: Dev (OVERRIDE)", overrideService.GetOverriddenFlagValues());

        // The restarted service reads the saved overrides, so both overrides still apply.
        var restarted = Start("MyRoom").GetOverrideService();
        Assert.True(restarted.HasOverride(FeatureFlagType.BuildType));
        Assert.True(FeatureFlagType.AllowLiveEditForOfflineXC.IsFeatureFlagEnabled());

        restarted.ClearOverride(FeatureFlagType.AllowLiveEditForOfflineXC);
        Assert.False(FeatureFlagType.AllowLiveEditForOfflineXC.IsFeatureFlagEnabled());
        restarted.ClearAllOverrides();
        Assert.Equal("QA", FeatureFlagType.BuildType.GetFeatureFlagValue());
        // Once every override is cleared, the saved file holds an empty JSON object.
        Assert.Equal("{}", File.ReadAllText(Path.Combine(folder, "featureOverrides.json")));
    }

    [Fact]
    public void Overrides_OfAFlagTheServiceDoesNotKnow_AreRefused()
    {
        var service = FeatureFlagServiceFactory.GetService();
        // Only BuildType is registered, so an override on CordMountPico throws
        // InvalidOperationException.
        service.Register(new[] { FeatureFlagType.BuildType });
        service.Setup("test-env", null, folder);

        Assert.Throws<InvalidOperationException>(() => service.GetOverrideService().SetOverride(FeatureFlagType.CordMountPico, true));
    }

    [Fact]
    public void Lifetime_ValidatesVersionsAndCountryValues()
    {
        // Any request for the QuantumResi assembly is answered with an empty dynamic assembly at
        // version 27.0.3. Lifetime checks that load it see that version.
        AppDomain.CurrentDomain.AssemblyResolve += (_, args) => new AssemblyName(args.Name).Name == "Belridor.Gulliver.QuantumResi"
            ? AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("Belridor.Gulliver.QuantumResi") { Version = new Version(27, 0, 3) }, AssemblyBuilderAccess.Run)
            : null;

        Assert.True(Validate(FeatureFlagType.BuildType, out _));
        Assert.True(Validate(FeatureFlagType.ButtonProgrammingSunnataLoadControllers, out _));
        // An expired lifetime returns false and explains why in its message.
        Assert.False(Validate(FeatureFlagType.AdvancedConditionalRoomProperties, out var expired));
        Assert.Contains("SYSENG-126340", expired);

        // The country-value lifetime reads the flag's current value, so the mock supplies it. An
        // ALL EXCEPT list passes, while the plain list "US, CA" fails.
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        var mock = (MockFeatureFlagService)FeatureFlagServiceFactory.GetService();
        mock.Setup("unused");
        mock.SetFeatureFlagValue(FeatureFlagType.AirzoneWhiteLabelProducts, "ALL EXCEPT {GB,FR}");
        Assert.True(Validate(FeatureFlagType.AirzoneWhiteLabelProducts, out _));
        mock.SetFeatureFlagValue(FeatureFlagType.AirzoneWhiteLabelProducts, "US, CA");
        Assert.False(Validate(FeatureFlagType.AirzoneWhiteLabelProducts, out _));
    }

    /// <summary>
    /// This reads the lifetime attribute on the flag's enum field. A flag without one would throw
    /// NullReferenceException here.
    /// </summary>
    private static bool Validate(FeatureFlagType flag, out string message) =>
        typeof(FeatureFlagType).GetField(flag.ToString())!.GetCustomAttribute<LifetimeBaseAttribute>()!.TryValidate(flag, out message);

    [Fact]
    public void Utilities_ReadCountryAndVoltageLists()
    {
        // Country codes match regardless of case ("us" against US). ALL EXCEPT excludes the codes
        // in braces, and spaces inside the braces are allowed.
        Assert.True(FeatureFlagUtilities.IsFeatureEnabledForCountry("ALL", "de"));
        Assert.False(FeatureFlagUtilities.IsFeatureEnabledForCountry("ALL EXCEPT { US, CA }", "us"));
        Assert.True(FeatureFlagUtilities.IsFeatureEnabledForCountry("ALL EXCEPT { US, CA }", "GB"));
        Assert.True(FeatureFlagUtilities.IsFeatureEnabledForCountry("US,CA", "ca"));
        Assert.False(FeatureFlagUtilities.IsFeatureEnabledForCountry("US,CA", "GB"));
        // The voltage list is split on commas, trims spaces and maps each entry to a voltage name;
        // "230v" becomes TwoHundredThirtyVolts.
        Assert.Equal(new[] { "TwoHundredThirtyVolts", "FourHundredVoltsCE", "Other" },
            FeatureFlagUtilities.GetFeatureFlagValueAsVoltageTypeString("230v, 400VCE,Other"));
    }

    /// <summary>
    /// A private enum whose members are gated by flag attributes, used to test IsFeatureFlagEnabled
    /// on enums other than the flag type.
    /// </summary>
    private enum Gated
    {
        Always,
        [FeatureFlagType(FeatureFlagType.BuildType)] WhenBuildTypeHasValue,
        [CreateQuoteFeatureFlagType(CreateQuoteValue.DTDTOnly), CreateQuoteFeatureFlagType(CreateQuoteValue.MuleSoftOnly)] WhenQuoteIsDTDTOrMuleSoft,
    }

    [Fact]
    public void MockService_AnswersDefaultsThenWhatTheTestSets()
    {
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        var mock = (MockFeatureFlagService)FeatureFlagServiceFactory.GetService();
        Assert.True(FeatureFlagType.AllowDeviceNameEditing.IsFeatureFlagEnabled());
        // Before Setup, the mock answers a boolean flag with its default, but reading a string
        // value throws TypeLoadException.
        Assert.Throws<TypeLoadException>(() => FeatureFlagType.BuildType.GetFeatureFlagValue());

        mock.Setup("unused");
        mock.Register(new[] { FeatureFlagType.AllowDeviceNameEditing });
        // After Setup and Register, the registered flag reads false until EnableFlags turns it on.
        Assert.False(FeatureFlagType.AllowDeviceNameEditing.IsFeatureFlagEnabled());
        mock.EnableFlags();
        Assert.True(FeatureFlagType.AllowDeviceNameEditing.IsFeatureFlagEnabled());

        // Enum members gated by flags: no attribute is always on, enum values match any attribute.
        Assert.True(Gated.Always.IsFeatureFlagEnabled());
        // A value made only of a comma and spaces counts as having no value, so the member gated
        // on BuildType is off.
        mock.SetFeatureFlagStringValue(FeatureFlagType.BuildType, " , ");
        Assert.False(Gated.WhenBuildTypeHasValue.IsFeatureFlagEnabled());
        mock.SetFeatureFlagValue(FeatureFlagType.CreateQuote, "MuleSoftOnly");
        // A member with several CreateQuote attributes is on when any one of them matches the
        // current value.
        Assert.True(Gated.WhenQuoteIsDTDTOrMuleSoft.IsFeatureFlagEnabled());
        // With CreateQuote set to MuleSoftOnly, the legacy quote export rule reports off.
        Assert.False(FeatureFlagBusinessRules.IsLegacyQuoteExportEnabled);
        mock.SetFeatureFlagValue(FeatureFlagType.CreateQuote, "nonsense");
        Assert.False(Gated.WhenQuoteIsDTDTOrMuleSoft.IsFeatureFlagEnabled());
        // A value that is not a CreateQuoteValue name matches no attribute and parses as None.
        Assert.Equal(CreateQuoteValue.None, FeatureFlagType.CreateQuote.GetFeatureFlagEnumValue<CreateQuoteValue>());
    }
}
