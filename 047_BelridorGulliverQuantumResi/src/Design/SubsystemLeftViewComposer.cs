/*
 * Composes the subsystem list view from its view model alone, with no child regions.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
	public class SubsystemLeftViewComposer : CompositeViewComposer<SubsystemLeftView>
	{
		public SubsystemLeftViewComposer(SubsystemLeftViewModel subsystemLeftViewModel)
			: base(subsystemLeftViewModel)
		{
		}
	}
}
