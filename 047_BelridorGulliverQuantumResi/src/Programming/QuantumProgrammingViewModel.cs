/*
 * A programming view model subclass that keeps the base panel layout unchanged.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	public class QuantumProgrammingViewModel : ProgrammingViewModel
	{        
        /// <summary>
        /// The override only calls the base, so the layout for every action is exactly that of
        /// ProgrammingViewModel.SetViewProperties.
        /// </summary>
        protected override void SetViewProperties()
		{
            base.SetViewProperties();
        }
	}
}
