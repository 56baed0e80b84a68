using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A programming model finds the keypad button above it under the object type every keypad button carries.
/// </summary>
[Collection("Configured")]
public class KeypadButtonLookupTests
{
    /// <summary>
    /// A voice command button's dual-action model, loaded as the cache loader builds it (parameterless, then its parent
    /// set from the stored reference), knows its parent is a voice command keypad.
    /// </summary>
    [Fact]
    public void AVoiceCommandButtonsModelFindsItsButton()
    {
        var button = new VoiceCommandButton();
        ProgrammingModel model = new DualActionProgrammingModel();
        model.SetParent(new(button));
        Assert.True(model.IsParentVoiceCommandKeypad);
    }
}
