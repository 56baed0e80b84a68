/*
 * Code-behind for the on-premises server setup view. The explicit IView.DataContext forwards to
 * the WPF DataContext, so callers using the interface set the bindings.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem;

/// <summary>
/// Interaction logic for ConfigureOnPremServerView.xaml
/// </summary>
public partial class ConfigureOnPremServerView : UserControl, IView
{
    public ConfigureOnPremServerView()
    {
        InitializeComponent();
    }

    object IView.DataContext
    {
        get => base.DataContext;
        set => base.DataContext = value;
    }
}
