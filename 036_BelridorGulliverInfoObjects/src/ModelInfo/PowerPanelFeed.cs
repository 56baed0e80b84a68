/*
 * Holds two enums for a power panel: how the panel is fed and how its phase feed is wired. A
 * member may carry several I18NInformation attributes, one per TextFlavor, so one value can show
 * different text in different contexts.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    //Define the feed type of the panel power
    public enum PowerPanelFeed
    {
        [I18NInformation(8979)]
        UnKnown,
        /// <summary>
        /// Each feed kind after UnKnown has a default text and a NoSemicoleFormat text; their
        /// values run from 1 to 4 in declaration order.
        /// </summary>
        [I18NInformation(19790)]
        [I18NInformation(TextFlavor.NoSemicoleFormat, 20112)]
        MainBreakers,
        [I18NInformation(19791)]
        [I18NInformation(TextFlavor.NoSemicoleFormat, 20113)]
        MainLugsOnly,
        [I18NInformation(19792)]
        [I18NInformation(TextFlavor.NoSemicoleFormat, 20114)]
        DualTapMainLugsOnly,
        [I18NInformation(19849)]
        [I18NInformation(TextFlavor.NoSemicoleFormat, 20115)]
        IsolationSwitch,
        // members named by 007, written here; numbers not in the first commit
        EmergencyMainFeed,
        OtherBreaker,
        CABINET,
        Main,
        Breaker,
        ToBreaker,
    }

    //Defines the feed type of the phase
    public enum PowerPanelFeedType
    {
        /// <summary>
        /// UnKnown carries no text number here, unlike UnKnown in PowerPanelFeed.
        /// </summary>
        UnKnown = 0,
        [I18NInformation(TextFlavor.DeviceDescription, 24744)]
        [I18NInformation(TextFlavor.NoSemicoleFormat, 20108)]
        [I18NInformation(19786)]
        OnePhaseTwoWires,
        /// <summary>
        /// Only the two-wire single-phase feed and the three-phase four-wire feed also have a
        /// DeviceDescription text; this one and FeedThrough do not.
        /// </summary>
        [I18NInformation(TextFlavor.NoSemicoleFormat, 20109)]
        [I18NInformation(19787)]
        OnePhaseThreeWires,
        [I18NInformation(TextFlavor.DeviceDescription, 24743)]
        [I18NInformation(TextFlavor.NoSemicoleFormat, 20110)]
        [I18NInformation(19788)]
        ThreePhaseFourWires,
        [I18NInformation(TextFlavor.NoSemicoleFormat, 20111)]
        [I18NInformation(19789)]
        FeedThrough,
        // members named by 007, written here; numbers not in the first commit
        BreakerAlreadySupplied = 5,
        Retrofit = 6,
        Other = 7,
        Mixed = 8,
        Breaker = 9,
        CircuitBreaker = 10,
        Hybrid = 11,
        Single = 12,
        CircuitBreakerUSLine = 13,
        DinRailThreePhaseFourWire = 16,
        SinglePhase = 17,
        TwoPhase = 18,
        ThreePhase = 19,
        // named by 033, written here; numbers not in the first commit
        Aux = 20,
        MCBOnly = 21,
        // named by 018, written here; numbers not in the first commit
        MidFeed = 22,
        // members named by 047, written here; numbers not in the first commit
        Double = 23,
        Dual = 24,
        ESN = 25,
        Eco = 26,
        HotFeed = 27,
        MultiPhaseWithNeutral = 28,
        MultiPhaseWithNeutralFeedThrough = 29,
        SplitPhase = 30,
        ThreePhaseWye = 31,
        Unfed = 32,
        none = 33,
        special = 34,
        split = 35
        // members named by 007, written here; numbers not in the first commit
    }
}
