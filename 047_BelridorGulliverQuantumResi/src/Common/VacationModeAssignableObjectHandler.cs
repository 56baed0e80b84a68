using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;


namespace Belridor.Gulliver.QuantumResi.Common
{
	/// <summary>
	/// Handler for Vacation mode assignement ojbect.
	/// </summary>
	public class VacationModeAssignableObjectHandler : TimeClockAssignableObjectHandler
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VacationModeAssignableObjectHandler" /> class.
		/// </summary>
		public VacationModeAssignableObjectHandler() : base(AssignObjectType.VacationMode) { }
	}
}
