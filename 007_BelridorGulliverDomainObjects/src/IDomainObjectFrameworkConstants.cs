/*
 * Written for the build: DaliEmergencyTestGroup names its properties and database columns through this table,
 * which the first commit declares nowhere. Each value is the member's own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class IDomainObjectFrameworkConstants
    {
        public const string AssignmentCommandType = "AssignmentCommandType";
        public const string Id = "Id";
        public const string Name = "Name";
        public const string TimeclockAssignableObjectAssociations = "TimeclockAssignableObjectAssociations";
    }
}
