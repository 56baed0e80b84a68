/*
 * Written for the build: ContactClosureInputSensorConnection and ContactClosureOutputLoadTypeProperties name
 * their properties and database columns through this table, which the first commit declares nowhere. Each value
 * is the member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class PropertyNameConstants
    {
        public const string ChildEngravingPositions = "ChildEngravingPositions";
        public const string ContactClosureInputNormalState = "ContactClosureInputNormalState";
        public const string ContactClosureInputType = "ContactClosureInputType";
        public const string ContactClosureOutputType = "ContactClosureOutputType";
        public const string DefaultPulseTime = "DefaultPulseTime";
        public const string NormalState = "NormalState";
        public const string OccupancySensorTimeoutInTensOfSeconds = "OccupancySensorTimeoutInTensOfSeconds";
        public const string ProgrammingModel = "ProgrammingModel";
    }
}
