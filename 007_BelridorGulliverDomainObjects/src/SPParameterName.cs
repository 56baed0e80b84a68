/*
 * Written for the build: TelnetPortList, TelnetPortAreaAssociationList, TemplateAssignment and
 * TemplateAssignmentList name their stored-procedure parameters (with the "@" that the files beside it write)
 * through this table, which the first commit declares nowhere. Each value is the name that the files beside it
 * write and read for the same column or property (as "@TelnetPortID" for TelnetPortID), else the member's own
 * name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class SPParameterName
    {
        public const string ButtonGroupTemplateID = "@ButtonGroupTemplateID";
        public const string InpAssignableObjectId = "@InpAssignableObjectID";
        public const string InpAssignableObjectType = "@InpAssignableObjectType";
        public const string InpParentDeviceID = "@InpParentDeviceID";
        public const string InpTemplateAssignmentID = "@InpTemplateAssignmentID";
        public const string TelnetPortID = "@TelnetPortID";
    }
}
