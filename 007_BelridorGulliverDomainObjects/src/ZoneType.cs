/*
 * Zone kinds with explicit numeric values, several tied to processor zone types by the inline
 * notes. Unknown 0 is the default. Value 14 is skipped, so a cast of 14 to ZoneType compiles but
 * Enum.IsDefined returns false for it, and the members after HorizontalSheerBlind resume at 15.
 */
using System.Security.Cryptography;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum ZoneType
    {
        //Unknown is marked to identify zone types of the newly created zones.
        Unknown = 0,
        //zones that are used to control ... lighting (on/off), 001 - 232 thru 266 - 284
        Switched = 1,
        //zones that are used to control ... entertainment, (analog low, hi and rev) 401 - 416, 465 - 480 -  analog
        LinearDim = 2,
        //Used to identify zone types on the processor, called ZTYPE_LIGHT_LOG in the processor.
        LogDim = 3,
        //Used to identify zone types on the processor, called ZTYPE_SHADE in the processor.
        Shade = 4,
        //Continuous control outlet, motor jog and analog
        Cco = 5,
        //Used to identify zone types on the processor, called ZTYPE_HVAC in the processor.
        Hvac = 6,
        //Used to identify zone types on the processor, called ZTYPE_FAN in the processor.
        Fan = 7,
        //Used to identify zone types on the processor, called ZTYPE_MOTOR in the processor.
        Motor = 8,
        //zones that are not used to control ... anything but lighting, 233 - 265 via relay cco, shades, and LO.
        NonLightingSwitched = 9,
        //Used to describe a venetian blind shade zone
        VenetianBlind = 10,
        //Used to describe DMX channel
        DmxThreeChannelLighting = 11,
        //Used to describe DMX channel
        DmxOneChannelIntegration = 12,
        //Used to describe Sheer blind shade zone
        HorizontalSheerBlind = 13,
        //Used to describe Iridium fixtures
        ColorTemperature = 15,
        /// <summary>
        /// Spectrum, SawDust and CCT_Intensity take explicit values 16 to 18, so a new member needs
        /// the next free number, 19.
        /// </summary>
        Spectrum = 16,
        SawDust = 17,
        CCT_Intensity = 18,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        FixtureSwitchLeg = 19
    }
}
