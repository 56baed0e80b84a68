/*
 * Checks two rules of the editor controls. Changing the key of a CMYK colour recomputes its RGB
 * and HSL values. The children-source selector passes over a mapping whose condition meets a null
 * property.
 */
using Belridor.Gulliver.CommonWpfControls;
using Xunit;

namespace Belridor.Gulliver.CommonWpfControls.Tests;

/// <summary>
/// Mended faults that a run can show without WPF.
/// </summary>
public class ColorKeyAndChildrenSourceTests
{
    [Fact]
    public void EditingTheKeyRecomputesHsl()
    {
        var color = new ExtendedColor(cyan: 0, megenta: 255, yellow: 255, key: 0);

        // With C = 0, M = 255, Y = 255, a key of 51 gives red (255 − 0) × (255 − 51) / 255 = 204.
        // On the 0..240 scale, lum is (204 + 0) / 2 / 255 × 240 = 96, and saturation is full
        // because max − min equals max + min.
        color.Key = 51;

        Assert.Equal((204, 0, 0), (color.Red, color.Green, color.Blue));
        Assert.Equal((0, 240, 96), (color.Hue, color.Sat, color.Lum));
    }

    private class Node
    {
        public string Kind { get; set; }
        public int Level { get; set; }
    }

    [Fact]
    public void ChildrenSourceConditionOnANullPropertyIsFalse()
    {
        var selector = new EntendedListBoxHierarchialItemsSourceSelector();
        var byKind = new ExtendedListBoxItemAndChildSourceMapping { TargetType = typeof(Node), ItemSourcePropertyName = "Areas" };
        byKind.Conditions.Add(new ExtenedListBoxItemsSourceSelectorCondition { PropertyName = "Kind", Value = "Area" });
        var byLevel = new ExtendedListBoxItemAndChildSourceMapping { TargetType = typeof(Node), ItemSourcePropertyName = "Rooms" };
        byLevel.Conditions.Add(new ExtenedListBoxItemsSourceSelectorCondition { PropertyName = "Level", Value = 2 });
        byLevel.Conditions.Add(new ExtenedListBoxItemsSourceSelectorCondition { PropertyName = "Level", Value = "2" });
        selector.ExtendedListBoxItemSourceCollection.Add(byKind);
        selector.ExtendedListBoxItemSourceCollection.Add(byLevel);

        // Kind is null, so byKind's condition Kind == Area fails and the selector falls through to
        // byLevel. byLevel's two conditions give 2 both as a number and as text.
        Assert.Equal("Rooms", selector.GetChildrenItemSourcePropertyName(new Node { Kind = null, Level = 2 }));
    }
}
