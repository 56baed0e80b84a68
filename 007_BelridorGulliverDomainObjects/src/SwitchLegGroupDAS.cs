/*
 * Written for the build: SwitchLegGroup reads its database columns through this table, which the first commit
 * declares nowhere. Each column is the name SwitchLegGroup.WriteProperties writes it under (DDGeneratedConstants).
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class SwitchLegGroupDAS
    {
        internal static class DbColumns
        {
            internal const string AssociatedFixtureGroupId = DDGeneratedConstants.PropertyName.AssociatedFixtureGroupId;
            internal const string Name = DDGeneratedConstants.PropertyName.Name;
            internal const string ParentId = DDGeneratedConstants.PropertyName.ParentId;
            internal const string SortOrder = DDGeneratedConstants.PropertyName.SortOrder;
            internal const string SwitchlegGroupId = DDGeneratedConstants.PropertyName.Id;
            internal const string TemplateID = DDGeneratedConstants.PropertyName.TemplateID;
            internal const string TemplateInstanceNumber = DDGeneratedConstants.PropertyName.TemplateInstanceNumber;
            internal const string TemplateReferenceID = DDGeneratedConstants.PropertyName.TemplateReferenceID;
            internal const string TemplateUsedID = DDGeneratedConstants.PropertyName.TemplateUsedID;
            internal const string WhereUsedId = DDGeneratedConstants.PropertyName.WhereUsedId;
        }
    }
}
