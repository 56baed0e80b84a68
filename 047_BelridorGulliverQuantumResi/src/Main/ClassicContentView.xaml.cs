/*
 * Code-behind for the main tab strip. It keeps the selected tab equal to the view model's index
 * and rescales tab widths as the control resizes.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
	/// <summary>
	///     Interaction logic for ClassicContentView.xaml
	/// </summary>
	public partial class ClassicContentView : UserControl, IView
	{
		public ClassicContentView( )
		{
			this.InitializeComponent( );
		}

		private void SelectionChangedEventHandler( object sender, SelectionChangedEventArgs e )
		{
			var viewModel = this.DataContext as ClassicContentViewModel;
			if( viewModel != null )
			{
				// Only tab changes are handled, because SelectionChanged also bubbles up from
				// selectors inside the tabs. A click on a different tab is reverted to the view
				// model's index, and Handled stops the event from rising further.
				if( e.AddedItems.Count > 0 && e.AddedItems[ 0 ] is TabItem )
				{
					if( this.ApplicationMainTabControl.Items.IndexOf( e.AddedItems [ 0 ] ) != viewModel.SelectedApplicationMainTabIndex )
						this.ApplicationMainTabControl.SelectedIndex = viewModel.SelectedApplicationMainTabIndex;
					e.Handled = true;
				}
			}
		}

		private void ApplicationMainTabControl_SizeChanged( object sender, System.Windows.SizeChangedEventArgs e )
		{
			double widthFactor = 1.0d;
			// A zero previous width, as on first layout, keeps the factor at 1. Otherwise a change
			// from 800 to 1000 pixels gives 1.25, turning a 160-pixel tab into 200.
			if( e.PreviousSize.Width != 0 )
				widthFactor = e.NewSize.Width / e.PreviousSize.Width;

			foreach( var item in this.ApplicationMainTabControl.Items )
			{
				var tabItem = item as TabItem;
				tabItem.Width = tabItem.ActualWidth * widthFactor;
			}
		}
	}
}
