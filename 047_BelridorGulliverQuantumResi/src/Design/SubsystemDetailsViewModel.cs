/*
 * Adds nothing to ViewModelBase; it only gives the details composer its view model.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
	public class SubsystemDetailsViewModel : ViewModelBase
	{
	}
}
