using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// 007's rules, each run as its owner registers it, on values the program leaves empty: a load whose fixture
/// was cleared (Zone.UpdateFixtureForGivenLoads sets AssignedFixture to null) and a cleared project number.
/// </summary>
[Collection("Configured")]
public class ClearedValueRuleTests
{
    [Fact]
    public void A_fixture_is_checked_when_it_is_put_on_a_cleared_load()
    {
        // SwitchLegFixtureAssignment registers LoadTypeCompatibleWithLoad on AssignedFixture; the assignment's fixture was
        // cleared (SetProperty("AssignedFixture", null)), so the counterpart test has no current load type to compare.
        RuntimeHelpers.RunClassConstructor(typeof(SwitchLegFixtureAssignment).TypeHandle);
        SwitchLegFixtureAssignment clearedAssignment = NewAssignment(NewLeg(), null);
        Fixture fixture = (Fixture)Activator.CreateInstance(typeof(Fixture), nonPublic: true)!;
        typeof(Fixture).GetField("loadType", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(fixture, LoadType.Incandescent);

        BusinessRuleManager.Instance.PreValidate(typeof(SwitchLegFixtureAssignment), clearedAssignment, Fixture.AssignedFixturePropertyName, fixture, typeof(LoadTypeCompatibleWithLoad));
    }

    [Fact]
    public void An_assignment_moves_onto_a_leg_that_holds_a_cleared_assignment()
    {
        // SwitchLeg registers LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture on MoveChildCommand, which
        // SwitchLeg.MoveFixtureAssignment runs; the destination leg was loaded with an assignment whose fixture was
        // cleared. The manager keys command rules on the target's exact type, so the legs are plain switch legs.
        RuntimeHelpers.RunClassConstructor(typeof(SwitchLeg).TypeHandle);
        SwitchLeg destination = NewLeg();
        destination.ChildFixtureAssignments.LoadItem(NewAssignment(destination, null));
        Fixture fixture = (Fixture)Activator.CreateInstance(typeof(Fixture), nonPublic: true)!;
        SwitchLegFixtureAssignment moving = NewAssignment(NewLeg(), fixture);

        BusinessRuleManager.Instance.PreValidate(new MoveChildCommand(destination, moving), destination, typeof(LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture));
    }

    [Fact]
    public void A_cleared_project_number_is_refused_in_the_submittal_phase()
    {
        // Project registers IsProjectAndQuotationNumberEmptyInSubmittalPhase on Number; a cleared number is null.
        RuntimeHelpers.RunClassConstructor(typeof(Project).TypeHandle);
        var project = (Project)RuntimeHelpers.GetUninitializedObject(typeof(Project));
        typeof(Project).GetField("projectPhase", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(project, ProjectPhaseType.Submittal);

        Assert.Throws<PreValidationException>(() => BusinessRuleManager.Instance.PreValidate(typeof(Project), project, "Number", null, typeof(IsProjectAndQuotationNumberEmptyInSubmittalPhase)));
        BusinessRuleManager.Instance.PreValidate(typeof(Project), project, "Number", "P-1024", typeof(IsProjectAndQuotationNumberEmptyInSubmittalPhase));
    }

    /// <summary>An assignment as the load builds it (SwitchLegFixtureAssignment.Create, then its parent and fixture).</summary>
    private static SwitchLegFixtureAssignment NewAssignment(SwitchLeg parent, Fixture? fixture)
    {
        SwitchLegFixtureAssignment assignment = SwitchLegFixtureAssignment.Create();
        assignment.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parent));
        typeof(FixtureAssignment).GetField("assignedFixture", BindingFlags.NonPublic | BindingFlags.Instance)!
            .SetValue(assignment, new ReferenceLazyLoad<uint, ObjectType, Fixture>(fixture));
        return assignment;
    }

    private static SwitchLeg NewLeg() => (SwitchLeg)Activator.CreateInstance(typeof(SwitchLeg), nonPublic: true)!;
}
