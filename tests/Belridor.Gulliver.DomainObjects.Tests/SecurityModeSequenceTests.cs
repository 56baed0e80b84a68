using System.Reflection;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A security-mode sequence is created with the type that Sequence's own security branches test.
/// </summary>
[Collection("Configured")]
public class SecurityModeSequenceTests
{
    /// <summary>
    /// Cloning detaches and reattaches the terminate-step listeners only of a security-mode sequence.
    /// </summary>
    [Fact]
    public void SecurityModeSequenceTakesTheSecurityBranchOfSequence()
    {
        var addRemovePresetListener = typeof(Sequence).GetProperty("AddRemovePresetListner", BindingFlags.NonPublic | BindingFlags.Instance)!;
        Assert.True((bool)addRemovePresetListener.GetValue(new SecurityModeSequence())!);
    }
}
