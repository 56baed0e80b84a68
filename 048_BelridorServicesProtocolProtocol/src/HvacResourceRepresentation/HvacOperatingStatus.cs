/*
 * Operating status of an HVAC unit, grouped by number: heat stages are 0–4, cool stages 5–7, then
 * Off, EmergencyHeat and Dry at 8–10.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation
{
    public enum HvacOperatingStatus
    {
        /// <summary>
        /// default(HvacOperatingStatus) is HeatLast (0), not Unknown, and the sentinels 254 and 255
        /// lie outside the 0–10 run.
        /// </summary>
        Unaffected = 255,           // Do not affect operating status
        Unknown = 254,              // Operating status not known
        HeatLast = 0,               // Only the last selected restore stage power. Others are off
        HeatOne = 1,                // Stage 1 is on. Others are off
        HeatOnePlusTwo = 2,         // Stage 1 and 2 are on. Others are off
        HeatOnePlusTwoPlusThree = 3,// Stage 1, 2 and 3 are on. Others are off
        HeatThree = 4,              // Stage 3 is on. Others are off
       
        /// <summary>
        /// Because heat members are 0–4 and cool members 5–7, a test such as value &gt;= CoolLast
        /// &amp;&amp; value &lt;= CoolOnePlusTwo selects cooling. EmergencyHeat (9) falls outside
        /// the heat range.
        /// </summary>
        CoolLast = 5,               // Only the last selected cool stage power is on. Others are off
        CoolOne = 6,                // Stage 1 is on. Others are off
        CoolOnePlusTwo = 7,         // Stage 1 and 2 are on. Others are off
       
        Off = 8,                    // There is no HVAC action
        EmergencyHeat = 9,          // Emergency Heat stage is on, Heat One does not cycle with Emergency Heat
        Dry = 10                    // Dry Contacts are energized
    }
}
