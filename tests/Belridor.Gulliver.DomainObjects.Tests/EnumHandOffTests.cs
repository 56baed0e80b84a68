using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// 029's enums: a value 007 sets under one of 029's enums reaches the branch 029 reads it with.
/// </summary>
[Collection("Configured")]
public class EnumHandOffTests
{
    // The code each rule sets in its constructor (029's BusinessRuleBase field, which the rule's exception carries).
    private static BusinessRulesErrorCodeEnum CodeOf(object rule)
    {
        System.Type type = rule.GetType();
        FieldInfo? field;
        while ((field = type.GetField("businessRulesErrorCodeEnum", BindingFlags.NonPublic | BindingFlags.Instance)) == null)
        {
            type = type.BaseType!;
        }
        return (BusinessRulesErrorCodeEnum)field.GetValue(rule)!;
    }

    /// <summary>
    /// The link rules a standalone QS link's creation registers (as Domain registers them) fail with the codes that
    /// 029 classes as link-assignment failures: the paste collects them instead of rethrowing, and the standalone link's
    /// auto-assignment handles the link node's and the DMX count's.
    /// </summary>
    [Fact]
    public void StandaloneLinkRulesFailWithCodesTheLinkAssignmentHandlersTake()
    {
        var command = typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand);
        BusinessRulesErrorCodeEnum linkNode = CodeOf(LinkNodeIsCompatibleWithLinkRule.Create(command, typeof(Domain),
            I18NStringKey.Localize_creates_an_error_when_the_component_is_incompatible_with_link_27486));
        BusinessRulesErrorCodeEnum dmx = CodeOf(MaxDMXOnStandAloneQSLink.Create(typeof(Domain), command,
            I18NStringKey.Localize_the_maximum_of_8_eco10_dimmers_eco1632_dimmers_DMXs_or_16_Flourescent_DIMs_per_standalone_QS_link_17965));
        BusinessRulesErrorCodeEnum shadeGroup = CodeOf(CannotAssignShadeGroupToIncompatibleLink.Create(command, typeof(Domain),
            I18NStringKey.Localize_Cannot_assign_shade_group_to_this_type_of_standalone_QS_link_26813));

        Assert.True(linkNode.CanAutoAssignmentOnStandAloneQSLinkNeedToBeHandle());
        Assert.True(dmx.CanAutoAssignmentOnStandAloneQSLinkNeedToBeHandle());
        Assert.True(linkNode.IsLinkAssignmentRule());
        Assert.True(dmx.IsLinkAssignmentRule());
        Assert.True(shadeGroup.IsLinkAssignmentRule());
        // a rule of another kind stays out
        Assert.False(shadeGroup.CanAutoAssignmentOnStandAloneQSLinkNeedToBeHandle());
    }

    /// <summary>
    /// A shade group's Hyperion thresholds go to the processor under the property numbers their attributes give, and
    /// the converter writes each as a sized two-byte value that reads back (an unlisted number writes nothing after it).
    /// </summary>
    [Fact]
    public void ShadeGroupHyperionThresholdsAreWrittenAndReadBackByTheConverter()
    {
        foreach (string property in new[] { "HyperionVisorOverrideThreshold", "HyperionDarkOverrideThreshold", "HyperionBrightOverrideThreshold" })
        {
            var number = (ConfigurationPropertyNumberEnum)typeof(ShadeGroupRuntimeDomainObject).GetProperty(property)!
                .GetCustomAttribute<MonitorableRuntimePropertyAttribute>()!.PropertyNumber;

            using var stream = new MemoryStream();
            RuntimePropertyConverter.Instance.WriteConfigurationProperty(7, ObjectType.ShadeGroup,
                new Dictionary<ConfigurationPropertyNumberEnum, object> { { number, (ushort)1200 } }, new GulliverProtocolWriter(stream));
            stream.Position = 0;
            var reader = new GulliverProtocolReader(stream);
            ushort written = reader.ReadUInt16();

            Assert.Equal((ushort)number, written);
            // the value's size, then the value the converter reads for that number
            Assert.Equal(2, reader.ReadByte());
            Assert.Equal((ushort)1200, System.Convert.ToUInt16(RuntimePropertyConverter.Instance.ReadConfigurationProperty(7, ObjectType.ShadeGroup, written, reader)));
        }
    }
}
