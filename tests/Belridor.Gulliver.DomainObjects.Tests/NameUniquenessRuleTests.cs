using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The uniqueness rules on a name edit, run by the rule manager as each class's static constructor registers
/// them, on objects joined as the loader joins them (parent set, list filled by LoadItem).
/// </summary>
[Collection("Configured")]
public class NameUniquenessRuleTests
{
    private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void A_city_renamed_to_a_case_variant_of_its_own_name_passes_and_a_sibling_name_is_refused()
    {
        RuntimeHelpers.RunClassConstructor(typeof(LocationCity).TypeHandle);
        var state = (LocationState)Activator.CreateInstance(typeof(LocationState), nonPublic: true)!;
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(state, 98_601u);
        var cities = new LocationCityList(state, "ChildCities");
        LocationCity paris = City(state, 98_602u, "Paris"), lyon = City(state, 98_603u, "Lyon");
        cities.LoadItem(paris);
        cities.LoadItem(lyon);
        typeof(LocationState).GetField("childLocationCities", Instance)!.SetValue(state, cities);
        var manager = BusinessRuleManager.Instance;
        InCache(state, () =>
        {
            manager.PreValidate(typeof(LocationCity), paris, "Name", "PARIS ");
            Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(LocationCity), lyon, "Name", "paris"));
        });
    }

    [Fact]
    public void A_telnet_login_renamed_to_a_case_variant_of_a_sibling_login_is_refused()
    {
        RuntimeHelpers.RunClassConstructor(typeof(TelnetPort).TypeHandle);
        var processor = (Processor)Activator.CreateInstance(typeof(Processor), nonPublic: true)!;
        var ports = new TelnetPortList(processor, "ChildTelnetPorts");
        TelnetPort first = Port(processor, 98_611u, "integrator"), second = Port(processor, 98_612u, "guest");
        ports.LoadItem(first);
        ports.LoadItem(second);
        typeof(DomainDeviceBase).GetField("childTelnetPorts", Instance)!.SetValue(processor, ports);
        var manager = BusinessRuleManager.Instance;

        manager.PreValidate(typeof(TelnetPort), second, "UserName", "Guest");
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(TelnetPort), second, "UserName", "Integrator"));
    }

    private static LocationCity City(LocationState state, uint id, string name)
    {
        var city = (LocationCity)Activator.CreateInstance(typeof(LocationCity), nonPublic: true)!;
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(city, id);
        typeof(DomainObjectBase).GetField("name", Instance)!.SetValue(city, name);
        // A city the user added (the ones the user may rename), not one read from the reference data.
        typeof(LocationDataDomainObjectBase).GetProperty("Editable")!.SetValue(city, true);
        city.SetParent(new(state));
        return city;
    }

    private static TelnetPort Port(Processor processor, uint id, string userName)
    {
        // Its constructor names WPF types, which do not load here; the loader's own fields are set as it sets them.
        var port = (TelnetPort)RuntimeHelpers.GetUninitializedObject(typeof(TelnetPort));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(port, ObjectType.TelnetPort);
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(port, id);
        typeof(Port).GetField("userName", Instance)!.SetValue(port, userName);
        port.SetParent(new(processor));
        return port;
    }

    /// <summary>LocationState.Fetch finds a state the open has loaded in the cache.</summary>
    private static void InCache(IDomainObject loaded, Action test)
    {
        Type cacheType = typeof(IDomainObject).Assembly.GetType("Belridor.Gulliver.Infrastructure.CachingFramework.Cache", true)!;
        object cache = cacheType.GetMethod("GetCache", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null)!;
        cacheType.GetMethod("Add", [typeof(IDomainObject)])!.Invoke(cache, [loaded]);
        try
        {
            test();
        }
        finally
        {
            cacheType.GetMethod("Remove", [typeof(IDomainObject)])!.Invoke(cache, [loaded]);
        }
    }
}
