/*
 * Code-behind for the add-child-loads popup view. It puts the UI context into its resources before
 * loading the XAML and exposes DataContext through IView so a view model can be attached.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for AddChildLoadsView.xaml
    /// </summary>
    public partial class AddChildLoadsView : UserControl, IView
    {
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        public AddChildLoadsView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }


        object IView.DataContext { get => DataContext; set => DataContext = value; }
    }
}
