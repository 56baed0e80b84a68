/*
 * Code-behind for the alert whose Yes and No buttons bind to view model commands. It stores its
 * UIContext in the control's resource dictionary before InitializeComponent and reads it back with
 * an as-cast, which yields null if the entry is missing or holds another type.
 */
using System.Windows.Controls;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for NoSharedSceneAlertView.xaml
    /// </summary>
    public partial class NoSharedSceneAlertView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Constructor for NoSharedSceneAlertView
        /// </summary>
        /// <param name="uiContext"></param>
        public NoSharedSceneAlertView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// UI Context of the current UserControl
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
