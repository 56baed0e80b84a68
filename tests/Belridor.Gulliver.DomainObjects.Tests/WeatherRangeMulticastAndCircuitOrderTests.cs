using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A weather range's save, the multicast rule on a cleared address, and the circuit renumbering check on a
/// load with no fixtures, each run through 007's own code as the program joins it.
/// </summary>
[Collection("Configured")]
public class WeatherRangeMulticastAndCircuitOrderTests
{
    private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void A_cloud_coverage_range_saves_the_programming_model_its_reload_reads()
    {
        // InitializeFromDatabase fetches the range's programming model by the ProgrammingModelId column, so the save
        // must write it.
        var manager = (CloudCoverageManager)RuntimeHelpers.GetUninitializedObject(typeof(CloudCoverageManager));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(manager, ObjectType.CloudCoverageManager);
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(manager, 110_201u);
        var bucket = (CloudCoverageBucket)RuntimeHelpers.GetUninitializedObject(typeof(CloudCoverageBucket));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(bucket, ObjectType.CloudCoverageBucket);
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(bucket, 110_202u);
        typeof(DomainObjectBase).GetField("name", Instance)!.SetValue(bucket, "Overcast");
        bucket.SetParent(new(manager));
        var model = (SingleActionProgrammingModel)RuntimeHelpers.GetUninitializedObject(typeof(SingleActionProgrammingModel));
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(model, 110_203u);
        typeof(ProgrammingModelContainer).GetField("programmingModel", Instance)!.SetValue(bucket.ProgrammingModelContainer, model);

        var row = new List<IMockDBTableField>();
        bucket.WriteProperties(SavedValueColumnTests.RecordingWriter.Into(row));

        IMockDBTableField written = Assert.Single(row, field => string.Equals(field.FieldName, CloudCoverageBucket.ProgrammingModelDbField, StringComparison.OrdinalIgnoreCase));
        Assert.Equal(110_203u, written.FieldValue);
    }

    [Fact]
    public void A_cleared_multicast_address_is_refused_and_a_multicast_one_goes_through()
    {
        // ProcessorSystem registers the rule on MulticastAddress; multicast is on unless the settings turn it off. The
        // rule reads only the system's object type, and ProcessorSystem's own static constructor is left unrun, as the
        // rules it registers would meet the other tests' systems.
        ValidateMultiCastIPAddressRule.Create(typeof(ProcessorSystem), "MulticastAddress", I18NStringKey.InvalidMulticastAddressErrorMessage);
        IDomainObject system = SystemSeenByItsType.Create();
        var manager = BusinessRuleManager.Instance;

        manager.PreValidate(typeof(ProcessorSystem), system, "MulticastAddress", IPAddress.Parse("239.0.1.10"), typeof(ValidateMultiCastIPAddressRule));
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(ProcessorSystem), system, "MulticastAddress", null, typeof(ValidateMultiCastIPAddressRule)));
    }

    [Fact]
    public void Renumbering_the_circuit_of_a_load_with_no_fixtures_passes()
    {
        // OblaniaLoadGraphicalData hands this validator out for the circuit order command; an empty order on an
        // empty load is the full set 0 to n-1 for n = 0.
        var load = (SwitchLeg)Activator.CreateInstance(typeof(SwitchLeg), nonPublic: true)!;
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(load, ObjectType.SwitchLeg);
        IGraphicalDataPreValidator validator = Assert.Single(new OblaniaLoadGraphicalData(load).GetPreValidators());

        Assert.True(validator.Validate(new UpdateCircuitOrderCommand(load, new Dictionary<GraphicalFixtureAssignment, ushort>()), load));
    }

    /// <summary>A processor system as a rule sees it: its object type, and nothing else set.</summary>
    public class SystemSeenByItsType : DispatchProxy
    {
        public static IDomainObject Create() => Create<IDomainObject, SystemSeenByItsType>();

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            if (method!.Name == "get_ObjectType")
            {
                return ObjectType.ProcessorSystem;
            }
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }
}
