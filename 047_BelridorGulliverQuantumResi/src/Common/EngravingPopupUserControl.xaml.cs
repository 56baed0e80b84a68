/*
 * Code-behind for the engraving popup. It stores its UIContext in the control's own resource
 * dictionary under the key "UIContext", exposes its DataContext through IView, and stops
 * double-clicks on the icon list from going any further.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for EngravingPopupUserControl.xaml
    /// </summary>
    public partial class EngravingPopupUserControl : UserControl, IView, IUIContextAware
    {
        public EngravingPopupUserControl(UIContext uiContext)
        {
            this.InitializeComponent();
            // The context is stored only after InitializeComponent, so the resource key exists
            // only once construction finishes.
            this.UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get
            {
                // Returns null if the resource is missing or is not a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        #region IView Members

        /// <summary>
        /// Explicit implementation that simply forwards to the element's DataContext.
        /// </summary>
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

        #endregion

        /// <summary>
        /// Marking the tunnelling preview event handled also stops the matching bubbling
        /// double-click events, so no later handler reacts to a double-click on an icon.
        /// </summary>
        private void Icon_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

    }
}
