/*
 * Models a system definition reply: Body.System gives the system href, a time zone string, and the
 * date and time as separate integer fields.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class SystemDefinitionCommandResponse : LeapCommandResponse
    {
        public SystemDefinitionCommandResponseBody Body { get; set; }
    }

    public class SystemDefinitionCommandResponseBody
    {
        public SystemInfo System { get; set; }
    }

    public class SystemInfo
    {
        public string href { get; set; }
        public string TimeZone { get; set; }
        public Date Date { get; set; }
        public Time Time { get; set; }
    }

    /// <summary>
    /// Day, Month and Year are read as separate integers and are not combined into a DateTime here.
    /// </summary>
    public class Date
    {
        public int Day { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
    }

    public class Time
    {
        public int Hour { get; set; }
        public int Minute { get; set; }
        public int Second { get; set; }
    }
}
