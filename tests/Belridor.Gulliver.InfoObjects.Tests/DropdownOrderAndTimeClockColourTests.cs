/*
 * Checks that the dropdown comparer orders rows consistently, including null rows, and that the
 * four time-clock modes each get a distinct grid colour under a 120v product type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>The dropdown row order and the time-clock grid colours.</summary>
[Collection("Configured")]
public class DropdownOrderAndTimeClockColourTests
{
    [Fact]
    public void RowsOutsideTheValueOrderCompareAlikeBothWaysAndANullRowSortsFirst()
    {
        var comparer = new ParameterValueDisplayObjectComparer();
        var unaffected = new ParameterValueDisplayObject("Unaffected", 0, AssignmentCommandType.Unaffected);
        var flash = new ParameterValueDisplayObject("Flash", 0, AssignmentCommandType.GoToSecurityFlash);
        var level = new ParameterValueDisplayObject("40%", 40, AssignmentCommandType.GotoLevel);

        // Both rows carry display value 0; the comparer must return 0 in both directions so the
        // ordering stays symmetric.
        Assert.Equal(0, comparer.Compare(unaffected, flash));
        Assert.Equal(0, comparer.Compare(flash, unaffected));
        // The exact values -1 and 1 are checked, not just their sign.
        Assert.Equal(-1, comparer.Compare(null, level));
        Assert.Equal(1, comparer.Compare(level, null));
    }

    [Fact]
    public void EachTimeClockModeHasItsOwnColourOnA120vProduct()
    {
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        ProductType before = configuration.ProductType;
        try
        {
            // Same save-and-restore pattern as CommandTableTests.InEdition, written inline.
            configuration.SetProductType(ProductType.VisorControl120v);
            var colours = new HashSet<int>();
            foreach (TimeClockGridColor mode in new[] { TimeClockGridColor.PaleGreen, TimeClockGridColor.MistyRose, TimeClockGridColor.Orange, TimeClockGridColor.MediumPurple })
            {
                // HashSet.Add returns false for an ARGB value already seen, so two modes sharing a
                // colour fail with the later mode's name as the message.
                Assert.True(colours.Add(ColorConversionForDB.GetTimeClockGridColor(mode).ToArgb()), mode.ToString());
            }
        }
        finally
        {
            configuration.SetProductType(before);
        }
    }
}
