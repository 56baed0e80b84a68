/*
 * The action selector of a work tab (written from its callers; the first commit lacks it): it
 * lists the ActionSelectorViewModel's ActionOptions and binds the chosen one to SelectedAction.
 * The UIContext given to the constructor is kept in the control's resources, as the other
 * context-aware views keep it.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class ActionSelectorView : UserControl, IView
    {
        public UIContext UIContext
        {
            get { return (UIContext)Resources["UIContext"]; }
            private set { Resources["UIContext"] = value; }
        }

        public ActionSelectorView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            InitializeComponent();
        }
    }
}
