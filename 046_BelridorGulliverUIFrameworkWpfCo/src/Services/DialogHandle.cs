/*
 * Defines the two types that dialog services use to identify and build dialogs. DialogHandle
 * carries a dialog's key and can be created only inside this assembly. Subclasses of the abstract
 * DialogInstantiation supply a view for a key through four steps: preloading, retrieval, unloading
 * and destruction.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Runtime.Versioning;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	/// <summary>
	/// Identifies a dialog by its key.
	/// </summary>
	public sealed class DialogHandle
	{
		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>
		/// The key.
		/// </value>
		public string Key
		{
			get;
		}

		/// <summary>
		/// Internal, so code outside this assembly gets handles from the dialog service instead of
		/// making its own.
		/// </summary>
		internal DialogHandle(string key)
		{
			Key = key;
		}
	}

	/// <summary>
	/// This class is how a dialog is instantiated.
	/// </summary>
	public abstract class DialogInstantiation
	{
		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>
		/// The key.
		/// </value>
		public string Key
		{
			get;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogInstantiation"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		protected DialogInstantiation(string key)
		{
			// The key is fixed at construction and has no setter.
			Key = key;
		}

		/// <summary>
		/// This method should perform any "heavy" lifting and cache it for the futures calls to <see cref="GetView"/>
		/// </summary>
		public abstract void EnsurePreloaded();
		
		/// <summary>
		/// This method should retrieve the dialog view.
		/// </summary>
		/// <returns></returns>
		public abstract UserControl GetView();

		/// <summary>
		/// This method should remove the view from any "live" list.  Effectivle deactivating the dialog.
		/// </summary>
		public abstract void UnloadView();

		/// <summary>
		/// This method is called when the given instance is being removed from the <see cref="DialogService"/>
		/// </summary>
		public abstract void Destroy();
	}
}
