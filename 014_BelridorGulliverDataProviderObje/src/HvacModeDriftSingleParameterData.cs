/*
 * Reads the values of a single-zone HVAC mode drift preset assignment. The mode goes through the
 * generic parameter lookup and the base's GetDefaultValue, while the drifts, fan speed, target set
 * point and schedule state come straight from the assignment's own getters.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HvacModeDriftSingleParameterData : AssignmentCommandParameterDataBase
	{
		public HvacModeDriftSingleParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject) { }

		public long PositiveDriftTenthsOfDegF
		{
			get { return presetAssignment.GetPositiveDeltaValue(); }
		}

		public long NegativeDriftTenthsOfDegF
		{
			get { return presetAssignment.GetNegativeDeltaValue(); }
		}

		public long OperatingMode
		{
			get { return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACSetFanModeParameterMode)); }
		}

		public long FanSpeed
		{
			get { return presetAssignment.GetHvacFanSpeed(); }
		}

		public long TargetSetpointQ87DegF
		{
			get { return presetAssignment.GetTargetSetPoint(); }
		}

		public long ScheduleState
		{
			get { return presetAssignment.GetScheduleState(); }
		}
	}
}
