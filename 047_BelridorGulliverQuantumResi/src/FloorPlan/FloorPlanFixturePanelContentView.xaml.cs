/*
 * View for the floor plan's fixture panel. The constructor stores the UIContext in the control's
 * resources after InitializeComponent, and the getter reads it back from there. IView.DataContext
 * forwards to the control's own DataContext.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{

    public partial class FloorPlanFixturePanelContentView : UserControl, IView
    {
        public FloorPlanFixturePanelContentView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        #region IView Members

        public UIContext UIContext
        {
            get
            {
                // Yields null if the resource is missing or not a UIContext.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion

    }
}
