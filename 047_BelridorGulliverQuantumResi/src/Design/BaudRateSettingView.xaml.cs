using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for BaudRateSettingView.xaml
    /// </summary>

    public class BaudRateSettingView : UserControl, IView, IUIContextAware, System.Windows.Markup.IComponentConnector
    {
        private bool _contentLoaded;

        public BaudRateSettingView(UIContext uiContext)
        {
            InitializeComponent();

            this.UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.7.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocator = new System.Uri("/Belridor.Gulliver.QuantumResi;component/design/devices/baudratesettings/baudratesettingview.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.7.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
