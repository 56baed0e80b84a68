/*
 * Written for the build: the switch-leg-group lists and associations name their stored procedures through this
 * table, which the first commit declares nowhere. Each value is the member's own name.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class StoredProcedure
    {
        internal const string SelSLGrpAssociationInSLGrp = "SelSLGrpAssociationInSLGrp";
        internal const string SelSwitchlegGroupAssociation = "SelSwitchlegGroupAssociation";
        internal const string SelSwitchlegGroupInArea = "SelSwitchlegGroupInArea";
    }
}
