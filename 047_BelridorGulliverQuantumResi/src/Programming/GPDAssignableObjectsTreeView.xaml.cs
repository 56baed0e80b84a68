using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class GPDAssignableObjectsTreeView : UserControl, IView, IUIContextAware, IComponentConnector
    {
        internal Common.StretchingTreeView AssignableObjectTree;
        private bool _contentLoaded;
        public GPDAssignableObjectsTreeView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        #region Generated Code

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.7.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Belridor.Gulliver.QuantumResi;component/programming/gpd%20programming/gpd%20right%20s" +
                    "ide%20view/gpd%20tree%20view/gpdassignableobjectstreeview.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.7.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.7.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.AssignableObjectTree = ((Belridor.Gulliver.QuantumResi.Common.StretchingTreeView)(target));
                return;
            }
            this._contentLoaded = true;
        }

        #endregion
    }
}
