/*
 * Backs a popup that shows where something is programmed. It has two commands: one closes the
 * popup by its view name. The other publishes a refresh message on the event messenger, so
 * subscribers redo the lookup rather than this view model.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	public class WhereProgrammedViewModel : ViewModelBase
	{
		public ICommand RefreshCommand { get; private set; }
		public ICommand CloseWindowCommand { get; private set; }

		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();
			this.CloseWindowCommand = new DelegateCommand<object>(this.CloseWindow);
			this.RefreshCommand = new DelegateCommand<object>(this.RefreshProgramming);
		}

		private void CloseWindow(object parameter)
		{
			base.ClosePopupView("WhereProgrammedView");
		}

		private void RefreshProgramming(object parameter)
		{
			var eventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.RefreshWhereProgramming);
			this.EventMessenger.PublishUICommunicationEvent(eventArgs);
		}
	}
}
