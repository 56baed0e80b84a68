/*
 * Code-behind for the user profile view. It swallows double clicks on the outer border and focuses
 * that border once it is loaded. It also moves the caret to the end of a ValueRevertingTextBox
 * when that box gains focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

/// <summary>
/// Interaction logic for UserProfileView.xaml
/// </summary>
public partial class UserProfileView : UserControl, IView
{
	public UserProfileView()
	{
		this.InitializeComponent();
	}

	/// <summary>
	/// Silent the double click
	/// </summary>
	private void Border_MouseDown(object sender, MouseButtonEventArgs e)
	{
		// Only the second click of a double click is marked handled; single clicks pass on.
		if (e.ClickCount == 2)
		{
			e.Handled = true;
		}
	}

	private void ValueRevertingTextBox_GotFocus(object sender, RoutedEventArgs e)
	{
		//move cursor to end to work with MCU keyboard
		if(sender is ValueRevertingTextBox valueRevertingTextBox)
		{
			valueRevertingTextBox.CaretIndex = valueRevertingTextBox.Text.Length;
		}
	}

	private void Border_Loaded(object sender, RoutedEventArgs e)
	{
		if (sender is Border border)
		{
			border.Focus();
		}
	}
}
