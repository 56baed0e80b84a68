using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Issue 95 item 2, on the reopen: a child list whose types the cache has not loaded in full (Cache.GetAllChildren
/// answers AllObjectsNotLoaded) reads its rows from the project database instead of building itself from memory.
/// </summary>
[Collection("Configured")]
public class Issue95LoadStatusTests_h007b
{
    [Fact]
    public void AReopenedRelationshipReadsItsChildEvaluationsFromTheProjectDatabase()
    {
        // A reopened project's condition tree: a relationship under a conditional action, a nested one under it. No
        // evaluation type is loaded in full, so the cache answers AllObjectsNotLoaded for the relationship's children.
        using var reader = new MockBelridorDataReader([Row(9511, ObjectType.ConditionalAction, 9510), Row(9512, ObjectType.Relationship, 9511)]);
        EvaluationBase.LoadAllObjectsFromDB(reader);
        var root = (Relationship)EvaluationBase.Fetch(9511);

        // The list re-fetches its owner, then asks the project database for sel_EvaluationsInParent. SQL Server is not
        // on this machine: the request stops at the project connection string, which the test's settings leave out.
        var thrown = Assert.Throws<BelridorException>(() => root.GetConditions());
        Assert.Contains("EvaluationList.FetchAEvaluationList", thrown.StackTrace);
        Assert.Contains("DataAccessManager.NewProjectProvider", thrown.StackTrace);
    }

    private static MockDBTableRow Row(uint id, ObjectType parentType, uint parentId) => new(new[]
    {
        new MockDBTableField("EvaluationID", id), new MockDBTableField("ObjectType", (byte)ObjectType.Relationship),
        new MockDBTableField("ParentType", (byte)parentType), new MockDBTableField("ParentID", parentId),
        new MockDBTableField("WhereUsedId", 2147483647u), new MockDBTableField("DatabaseRevision", 1),
        new MockDBTableField("SortOrder", 0), new MockDBTableField("EvaluationOperator", (byte)EvaluationOperator.And),
    });
}
