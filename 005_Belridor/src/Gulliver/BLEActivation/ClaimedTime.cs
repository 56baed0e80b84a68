/*
 * Splits a date and time into whole-number fields for the activation file; it is used for each
 * link node's claim time.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.BLEActivation
{
    [JsonObject(ItemRequired = Required.Always)]
    public class ClaimedTime
    {
        public int Day { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
        public int Hour { get; set; }
        public int Minute { get; set; }
        public int Second { get; set; }
        public string Utc { get; set; } // No value is supposed to be here. For backward compatibility we will sent 00:00:00

        /// <summary>
        /// Milliseconds and DateTime.Kind are dropped, so 10:15:42.750 becomes Second 42. Every
        /// field is required when the value is read back.
        /// </summary>
        public ClaimedTime(DateTime dateTime)
        {
            Day = dateTime.Day;
            Month = dateTime.Month;
            Year = dateTime.Year;
            Hour = dateTime.Hour;
            Minute = dateTime.Minute;
            Second = dateTime.Second;
            Utc = "00:00:00";
        }
    }
}
