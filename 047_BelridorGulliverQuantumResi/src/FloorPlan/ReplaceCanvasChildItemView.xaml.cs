/*
 * Code-behind for a user control that builds its layout, keeps the given UIContext in its own
 * resource dictionary, and forwards the IView data context to the control's DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;


namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ReplaceCanvasChildItemView.xaml
    /// </summary>
    public partial class ReplaceCanvasChildItemView : UserControl, IView
    {
        public ReplaceCanvasChildItemView(UIContext uiContext)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, which builds the control and its Resources.
            UIContext = uiContext;
        }

        #region Properties
        public UIContext UIContext
        {
            // Yields null when the entry is missing or not a UIContext, because the as cast does
            // not throw.
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        object IView.DataContext { get => DataContext; set => DataContext = value; }
        #endregion
    }
}
