/*
 * Supplies load-state preset values: delay, fade and intensity, plus colour settings that are left
 * empty when the intensity is off. Every colour property calls GetParameterValueBasedOnIntensity,
 * which rereads Intensity each time, so an intensity of 0 makes all of them null together.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using IDomainObject = Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToLoadStateParameterData : AssignmentCommandParameterDataBase
{
    public GoToLoadStateParameterData(IDomainObject presetAssignment) : base(presetAssignment)
    {
    }

    public long Delay => !this.presetAssignment.AssignableObject.ControlType.DoesSupportDelay() ? 0L : this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));

    public long Fade => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Fade));

    public long? CIE1931X => this.GetParameterValueBasedOnIntensity(AssignmentCommandParameterType.CIE1931X);

    public long? CIE1931Y => this.GetParameterValueBasedOnIntensity(AssignmentCommandParameterType.CIE1931Y);

    public long Intensity => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Intensity));

    public long? Vibrancy => this.GetParameterValueBasedOnIntensity(AssignmentCommandParameterType.Vibrancy);

    public long? ColorSwatchTemplateID => this.GetParameterValueBasedOnIntensity(AssignmentCommandParameterType.ColorSwatchTemplateID);

    public long? WarmDimCurveId => this.GetParameterValueBasedOnIntensity(AssignmentCommandParameterType.WarmDimCurveId);

    public long GUIAutoVibrancy => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.GUIAutoVibrancy));

    public long? CCT => this.GetParameterValueBasedOnIntensity(AssignmentCommandParameterType.CCT);

    private int? GetParameterValueBasedOnIntensity(AssignmentCommandParameterType assignmentCommandParameterType)
    {
        int? parameterValue = null;

        if (Intensity != 0)
        {
            parameterValue = this.GetSqliteFriendlyValue(this.presetAssignment.GetAssignmentCommandParameterActualValue(assignmentCommandParameterType));
        }

        return parameterValue;
    }
}
