/*
 * Code-behind for a user control holding a toggle button whose checked state opens a popup. It
 * exposes PropertyName and HeaderText as bindable dependency properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.QuantumResi.Activate;

public partial class ProcessorPropertyChangeIndicator : UserControl
{
	/// <summary>
	/// Both properties default to an empty string, not null.
	/// </summary>
	public static readonly DependencyProperty PropertyNameProperty = DependencyProperty.Register("PropertyName", typeof(string), typeof(ProcessorPropertyChangeIndicator), new PropertyMetadata(string.Empty));

	public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register("HeaderText", typeof(string), typeof(ProcessorPropertyChangeIndicator), new PropertyMetadata(string.Empty));

	/// <summary>
	/// Bindings set the dependency property directly and bypass these wrappers, so any logic added
	/// to them would be skipped.
	/// </summary>
	public string PropertyName
	{
		get
		{
			return (string)GetValue(PropertyNameProperty);
		}
		set
		{
			SetValue(PropertyNameProperty, value);
		}
	}

	public string HeaderText
	{
		get
		{
			return (string)GetValue(HeaderTextProperty);
		}
		set
		{
			SetValue(HeaderTextProperty, value);
		}
	}

	public ProcessorPropertyChangeIndicator()
	{
		InitializeComponent();
	}
}
