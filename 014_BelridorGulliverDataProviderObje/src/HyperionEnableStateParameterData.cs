/*
 * Reads the state and delay parameters of a preset assignment that sets the shading automation's
 * state. Each is looked up by its parameter type and passed through the base's GetDefaultValue.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HyperionEnableStateParameterData : AssignmentCommandParameterDataBase
	{
		public HyperionEnableStateParameterData(IDomainObject presetAssignment) : base(presetAssignment) { }

		public long State
		{
			get { return base.GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HyperionSetStateParameterState)); }
		}

		public long Delay
		{
			get { return base.GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HyperionSetStateParameterDelay)); }
		}
	}
}
