/*
 * A shadow sensor tree-and-grid model, limited to Quantum and HomeWorks, that adds no behavior of
 * its own to PresetAssignmentTreeAndGridViewModel.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;


namespace Belridor.Gulliver.QuantumResi.Programming
{	
	/// <summary>
	/// As a separate type, it can be requested by name in SensorPresetTreeAndGridViewComposer's
	/// constructor.
	/// </summary>
	[ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.QuantumResi })]
	public class SensorPresetAssignmentTreeAndGridViewModel : PresetAssignmentTreeAndGridViewModel
	{
		public SensorPresetAssignmentTreeAndGridViewModel()
		{
		}
	}
}
