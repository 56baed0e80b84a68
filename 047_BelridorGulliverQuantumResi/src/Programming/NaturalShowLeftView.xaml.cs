/*
 * Code-behind for the natural show list panel: it keeps the UI context it is built with in its own
 * resources and scrolls the list so the selected show stays in view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	/// <summary>
	/// This class represents the Left view of the natural show page.
	/// </summary>
	public sealed partial class NaturalShowLeftView : UserControl, IView, IUIContextAware
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NaturalShowLeftView"/> class.
		/// </summary>
		/// <param name="uiContext">The UI context.</param>
		public NaturalShowLeftView(UIContext uiContext)
		{
			// Stored before InitializeComponent so the UIContext resource already exists when the
			// XAML loads.
			this.UIContext = uiContext;
			this.InitializeComponent();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the UI context.
		/// </summary>
		/// <value>The UI context.</value>
		public UIContext UIContext
		{
			get
			{
				return this.Resources["UIContext"] as UIContext;
			}

			private set
			{
				this.Resources["UIContext"] = value;
			}
		}

		#endregion

		#region Private Methods
		private void NaturalShow_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only a ListBox sender is scrolled; any other sender is ignored.
			if (sender is ListBox)
			{
				UtilityFunctions.ScrollSelectedItemIntoView(sender as ListBox);
			}
		}
		#endregion
	}
}
