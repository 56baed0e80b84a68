using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A family placeholder with no selected model saves, and a floor count moved off a floor never wraps,
/// each run through 007's own code as the program joins it.
/// </summary>
[Collection("Configured")]
public class PlaceholderSaveAndFloorMoveTests
{
    private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void A_placeholder_with_no_selected_model_saves_a_null_model_id()
    {
        // A row whose SelectedModelInfoId is null loads with no selected model; the project save writes it back.
        var category = (FamilyCategoryInfo)RuntimeHelpers.GetUninitializedObject(typeof(FamilyCategoryInfo));
        typeof(ModelInfoObjectBase).GetField("id", Instance)!.SetValue(category, 112_101u);
        var placeholder = (FamilyCategoryPlaceholder)RuntimeHelpers.GetUninitializedObject(typeof(FamilyCategoryPlaceholder));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(placeholder, ObjectType.FamilyCategoryPlaceholder);
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(placeholder, 112_102u);
        typeof(ProjectDomainObjectBase).GetField("whereUsed", Instance)!.SetValue(placeholder, WhereUsedFactory.DoNotCare);
        typeof(FamilyCategoryPlaceholder).GetField("familyCategoryInfo", Instance)!.SetValue(placeholder, category);
        var bucket = (DeviceBucket)RuntimeHelpers.GetUninitializedObject(typeof(DeviceBucket));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(bucket, ObjectType.DeviceBucket);
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(bucket, 112_103u);
        placeholder.SetParent(new(bucket));

        var row = new List<IMockDBTableField>();
        placeholder.WriteProperties(SavedValueColumnTests.RecordingWriter.Into(row));

        Assert.Null(Assert.Single(row, field => string.Equals(field.FieldName, "SelectedModelInfoId", StringComparison.OrdinalIgnoreCase)).FieldValue);
        Assert.Equal(112_101u, Assert.Single(row, field => string.Equals(field.FieldName, "FamilyCategoryInfoId", StringComparison.OrdinalIgnoreCase)).FieldValue);
    }

    [Fact]
    public void Moving_more_than_a_floor_holds_empties_that_floor_and_moves_the_count()
    {
        var owner = (CloudCoverageManager)RuntimeHelpers.GetUninitializedObject(typeof(CloudCoverageManager));
        var count = new ContextualCount("CountOnFloors", owner);
        count[5] = 3;

        count.Move(5, 7, 4);

        Assert.Equal(0u, count[5]);
        Assert.Equal(4u, count[7]);
        Assert.Equal(4u, count.CountInProject);
    }
}
