/*
 * Adapts fixture assignment to emitters. Loads cannot mix fixtures, and activation depends on the
 * emitter and on its controller's device. Assignment changes are forwarded to the parent emitter,
 * the zone and the area's daylighting counts.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews.Interfaces;

namespace Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using System.ComponentModel;

public class EmitterFixtureAssignmentModelView : FixtureAssignmentModelView
{
    public override bool IsMixingFixturesInLoadSupported => false;

    public EmitterModelView ParentEmitterModelView => this.ParentModelView as EmitterModelView;

    public override bool IsParentLoadActivated
    {
        get
        {
            if (this.ParentEmitterModelView.EmitterControllerModelView != null &&
                this.ParentEmitterModelView.EmitterControllerModelView.ParentModelView is DeviceModelViewBase deviceModelView)
            {
                // Under a device, the load counts as active when the emitter has no ballast link
                // or is itself activated, and the communication master device is activated. With
                // no ballast link and an activated master, the result is true even for an inactive
                // emitter.
                return (this.ParentEmitterModelView.AssociatedBallastLink == null || this.ParentEmitterModelView.IsActivated) && deviceModelView.CommunicationMasterDevice.IsActivated;
            }
            return this.ParentEmitterModelView.IsActivated;
        }
    }

    protected override void AssignFixture(FixtureModelView fixtureModelView)
    {
        // When assigning fixture assign only when the previously assigned fixtureModelView
        // is different.
        if (fixtureModelView != null && this.AssignedFixtureModelView != fixtureModelView)
        {
            this.FixtureAssignment.SetProperty(nameof(FixtureAssignment.AssignedFixture), fixtureModelView.Fixture);
        }
        else if (fixtureModelView == null && AssignedFixtureModelView != null && AssignedFixtureModelView.IsUserDefined)
        {
            // A null request clears the assignment only when the current fixture is user-defined;
            // otherwise it leaves the assignment unchanged.
            this.FixtureAssignment.SetProperty(nameof(FixtureAssignment.AssignedFixture), null);
        }
    }

    protected override void HandlePropertyChange(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(FixtureAssignment.AssignedFixture):
                OnPropertyChanged(nameof(AssignedFixtureModelView));
                if (this.AssociatedZone != null)
                {
                    this.AssociatedZone.OnPropertyChanged(nameof(AssignedFixtureModelView));
                }
                break;
            case nameof(FixtureAssignment.TotalWattage):
                // Wattage changes surface as the parent emitter's TotalWattage.
                this.ParentEmitterModelView.OnPropertyChanged(nameof(EmitterModelView.TotalWattage));
                break;
            // Both daylighting counts on the parent's area are refreshed, so the parent must
            // implement IDaylightableModelView here.
            case nameof(FixtureAssignment.AutoAssociatedControllerDevice):
                (this.ParentModelView as IDaylightableModelView).ParentAreaModelView.UpdateDescendantInFixtureDaylightingZonableCountProperty();
                (this.ParentModelView as IDaylightableModelView).ParentAreaModelView.UpdateDescendantInFixtureDaylightingProgrammedZonableCountProperty();
                break;
        }
    }
}
