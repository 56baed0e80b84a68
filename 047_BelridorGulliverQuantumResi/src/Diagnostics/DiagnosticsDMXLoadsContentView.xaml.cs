/*
 * Code-behind for the DMX loads content view. It keeps the UI context given to its constructor in
 * the control's resource dictionary under the "UIContext" key, where markup and the
 * IUIContextAware property can reach it.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Main;


namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsDMXLoadsContentView.xaml
    /// </summary>
    public partial class DiagnosticsDMXLoadsContentView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiContext">application UI Context</param>
        public DiagnosticsDMXLoadsContentView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the resource key already exists
            // when the XAML is loaded.
            UIContext = uiContext;
            InitializeComponent();             
        }

        /// <summary>
        /// Gets the UI Context
        /// </summary>
        /// <value>The UI Context</value>
        public UIContext UIContext
        {
            get
            {
                // "as" gives null if the entry is missing or holds another type, instead of
                // throwing.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
    }
}
