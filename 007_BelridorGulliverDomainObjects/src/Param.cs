/*
 * Written for the build: TimeClock, PowerSupplyLinkAssociation and its list name their database columns and
 * stored-procedure parameters (with the "@" that the files beside it write) through this table, which the first
 * commit declares nowhere. Each value is the name that the files beside it write and read for the same column or
 * parameter (as "@InpParentDeviceID" for InpParentDeviceID), else the member's own name. Only the members that
 * the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class Param
    {
        public const string BACNetId = "BACNetId";
        public const string Guid = "Guid";
        public const string Id = "Id";
        public const string InpParentDeviceID = "@InpParentDeviceID";
        public const string InpPowerSupplyLinkAssociationID = "@InpPowerSupplyLinkAssociationID";
        public const string IntegrationId = "IntegrationId";
        public const string Name = "Name";
        public const string NeedsTransfer = "NeedsTransfer";
        public const string ObjectType = "ObjectType";
        public const string ParentId = "ParentId";
        public const string ParentType = "ParentType";
        public const string SortOrder = "SortOrder";
        public const string WhereUsedId = "WhereUsedId";
    }
}
