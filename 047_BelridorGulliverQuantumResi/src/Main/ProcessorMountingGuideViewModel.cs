/*
 * Backs the processor mounting guide popup. Cancel and Activate close the popup by name and record
 * the choice in static CanActivateProcessor, which every instance shares. ShowWarning is static as
 * well and is not set here.
 */
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public class ProcessorMountingGuideViewModel : ViewModelBase
    {
		public static bool ShowWarning { get; set; }

		public static bool CanActivateProcessor { get; set; }

		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();
			this.CancelCommand = new DelegateCommand<object>(this.CloseMountingView);
			this.ActivateCommand = new DelegateCommand<object>(this.Activate);
		}

		public ICommand CancelCommand { get; private set; }

		public ICommand ActivateCommand { get; private set; }

		private void CloseMountingView(object parameter)
		{
			// The flag is set before the popup closes, so code that runs after closing reads the
			// user's choice.
			CanActivateProcessor = false;
			ClosePopupView("ProcessorMountingGuideDialog");
        }

		private void Activate(object parameter)
		{
			CanActivateProcessor = true;
            ClosePopupView("ProcessorMountingGuideDialog");
        }
	}
}
