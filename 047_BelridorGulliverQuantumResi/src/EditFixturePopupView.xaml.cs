/*
 * Code-behind for the fixture popup. The UIContext is kept in the control's Resources under
 * "UIContext", so XAML lookups by that key can reach it. Each time the view unloads, the view
 * model's DoneCommand runs so the popup starts clean on the next open. The hosting code sets the
 * Close delegate.
 */
#nullable enable

using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Windows;
using System.Windows.Controls;


namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for EditFixturePopupView.xaml
    /// </summary>
    public partial class EditFixturePopupView : UserControl, ICallOutView, IView
    {
        public EditFixturePopupView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;

            Unloaded += EditFixturePopupView_Unloaded;            
        }

        /// <summary>
        /// Assumes the DataContext is an EditFixturePopupViewModel; any other type throws on the
        /// cast.
        /// </summary>
        private void EditFixturePopupView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Automatically trigger reset of this popup window when it's 
            // closed the next time, e.g. by external events
            ((EditFixturePopupViewModel)DataContext).DoneCommand.Execute(null);
        }

        public UIContext UIContext
        {
            // Returns null if the resource is missing or of another type.
            get => Resources["UIContext"] as UIContext;
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        //NOTE: This ViewModel in itself doesn't expose a Close command
        // we need to use this ICallOutView.Close delegate to close the popup
        //OnParentCloseRequest handles the designated callout popup closing
        //based on the view name through ICallOutView.
        public Func<bool>? Close { get; set; }
    }
}
