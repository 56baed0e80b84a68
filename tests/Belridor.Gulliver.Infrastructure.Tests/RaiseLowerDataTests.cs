using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// A jog-to-latch model's data byte carries the jog-to-latch bit and its direction (014 reads it by HasFlag).
/// </summary>
public class RaiseLowerDataTests
{
    [Fact]
    public void AJogToLatchModelsDataByteCarriesJogToLatchAndItsDirection()
    {
        // as ProgrammingModel.GetRaiseLowerData encodes the direction with the raise and lower preferences (here Lower and
        // Lower_To_Low_End) and 014's SingleSceneRaiseLowerProgrammingModelData reads the byte
        var data = (RaiseLowerDirection)(byte)RaiseLowerDirection.JogToLatchRaise.RaiseLowerData(
            ObjectType.SingleSceneRaiseLowerProgrammingModel, RaiseLowerDirection.Lower, RaiseLowerDirection.Lower_To_Low_End);
        Assert.True(data.HasFlag(RaiseLowerDirection.JogToLatch));
        Assert.False(data.HasFlag(RaiseLowerDirection.Jog));
        Assert.True(data.HasFlag(RaiseLowerDirection.Raise));
        Assert.True(data.HasFlag(RaiseLowerDirection.Lower_To_Low_End));

        var jogLower = (RaiseLowerDirection)(byte)RaiseLowerDirection.JogLower.RaiseLowerData(
            ObjectType.SingleSceneRaiseLowerProgrammingModel, RaiseLowerDirection.Lower, RaiseLowerDirection.Lower);
        Assert.True(jogLower.HasFlag(RaiseLowerDirection.Jog));
        Assert.False(jogLower.HasFlag(RaiseLowerDirection.JogToLatch));
        Assert.False(jogLower.HasFlag(RaiseLowerDirection.Raise));
    }
}
