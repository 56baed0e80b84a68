/*
 * Code-behind for the letter-size general-notes page, whose XAML is an empty grid. The constructor
 * loads the XAML first and then stores the UIContext as the "UIContext" resource. DataContext is
 * passed through for IView so a composer can bind a view model to it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for AreaTemplatesLetterSizeGeneralNotesContentView.xaml
    /// </summary>
    public partial class AreaTemplatesLetterSizeGeneralNotesContentView : UserControl, IView, IUIContextAware
    {
        public AreaTemplatesLetterSizeGeneralNotesContentView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }
        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }

        }
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
