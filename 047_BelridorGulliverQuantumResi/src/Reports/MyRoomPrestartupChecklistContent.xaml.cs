/*
 * Provides a report content control whose only state is two string dependency properties,
 * Description and NavigationUrl, which the XAML can bind to. The constructor just loads the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
	/// <summary>
	/// Interaction logic for MyRoomPrestartupCheckListContent.xaml
	/// </summary>
	public partial class MyRoomPrestartupCheckListContent : System.Windows.Controls.UserControl
	{

		#region Dependency Properties

		/// <summary>
		/// Registered with this control as owner and defaulting to an empty string, so an unset
		/// Description reads as empty rather than null.
		/// </summary>
		public static readonly DependencyProperty DescriptionProperty =
			DependencyProperty.Register("Description", typeof(string),
			typeof(MyRoomPrestartupCheckListContent), new PropertyMetadata(string.Empty));
		public string Description
		{
			get { return (string)GetValue(DescriptionProperty); }
			set { SetValue(DescriptionProperty, value); }
		}

		/// <summary>
		/// Also defaults to an empty string; the stored value is read and written only through
		/// GetValue and SetValue.
		/// </summary>
		public static readonly DependencyProperty NavigationUrlProperty =
			DependencyProperty.Register("NavigationUrl", typeof(string),
			typeof(MyRoomPrestartupCheckListContent), new PropertyMetadata(string.Empty));
		public string NavigationUrl
		{
			get { return (string)GetValue(NavigationUrlProperty); }
			set { SetValue(NavigationUrlProperty, value); }
		}
		#endregion
		#region Constructors

		public MyRoomPrestartupCheckListContent()
		{
			InitializeComponent();
		}
		#endregion
	}
}
