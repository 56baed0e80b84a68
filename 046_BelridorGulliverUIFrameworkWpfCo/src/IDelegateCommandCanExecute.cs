namespace Belridor.Gulliver.UIFramework.WpfCore
{
	/// <summary>
	/// This interface allows a DelegateCommand to tell a CommandSource to change the CanExecute state.
	/// </summary>
	public interface IDelegateCommandCanExecute
	{
		/// <summary>
		/// The old behavior of the RaiseCanExecuteChanged had an internal if statement that only invoked the CanExecuteChanged event if the DelegateCommand was a "Recheck-able Command," which means it
		/// was created with a CanExecute delegate. This interface allows for a "CanExecute" call without checking how the command was created.
		/// </summary>
		void RaiseCanExecuteChanged();
	}
}
