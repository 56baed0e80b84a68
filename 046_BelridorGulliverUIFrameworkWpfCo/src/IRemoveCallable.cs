using System;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
	/// <summary>
	/// Signifies that a view model can have TryToRemove called on it.
	/// TryToRemove is a callback that is set by the parent to indicate that this viewmodel
	/// should be asked to remove itself (presumably by a user action.)
	/// Derived Types need to make sure to implement this calling back to the TryToRemove delegate.
	/// This callback should return true if the view model agreed to remove itself, false otherwise.
	/// The view model should publish an appropriate event for the view model that can then respond.
	/// </summary>
	public interface IRemoveCallable
	{
		/// <summary>
		/// Gets or sets the try to remove callback.  If unset, this function does nothing.
		/// Implementers must respect this setting and not attempt to call the function if it is null.
		/// </summary>
		/// <value>The try to remove.</value>
		Func<bool> TryToRemove { get; set; }
	}
}
