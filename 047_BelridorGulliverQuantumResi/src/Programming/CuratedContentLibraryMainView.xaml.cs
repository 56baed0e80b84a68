/*
 * Code-behind for the curated content library's main pane. It stores the UIContext in the
 * control's resources before the markup loads, so the XAML can find it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for CuratedContentLibraryMainView.xaml
    /// </summary>
    public sealed partial class CuratedContentLibraryMainView : UserControl, IView
    {
        public CuratedContentLibraryMainView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // The direct cast throws if the resource holds another type, and returns null if the
            // resource is missing.
            get { return (UIContext)this.Resources["UIContext"]; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
