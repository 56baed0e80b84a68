/*
 * Preset assignment grid model for shadow sensors, limited to the Quantum and HomeWorks product
 * types. Every preset assignment may be deleted, and the grid counts as active only while the
 * shadow sensor program action is selected.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Programming
{	
	[ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.QuantumResi })]
	public class SensorPresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
	{
		#region Overrides

		protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
		{
			return true;
		}

		// Any other program action makes this grid report itself as inactive.
		protected override bool IsCurrentViewActive(ProgramAction selectedProgramAction)
		{
			return selectedProgramAction == ProgramAction.ProgramShadowSensors;
		}
		#endregion
	}
}
