/*
 * Identifies what originated a change, each with a localized display text id. The sources include
 * a protocol, a keypad, a GUI, occupancy, a partition wall, a sequence, a time clock and several
 * Hyperion events. Values are implicit and count from zero in declaration order. The trailing
 * Count member therefore equals the number of real originators and can size arrays or bound loops
 * over them.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Order matters here. Inserting a member anywhere before Count renumbers every later member
    /// and raises Count by one.
    /// </summary>
    public enum OriginatorFeature
    {
        /// <summary>
        /// Unknown is 0, the default of an unset field.
        /// </summary>
        [I18NInformation(7884)] //"Unknown"  
        Unknown,
        [I18NInformation(24661)] //"Bacnet"  
        Bacnet,
        [I18NInformation(29891)] //"Hyperion Override Bright"  
        HyperionOverrideBright,
        [I18NInformation(24663)] //"Hyperion Override Cloudy"  
        HyperionOverrideCloudy,
        [I18NInformation(24664)] //"Hyperion Scheduled Event"  
        HyperionScheduledEvent,
        [I18NInformation(24665)] //"Hyperion Test Event"  
        HyperionTestEvent,
        [I18NInformation(24666)] //"Integration"  
        Integration,
        [I18NInformation(24667)] //"LEAP"  
        Leap,
        [I18NInformation(24668)] //"Keypad"  
        Keypad,
        [I18NInformation(24669)] //"GUI"  
        GUI,
        [I18NInformation(24670)] //"Occupancy Occupied"  
        OccupancyOccupied,
        [I18NInformation(24671)] //"Occupancy Un-occupied"  
        OccupancyUnOccupied,
        [I18NInformation(24672)] //"Partition Wall Closed"  
        PartitionWallClosed,
        [I18NInformation(24673)] //"Partition Wall Opened"  
        PartitionWallOpened,
        [I18NInformation(24674)] //"IR Remote"  
        IRRemote,
        [I18NInformation(24675)] //"Sequence"  
        Sequence,
        [I18NInformation(24676)] //"Time Clock"  
        TimeClock,
        [I18NInformation(25004)] //"Hyperion Begining of Day"  
        HyperionBeginningOfDay,
        [I18NInformation(25005)] //"Hyperion End of Day"  
        HyperionEndOfDay,
        [I18NInformation(25006)] //"Hyperion Override Cloudy Roof Top"  
        HyperionOverrideCloudyRoofTop,
        [I18NInformation(25007)] //"Hyperion End of Override Manual"  
        HyperionEndOfOverrideManual,
        [I18NInformation(25008)] //"Hyperion End of Override Cloudy"  
        HyperionEndOfOverrideCloudy,
        [I18NInformation(25009)] //"Hyperion End of Override Bright"  
        HyperionEndOfOverrideBright,
        [I18NInformation(25010)] //"Hyperion End of Override Cloudy Roof Top"  
        HyperionEndOfOverrideCloudyRoofTop,
        [I18NInformation(29893)] //"Local Device Control"  
        LocalDeviceControl,
        [I18NInformation(25012)] //"Hyperion CatchUp"  
        HyperionCatchUp,
        [I18NInformation(29892)] //"Indirect Bright Override"
        IndirectBrightOverride,
        [I18NInformation(27993)] //"Visor Override"
        VisorOverride,
        /// <summary>
        /// FutureHyperionMode is 28, the last real originator.
        /// </summary>
        [I18NInformation(28188)] //"Future Hyperion Mode"
        FutureHyperionMode,
        /// <summary>
        /// Count carries no I18NInformation, so it has no display text. Its value is 29, one more
        /// than FutureHyperionMode, which makes it the number of members declared above it.
        /// </summary>
        Count, // Must be last ...
        AGGREGRATION,
        // members named by 007, written here; numbers not in the first commit
        GoToLightLevel,
        OccupancyGroup,
        SelectPresetTimer,
        Zonable_Controller,
        OneLine
    }
}
