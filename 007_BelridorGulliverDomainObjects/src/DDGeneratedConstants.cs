/*
 * Written for the build: SwitchLegGroup takes the names of its properties and database columns from a
 * generated constants table that the first commit declares nowhere. It is written in its plainest
 * working form: each name equal to itself, as GraphicalSheet and the other pieces write it.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class DDGeneratedConstants
    {
        internal static class PropertyName
        {
            internal const string AssignedFixture = "AssignedFixture";
            internal const string AssociatedFixtureGroup = "AssociatedFixtureGroup";
            internal const string AssociatedFixtureGroupId = "AssociatedFixtureGroupId";
            internal const string ChildSwitchLegGroupSwitchLegAssociations = "ChildSwitchLegGroupSwitchLegAssociations";
            internal const string DatabaseRevision = "DatabaseRevision";
            internal const string DesignRevision = "DesignRevision";
            internal const string Id = "Id";
            internal const string Name = "Name";
            internal const string NumberOfFixtures = "NumberOfFixtures";
            internal const string ObjectActivationState = "ObjectActivationState";
            internal const string ObjectType = "ObjectType";
            internal const string ParentId = "ParentId";
            internal const string ParentType = "ParentType";
            internal const string SortOrder = "SortOrder";
            internal const string TemplateID = "TemplateID";
            internal const string TemplateInstanceNumber = "TemplateInstanceNumber";
            internal const string TemplateReferenceID = "TemplateReferenceID";
            internal const string TemplateUsedID = "TemplateUsedID";
            internal const string WhereUsedId = "WhereUsedId";
        }
    }
}
