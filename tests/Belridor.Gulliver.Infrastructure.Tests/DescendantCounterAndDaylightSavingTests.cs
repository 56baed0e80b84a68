using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using Belridor.Common.DTO;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.Infrastructure.Utilities.EngravingManager;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// The area counters follow every root, a daylight-saving rule finds its day, engraving lookups follow
/// removals and validation notices are not repeated.
/// </summary>
public class DescendantCounterAndDaylightSavingTests : IClassFixture<ConfiguredFolder>
{
    /// <summary>A root whose descendants are the names in its own list.</summary>
    private class Area : INotifyPropertyChanged
    {
        /// <summary>
        /// The predicate accepts every item, so each name passed in becomes one device.
        /// </summary>
        public Area(params string[] names) => Devices = new FilteredCollection<string>(_ => true, new ObservableCollection<string>(names));
        public ICountable Devices { get; }
        /// <summary>
        /// Subscribers are discarded, so an Area never raises a change itself; the Count notice
        /// checked below follows from replacing an item in the roots collection.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged { add { } remove { } }
    }

    private class Node : BaseObjectNode
    {
        public Node(long id, string name) { Id = id; ObjectName = name; }
        public override void WriteToExport(XmlNode parentNode) { }
    }

    [Fact]
    public void ADescendantCounterWalksEveryRootAndCountsARootPutInPlaceOfAnother()
    {
        var roots = new ObservableCollection<Area> { new Area("a1", "a2"), new Area("b1") };
        // The selector gives each root's Devices, and "Devices" names that property; the using
        // disposes the counter when the test ends.
        using var counter = new DescendantCounter<Area>(roots, area => area.Devices, "Devices");

        var walked = new List<object>();
        // The non-generic enumerator yields descendants root by root: a1 and a2 from the first
        // root, then b1.
        IEnumerator enumerator = counter.GetEnumerator();
        while (enumerator.MoveNext())
            walked.Add(enumerator.Current);
        Assert.Equal(new object[] { "a1", "a2", "b1" }, walked);

        var raised = new List<string?>();
        counter.PropertyChanged += (_, e) => raised.Add(e.PropertyName);
        // The replaced root held 1 device and its successor holds 3, so the count goes from 3 to 2
        // + 3 = 5, with a single Count notice.
        roots[1] = new Area("c1", "c2", "c3");
        Assert.Equal(5, counter.Count);
        Assert.Equal(new[] { "Count" }, raised);
    }

    [Fact]
    public void TheFourthToLastWeekdayOfAMonthWithFourOfThemIsTheFirst()
    {
        // February 2026 has exactly four Mondays: 2, 9, 16 and 23.
        DayOfWeekType monday = AstronomicUtilities.GetAstronomicDayOfWeekType(DayOfWeek.Monday);
        // Counting back from the last Monday, the 23rd, four Mondays gives 23, 16, 9 and 2. The
        // 10th passed in therefore fixes only the month.
        Assert.Equal(2, AstronomicUtilities.CalculateDayOfMonth(new DateTime(2026, 2, 10), WeekOfMonth.FourthToLastWeek, monday));
    }

    [Fact]
    public void AnEngravingCollectionFindsItsItemsByIdAndKeyAfterOneIsRemoved()
    {
        // After the RemoveAt and Insert the order is D, B, C, so lookups by id and by name must
        // follow the shifted positions, and id 1 must find nothing.
        var nodes = new NodeObjectCollection<Node> { new Node(1, "A"), new Node(2, "B"), new Node(3, "C") };
        nodes.RemoveAt(0);
        nodes.Insert(0, new Node(4, "D"));

        Assert.Equal("C", nodes.Get(3).ObjectName);
        Assert.Equal(2, nodes.Get("B").Id);
        Assert.Null(nodes.Get(1));
    }

    [Fact]
    public void AFeatureWithNoRangesAfterANoticeGivesNoSecondNotice()
    {
        var result = new ShadeValidationResult
        {
            AdditionalWarnings = new List<string> { "SeamLocations", "HasBattens" },
            Features = new Dictionary<string, FeatureBase>
            {
                ["SeamLocations"] = new FeatureBase { CurrentValue = 1 },
                ["HasBattens"] = new ListNumberRangeFeature(),
            },
        };

        // SeamLocations has a current value and gives the one notice; HasBattens, a number-range
        // feature with no ranges, must add none.
        Assert.Single(new ShadeValidationResultDetail(result).Notices);
    }
}
