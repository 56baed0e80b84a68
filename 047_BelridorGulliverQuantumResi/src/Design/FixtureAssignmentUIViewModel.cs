/*
 * Grid row view model tied to a FixtureAssignmentUI; its Id comes from that object, which is
 * released on disposal.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using Belridor.Gulliver.ModelViews;

public class FixtureAssignmentUIViewModel : FixtureAssignmentViewModel
{
    public override uint Id => this.FixtureAssignmentUI!.Id;

    public FixtureAssignmentUI? FixtureAssignmentUI { get; private set; }

    public FixtureAssignmentUIViewModel(FixtureAssignmentUI fixtureAssignmentUI)
        : base(fixtureAssignmentUI.FixtureAssignmentModelView)
    {
        this.FixtureAssignmentUI = fixtureAssignmentUI;
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        // After disposal, Id throws, because it dereferences this now-null reference.
        this.FixtureAssignmentUI = null;
    }
}
