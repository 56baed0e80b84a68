using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The programming model's own switches read the types its classes carry.
/// </summary>
[Collection("Configured")]
public class SimpleConditionalProgrammingModelTests
{
    /// <summary>
    /// A simple conditional model, created as the fetch and create switches build it, counts as variable programming.
    /// </summary>
    [Fact]
    public void ASimpleConditionalModelIsVariableProgramming()
    {
        Assert.True(new SimpleConditionalProgrammingModel().IsVariableProgramming);
    }
}
