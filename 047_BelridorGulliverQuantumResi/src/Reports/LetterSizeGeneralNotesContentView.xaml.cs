/*
 * Hosts the letter-size general-notes page, a single notes text block. The constructor builds the
 * XAML tree and then stores the UIContext among the control's resources.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Interaction logic for LetterSizeGeneralNotesContentView.xaml
/// </summary>
public partial class LetterSizeGeneralNotesContentView : UserControl, IView, IUIContextAware
{
    public LetterSizeGeneralNotesContentView(UIContext uiContext)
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
