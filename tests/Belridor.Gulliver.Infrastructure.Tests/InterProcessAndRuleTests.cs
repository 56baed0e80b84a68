using System.IO.Pipes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>A rule as the domain-object parts write one: an area's name is at most eight characters.</summary>
internal sealed class ShortAreaNameRule : PreValidationBusinessRuleBase
{
    public ShortAreaNameRule() : base(typeof(Area), nameof(Area.Name), I18NStringKey.ABOUT_TITLE) =>
        businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.NoFreeAddressOnLink;

    protected override bool ValidateRule(IDomainObject target, object propertyValue) => ((string)propertyValue).Length <= 8;
}

internal sealed class RenameArea : ICommand
{
    public RenameArea(string name) => CommandParameters = new object[] { name };
    public object[] CommandParameters { get; }
    public IDomainObject Execute() => null;
}

/// <summary>A command rule: the new name must not be empty.</summary>
internal sealed class AreaNameGivenRule : PreValidationBusinessRuleBase
{
    public AreaNameGivenRule() : base(typeof(RenameArea), typeof(Area), I18NStringKey.ABOUT_TITLE) =>
        businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ChannelNumberRangeFrom1To512;

    protected override bool ValidateRule(ICommand command, IDomainObject target) => !string.IsNullOrEmpty((string)command.CommandParameters[0]);
}

/// <summary>A second command rule: the new name differs from the present one.</summary>
internal sealed class AreaNameChangedRule : PreValidationBusinessRuleBase
{
    public AreaNameChangedRule() : base(typeof(RenameArea), typeof(Area), I18NStringKey.ABOUT_TITLE) =>
        businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DeviceSerialNumberNotUniqueOnLink;

    protected override bool ValidateRule(ICommand command, IDomainObject target) => (string)command.CommandParameters[0] != ((Area)target).Name;
}

public class InterProcessAndRuleTests : IClassFixture<ConfiguredFolder>
{
    public InterProcessAndRuleTests(ConfiguredFolder configured) { }

    [Fact]
    public void ThePipeServerTellsALocalClientTheCommunicationModeAndInstance()
    {
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        configuration.SetProductType(ProductType.Quantum);
        configuration.CommunicationMode = "offline";

        // The serving loop never ends; xunit's context would wait for the worker's open operation.
        SynchronizationContext.SetSynchronizationContext(null);
        PipeServer.StartServer();
        // A second start while the loop runs is ignored.
        PipeServer.StartServer();
        try
        {
            using var pipe = new NamedPipeClientStream(".", "PipeServer", PipeDirection.InOut);
            pipe.Connect(5000);
            using var reader = new StreamReader(pipe);
            var lines = Task.Run(() => (reader.ReadLine(), reader.ReadLine()));
            Assert.True(lines.Wait(5000));
            Assert.Equal("Offline", lines.Result.Item1);
            // No instance is configured: the empty suffix is sent as "0".
            Assert.Equal("0", lines.Result.Item2);
        }
        finally
        {
            PipeServer.StopServer();
        }
    }

    [Fact]
    public void PreValidationLetsAValidChangeThroughAndRefusesABrokenRule()
    {
        _ = new ShortAreaNameRule();
        _ = new AreaNameGivenRule();
        _ = new AreaNameChangedRule();
        var manager = BusinessRuleManager.Instance;
        var lobby = new Area(7101, 7100);

        manager.PreValidate(typeof(Area), lobby, nameof(Area.Name), "Lobby");
        var refused = Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(Area), lobby, nameof(Area.Name), "Grand entrance hall"));
        Assert.Equal(BusinessRulesErrorCodeEnum.NoFreeAddressOnLink, refused.BusinessRulesErrorCodeEnum);

        // A suspended manager runs no rules; the block puts the earlier setting back.
        using (manager.SuspendValidationsBlock())
        {
            manager.PreValidate(typeof(Area), lobby, nameof(Area.Name), "Grand entrance hall");
        }
        Assert.Throws<PreValidationException>(() => manager.PreValidate(typeof(Area), lobby, nameof(Area.Name), "Grand entrance hall"));

        // A command runs every rule of its target type and collects each broken one in order.
        Assert.Empty(manager.PreValidateAll(new RenameArea("Hall"), lobby));
        Assert.Equal(new[] { BusinessRulesErrorCodeEnum.DeviceSerialNumberNotUniqueOnLink },
            manager.PreValidateAll(new RenameArea(lobby.Name), lobby));
        Assert.Equal(new[] { BusinessRulesErrorCodeEnum.ChannelNumberRangeFrom1To512 },
            manager.PreValidateAll(new RenameArea(""), lobby));
    }
}
