/*
 * Builds a QS panel solution for each DIN panel type that GetAllAthenaDinPanelTypes returns, and
 * checks the model number that DomesticAthenaPanelHelper gives it when no other models are passed.
 */
using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The 120V DIN panel types the panel screen offers reach the model number's type letter.
/// </summary>
[Collection("Configured")]
public class DinPanelModelNumberTests
{
    [Fact]
    public void OfferedPanelTypesGiveTheirModelNumberLetters()
    {
        // The solution comes from its non-public constructor, and only type, size, feed and
        // breaker size are set, so panel type is the only input that varies.
        string ModelNumber(AthenaDinPanelType panelType)
        {
            var solution = (QSPanelSolution)Activator.CreateInstance(typeof(QSPanelSolution), nonPublic: true)!;
            solution.PanelType = panelType;
            solution.PanelSize = PowerPanelSize.Large;
            solution.FeedType = PowerPanelFeedType.FeedThrough;
            solution.BreakerSize = 20;
            return DomesticAthenaPanelHelper.GetModelNumberForAthenaDomesticDinPanel(solution, Array.Empty<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>());
        }

        // The expected numbers follow GetAllAthenaDinPanelTypes' order, element by element, so an
        // extra, missing or reordered type fails.
        Assert.Equal(new[] { "ALPD8B20FT-00000000", "ALPD8C20FT-00000000-00-0-00", "ALPD8S20FT-00000000" },
            AthenaDinPanelTypeExtensionMethods.GetAllAthenaDinPanelTypes().Select(ModelNumber));
    }
}
