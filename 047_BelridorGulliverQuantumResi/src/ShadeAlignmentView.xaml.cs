/*
 * Written for the build: the automatic shade settings wizard names this page view (HyperionSettingsWizardViewComposer,
 * QuantumApplicationContext) and the first commit lacks it. Like FacingDirectionView it keeps its UI context in its
 * resources; its markup binds the page's view model.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    public partial class ShadeAlignmentView : UserControl, IView, IUIContextAware
    {
        public ShadeAlignmentView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return Resources[ViewModelBase.UiContext] as UIContext; }

            private set
            {
                Resources[ViewModelBase.UiContext] = value;
            }
        }
    }
}
