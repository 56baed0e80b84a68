/*
 * Plain data holder: start and end times, signed offsets, and an NLOTypes value.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public class NLOSettingsData
    {
        public uint StartTime;
        public uint EndTime;
        public int StartTimeOffSet;
        public int EndTimeOffSet;
        public NLOTypes NLOType;
    }
}
