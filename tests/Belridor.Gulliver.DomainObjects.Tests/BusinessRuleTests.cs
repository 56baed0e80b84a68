/*
 * Checks business rules through the shared BusinessRuleManager. Each test either creates a rule
 * for a type's property or runs the static constructor that registers one, then calls PreValidate
 * and expects the value to pass or to throw PreValidationException. Objects are built without
 * their usual setup, through nonpublic constructors, uninitialized instances and private fields
 * set by reflection. Processor maps and the catalogue's accessory map are filled in directly, so
 * the rules run with no project database loaded.
 */
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// xUnit does not run test classes in the same named collection in parallel with each other.
/// </summary>
[Collection("Configured")]
public class BusinessRuleTests
{
    [Fact]
    public void ReservedDnsAddressIsRefusedAndAnOrdinaryOneGoesThrough()
    {
        // As ProcessorSystem registers the rule on its DNS addresses; creating a rule registers it with the manager.
        ValidateIPAddressNotUsingReservedAddressRule.Create(typeof(ProcessorSystem), "PreferredDnsAddress", "VALIDATION_IP_ADDRESS_RESERVED");
        var manager = BusinessRuleManager.Instance;

        // An ordinary private address passes without throwing.
        manager.PreValidate(typeof(ProcessorSystem), null, "PreferredDnsAddress", IPAddress.Parse("192.168.1.20"));
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(ProcessorSystem), null, "PreferredDnsAddress", IPAddress.Parse("127.0.0.1")));
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(ProcessorSystem), null, "PreferredDnsAddress", IPAddress.Parse("224.0.37.1")));
    }

    [Fact]
    public void ProxyHostNamesAreCheckedByTheirKind()
    {
        // As ProcessorSystem registers the host-name rule on its proxy settings.
        IsHostNameValidRule.Create(typeof(ProcessorSystem), "HttpsProxyHostname", I18NStringKey.ProxyAddressValidationErrorMsg);
        IsHostNameValidRule.Create(typeof(ProcessorSystem), "SocksProxyHostname", I18NStringKey.ProxyAddressValidationErrorMsg);
        var manager = BusinessRuleManager.Instance;

        // Letters, digits, hyphens and dots pass, while the underscore below is refused.
        manager.PreValidate(typeof(ProcessorSystem), null, "HttpsProxyHostname", "proxy.site-7.example");
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(ProcessorSystem), null, "HttpsProxyHostname", "proxy_site"));
        // An IPv6 address is refused for the HTTPS proxy and taken for the SOCKS proxy.
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(ProcessorSystem), null, "HttpsProxyHostname", "fe80::1"));
        manager.PreValidate(typeof(ProcessorSystem), null, "SocksProxyHostname", "fe80::1");
    }

    [Fact]
    public void A_daylighting_region_whose_sensor_misses_one_of_its_systems_gets_the_error()
    {
        const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;
        // The region goes to processors 8101 (system 81) and 8201 (system 82); its sensor only to 8101. The maps hold
        // what the project's compile put there, with no project database to load from.
        FieldInfo hash = typeof(ObjectToProcessorMap).GetField("objectToProcessorHash", Instance)!;
        // Keeps the hash the map already holds, or creates an empty one of the field's own type,
        // so the Add calls below have somewhere to store.
        hash.SetValue(ObjectToProcessorMap.InstanceWithoutLoad, hash.GetValue(ObjectToProcessorMap.InstanceWithoutLoad) ?? Activator.CreateInstance(hash.FieldType));
        ProcessorToSystemMap.InstanceWithoutLoad.AddItemToProcessorToSystemInfos(8101, 1, 81);
        ProcessorToSystemMap.InstanceWithoutLoad.AddItemToProcessorToSystemInfos(8201, 1, 82);
        var sensor = (Sensor)Activator.CreateInstance(typeof(Sensor), nonPublic: true)!;
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(sensor, 81_002u);
        typeof(DomainObjectBase).GetField("name", Instance)!.SetValue(sensor, "Window sensor");
        // The sensor gets an empty parent reference.
        sensor.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>((DomainObjectBase?)null));
        // The sensor is listed under processor 8101 only, so only system 81.
        ObjectToProcessorMap.Add(81_002u, [8101u], 8101u);
        var region = (DaylightingRegion)Activator.CreateInstance(typeof(DaylightingRegion), nonPublic: true)!;
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(region, 81_001u);
        typeof(DaylightingRegion).GetField("sensor1", Instance)!.SetValue(region, new ReferenceLazyLoad<uint, ObjectType, Sensor>(sensor));
        // The region is listed under both 8101 and 8201, so it spans systems 81 and 82. That gap
        // is what the rule reports.
        ObjectToProcessorMap.Add(81_001u, [8101u, 8201u], 8101u);

        ValidationError? error = null;
        // The rule runs with Quantum as the product edition, and its result is captured for the
        // assertion.
        DefaultValuesTests.InEdition(ProductType.Quantum, () => error = ((IBusinessRule)DaylightingRegionSensorsSpanningMultipleSystem.Create()).Validate(region));

        Assert.Equal(BusinessRulesErrorCodeEnum.SensorNotInSameGuillverSubsystem, error!.BusinessRulesErrorCode);
    }

    [Fact]
    public void A_devices_accessory_is_checked_against_the_enclosure_it_stands_in()
    {
        const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;
        static ModelInfo Model(uint id)
        {
            var model = (ModelInfo)RuntimeHelpers.GetUninitializedObject(typeof(ModelInfo));
            // Only Id is set, through the base class's property, and the rest of the model stays
            // uninitialized.
            typeof(ModelInfoObjectBase).GetProperty(nameof(ModelInfoObjectBase.Id))!.SetValue(model, id);
            return model;
        }
        // The catalogue lets device model 9302 in enclosure model 9301 take accessory 9303 alone.
        object controller = ModelInfoController.GetController();
        object catalogue = controller.GetType().GetProperty("InternalInstance", Instance)!.GetValue(controller)!;
        // This replaces the catalogue's whole container-to-device-to-accessory map with one entry:
        // enclosure 9301, device 9302, accessory 9303.
        catalogue.GetType().GetField("containerInfoToDeviceInfoToAccessoryInfoMap", Instance)!.SetValue(catalogue,
            new Dictionary<uint, IDictionary<uint, List<uint?>>> { [9301] = new Dictionary<uint, List<uint?>> { [9302] = [9303] } });
        var enclosure = (Enclosure)Activator.CreateInstance(typeof(Enclosure), nonPublic: true)!;
        typeof(Enclosure).GetField("modelInfo", Instance)!.SetValue(enclosure, Model(9301));
        // EnclosureDevice registers the accessory rule on SelectedAccessory in its static constructor.
        var device = (EnclosureDevice)Activator.CreateInstance(typeof(EnclosureDevice), nonPublic: true)!;
        typeof(DomainDeviceBase).GetField("modelInfo", Instance)!.SetValue(device, Model(9302));
        // The enclosure becomes the device's parent, which is where the rule finds model 9301.
        device.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(enclosure));
        void Select(uint accessory) => BusinessRuleManager.Instance.PreValidate(typeof(EnclosureDevice), device, "SelectedAccessory", Model(accessory), typeof(IsAccessoryOfDeviceCompatibleWithParentDeviceGroup));

        Select(9303);
        // Accessory 9304 is not listed for device 9302 in enclosure 9301.
        Assert.Throws<PreValidationException>(() => Select(9304));
    }

    [Fact]
    public void TheSceneIconCommandIsPreValidatedOnTheNewIcon()
    {
        // The scene registers the 50-character rule on its icon command in its static constructor; Scene.SetIconProperty builds the command.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Scene).TypeHandle);
        var scene = (Scene)Activator.CreateInstance(typeof(Scene), nonPublic: true)!;

        // The new icon is 51 characters, one more than the rule allows, so CanExecute is false.
        Assert.False(new Commands.SetIconBasedScenePropertiesCommand(scene, nameof(Scene.Icon), new string('x', 51), false).CanExecute());
    }
}

[Collection("Configured")]
public class ProjectRuleTests
{
    [Fact]
    public void ProjectIdAndNameAreCheckedByTheRulesTheProjectRegisters()
    {
        // The project registers its rules in its static constructor, as the program does when it first touches Project.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Project).TypeHandle);
        var manager = BusinessRuleManager.Instance;

        // Letters and digits pass. The hyphen below is refused, and so are 51 digits.
        manager.PreValidate(typeof(Project), null, "MyProjectsProjectId", "AB12");
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(Project), null, "MyProjectsProjectId", "AB-12"));
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(Project), null, "MyProjectsProjectId", new string('7', 51)));
        manager.PreValidate(typeof(Project), null, "Name", "Hotel lobby");
        // The slash is refused in a project name.
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(Project), null, "Name", "Hotel/lobby"));
    }
}
