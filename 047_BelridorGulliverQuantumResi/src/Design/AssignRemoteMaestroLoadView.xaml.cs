using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AssignRemoteMaestroLoadView : UserControl, IView, IUIContextAware, System.Windows.Markup.IComponentConnector
    {
        internal StretchingTreeView assignMoveLoadTree;

        private bool _contentLoaded;

        public AssignRemoteMaestroLoadView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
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
            System.Uri resourceLocator = new System.Uri("/Belridor.Gulliver.QuantumResi;component/design/devices/devicelocations/assignremotemaestroload/assignremotemaestroloadview.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.7.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.7.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
            this.assignMoveLoadTree = ((Belridor.Gulliver.QuantumResi.Common.StretchingTreeView)(target));
            return;
            }
            _contentLoaded = true;
        }

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
