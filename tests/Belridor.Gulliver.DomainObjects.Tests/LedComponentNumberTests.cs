using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A keypad LED's component number, which the LED's save writes, comes from the parent model's LedInfo of its number.
/// </summary>
[Collection("Configured")]
public class LedComponentNumberTests
{
    [Fact]
    public void An_LED_whose_number_the_model_lacks_takes_its_LED_number()
    {
        const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;
        // A model with no LED rows.
        var model = (ModelInfo)RuntimeHelpers.GetUninitializedObject(typeof(ModelInfo));
        typeof(ModelInfo).GetField("ledInfoList", Instance)!.SetValue(model, new List<LedInfo>());
        var keypad = (DomainDeviceBase)RuntimeHelpers.GetUninitializedObject(typeof(PhantomKeypad));
        typeof(DomainDeviceBase).GetField("modelInfo", Instance)!.SetValue(keypad, model);
        var led = (Led)RuntimeHelpers.GetUninitializedObject(typeof(Led));
        typeof(Led).GetField("ledNumber", Instance)!.SetValue(led, 82u);
        led.SetParent(new(keypad));

        Assert.Equal(82, led.CalculateComponentNumber());
    }
}
