using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.ProjectSyncManager.Tests;

/// <summary>
/// A second presync on the same manager drops the mock objects of the first, and two tweaks of one
/// domain object hash alike, as they compare equal.
/// </summary>
[Collection("Sync")]
public class PopulateAndTweakHashTests
{
    [Fact]
    public void A_second_populate_with_nothing_to_build_drops_the_mocks_of_the_first()
    {
        ProjectSyncManager.Cleanup();
        // What an earlier populate of the same session left behind.
        ProjectSyncManager.Instance.ProjectMockObjectsCollection.Add(new PlainMockObject(40));
        var statuses = new List<ProjectSyncStatus>();
        ProjectSyncManager.Instance.ProjectSyncStatusUpdate += (sender, status) => statuses.Add(status);

        ProjectSyncManager.Instance.PopulateTweaks(new List<DatabaseModificationsDBData>());

        Assert.Empty(ProjectSyncManager.Instance.ProjectMockObjectsCollection);
        Assert.Equal([ProjectSyncStatus.NoTweaksFound], statuses);
    }

    [Fact]
    public void Tweaks_of_one_domain_object_are_found_in_a_hash_set()
    {
        var tweaks = new HashSet<TweakedProperty> { new(TweakType.Added, null, new PlainMockObject(40)) };

        Assert.Contains(new TweakedProperty(TweakType.Added, null, new PlainMockObject(40)), tweaks);
    }

    /// <summary>A mock object of no domain object, so that no project database is read.</summary>
    private sealed class PlainMockObject(uint id) : MockObject(id, ObjectType.Area, 1, ObjectType.Project)
    {
        internal override IEnumerable<ObjectType> ParentObjectTypeList => [];

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject() => null!;

        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType) => null!;

        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
        }
    }
}
