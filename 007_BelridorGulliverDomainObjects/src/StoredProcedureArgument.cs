/*
 * Written for the build: the switch-leg-group lists and associations name their stored-procedure parameters through
 * this table, which the first commit declares nowhere. Each value is the member's own name with the "@" that the
 * files beside it write (as "@InpAreaId" in Area).
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class StoredProcedureArgument
    {
        internal const string InpAreaId = "@InpAreaId";
        internal const string InpSwitchlegGroupAssociationId = "@InpSwitchlegGroupAssociationId";
        internal const string InpSwitchlegGroupId = "@InpSwitchlegGroupId";
    }
}
