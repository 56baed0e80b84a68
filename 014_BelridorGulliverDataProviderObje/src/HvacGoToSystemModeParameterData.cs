/*
 * Reads the parameters of a go-to-system-mode HVAC preset assignment: the mode comes from the
 * generic command-parameter lookup, the heat and cool set points from a set-point lookup keyed by
 * parameter type, and the green offset from its own call, each passed through the base's
 * GetDefaultValue.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class HvacGoToSystemModeParameterData : AssignmentCommandParameterDataBase
{
	public HvacGoToSystemModeParameterData(IDomainObject presetAssignment) : base(presetAssignment)
	{
	}
	
	public long SystemMode
	{
		get { return base.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACGoToSystemModeParameterSystemMode)); }
	}

	public long HeatSetPoint
	{
		get { return base.GetDefaultValue(this.presetAssignment.GetHVACGoToSystemModeHeatCoolSetPoint(InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACGoToSystemModeParameterHeat)); }
	}

	public long CoolSetPoint
	{
		get { return base.GetDefaultValue(this.presetAssignment.GetHVACGoToSystemModeHeatCoolSetPoint(InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACGoToSystemModeParameterCool)); }
	}

	public long GreenOffset
	{
		get { return base.GetDefaultValue(this.presetAssignment.GetHVACGoToSystemModeGreenOffset()); }
	}

	/// <summary>
	/// The four state values are fixed at 0 and never read the assignment.
	/// </summary>
	public long EmergencyState
	{
		get { return 0; }
	}

	public long RestoreState
	{
		get { return 0; }
	}

	public long LockState
	{
		get { return 0; }
	}

	public long PowerLossState
	{
		get { return 0; }
	}
}
