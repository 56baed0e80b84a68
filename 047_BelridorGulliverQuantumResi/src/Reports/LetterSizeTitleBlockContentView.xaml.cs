/*
 * Hosts the letter-size title-block header with the based-on document name. The constructor builds
 * the XAML tree and then stores the UIContext among the control's resources.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Interaction logic for LetterSizeTitleBlockContentView.xaml
/// </summary>
public partial class LetterSizeTitleBlockContentView : UserControl, IView, IUIContextAware
{
    public LetterSizeTitleBlockContentView(UIContext uiContext)
    {
        this.InitializeComponent();

        this.UIContext = uiContext;
    }

    public UIContext UIContext
    {
        // The value lives in Resources under "UIContext". The getter returns null if that entry is
        // absent or holds another type.
        get => this.Resources["UIContext"] as UIContext;

        private set => this.Resources["UIContext"] = value;
    }

    object IView.DataContext
    {
        get => this.DataContext;
        set => this.DataContext = value;
    }
}
