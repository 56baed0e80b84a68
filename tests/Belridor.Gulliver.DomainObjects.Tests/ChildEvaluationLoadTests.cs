using System.Reflection;
using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A relationship's child evaluations. Once the open has loaded the evaluation types (the cache loader
/// marks each loaded), the list is built from memory; a child list whose types the cache has not loaded in full
/// (Cache.GetAllChildren answers AllObjectsNotLoaded) reads its rows from the project database.
/// </summary>
[Collection("Configured")]
public class ChildEvaluationLoadTests
{
    [Fact]
    public void ARelationshipsChildEvaluationsAreReadWithoutAThrow()
    {
        using var reader = new MockBelridorDataReader([Row(9501, ObjectType.ConditionalAction, 9500), Row(9502, ObjectType.Relationship, 9501)]);
        EvaluationBase.LoadAllObjectsFromDB(reader);
        var root = (Relationship)EvaluationBase.Fetch(9501);
        var nested = (Relationship)EvaluationBase.Fetch(9502);
        SetEvaluationTypesLoaded(true);
        try
        {
            // The list re-fetches its owner under the type the relationship carries, then the nested one is added and counted.
            root.AddNewConditionInternal(nested);
            Assert.Same(nested, Assert.Single(root.GetConditions()));
        }
        finally
        {
            SetEvaluationTypesLoaded(false);
        }
    }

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

    /// <summary>What the cache loader records after it has read all objects of a type (Cache.SetAllObjectsLoaded).</summary>
    private static void SetEvaluationTypesLoaded(bool loaded)
    {
        Type cacheType = typeof(ObjectType).Assembly.GetType("Belridor.Gulliver.Infrastructure.CachingFramework.Cache")!;
        object cache = cacheType.GetMethod("GetCache", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null)!;
        foreach (ObjectType type in EvaluationBase.AvailableEvaluationTypes)
        {
            cacheType.GetMethod("SetAllObjectsLoaded")!.Invoke(cache, [type, loaded]);
        }
    }

    private static MockDBTableRow Row(uint id, ObjectType parentType, uint parentId) => new(new[]
    {
        new MockDBTableField("EvaluationID", id), new MockDBTableField("ObjectType", (byte)ObjectType.Relationship),
        new MockDBTableField("ParentType", (byte)parentType), new MockDBTableField("ParentID", parentId),
        new MockDBTableField("WhereUsedId", 2147483647u), new MockDBTableField("DatabaseRevision", 1),
        new MockDBTableField("SortOrder", 0), new MockDBTableField("EvaluationOperator", (byte)EvaluationOperator.And),
    });
}
