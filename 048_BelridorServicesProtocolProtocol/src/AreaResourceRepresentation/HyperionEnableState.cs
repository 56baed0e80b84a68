/*
 * Carries an area's Hyperion enable state between client, database and processor. Values are
 * implicit after Unknown, so HyperionEnabled is 1, HyperionDisabledUntilEndOfDay 2,
 * HyperionDisabledIndefinitely 3 and HyperionOverriden 4. Inserting a member would renumber the
 * ones after it.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    /// <summary>
    ///  Indicates Hyperion enable state.  Users
    ///  may set Disabled prior to End of Day, but it shows up in the
    ///  query results as DisabledUntilEndOfDay unless they change the EoD.
    ///  When the Processor is done with end of day processing, Disabled 
    ///  (prior to end of day) is treated the same as Disabled
    ///  (until end of day).  However, when the Processor gets a request to
    ///  override the control, it will indicate "Overriden" until the end 
    ///  of day.
    ///
    ///  Another way to put this is that your algorithm is as follows:
    ///  The user can set the state to: Enabled, Disabled (until end of day), Disabled (until indefintie).
    ///  When the DB calls get query, your possible responses are EnabledResponse, Disabled Until End Of Day Response, Disabled Until Indefinite Time and Overriden Until EndOfDay.
    ///  When the Processor gets a request to override the control, it will indicate "Overriden" until the end 
    ///  of day.
    ///
    ///  +--------------------------------------------------------------------------+
    ///  |   Current Response State  |                                              |
    ///  |---------------------------+       Event That Occurs                      |
    ///  |                           |--------------------------------------        |
    ///  |   Shade State / Time      |   timeout    |  Disable   | Override         |
    ///  |---------------------------+--------------+------------+--------          |
    ///  |   1. Automatic            |   1. Auto    |  3. Disable|  15:00           |
    ///  |   2. Override To 15:00    |   1. (moot)  |  4. (hold) |  2. (nop)        |
    ///  |   3. Disable Until EoD    |   1. Auto    |  4. Hold   |  3. (nop)        |
    ///  |   4. Disable Indefinitely |   4. (moot)  |  5. (hold) |  4. (hold)       |
    ///  +--------------------------------------------------------------------------+
    ///
    ///  'Overriden' hyperion enabled state (pg 10) has implications for DB impl for
    ///  GET query - "for start/end time, level, indication of
    ///  whether hyperion has done an initial temporary change for the override
    ///  and needs to be reverted at the appropriate time, etc."
    /// </summary>
    [DataContract]
    public enum HyperionEnableState
    {
        /// <summary>
        /// Unknown is pinned to 0, so a field that was never assigned cannot pass for a real enable
        /// state.
        /// </summary>
        Unknown = 0,
        HyperionEnabled,
        HyperionDisabledUntilEndOfDay,  // This isn't used for setting, just for GET query.
        /// <summary>
        /// Unlike the end-of-day value, this one is used both when setting and when reading. Per
        /// the table above, a further disable or an override leaves it in place.
        /// </summary>
        HyperionDisabledIndefinitely,
        HyperionOverriden   // Processor only
    }
}
