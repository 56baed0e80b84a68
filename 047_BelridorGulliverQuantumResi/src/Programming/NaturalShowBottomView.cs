using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for NaturalShowBottomView.xaml
    /// </summary>
    public sealed class NaturalShowBottomView : System.Windows.Controls.UserControl, IView, IUIContextAware, IComponentConnector
    {
        #region methods

        /// <summary>
        /// NaturalShowBottomView Constructor
        /// </summary>
        /// <param name="uiContext"></param>
        public NaturalShowBottomView(UIContext uiContext)
        {
            this.UIContext = uiContext;

            InitializeComponent();
        }

        /// <summary>
        /// Retrieves the UI Context
        /// </summary>
        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;

            private set => Resources["UIContext"] = value;

        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "10.0.7.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            Uri resourceLocator = new Uri("/Belridor.Gulliver.QuantumResi;component/programming/natural%20show/bottomview/naturalshowbottomview.xaml",
                UriKind.Relative);

            Application.LoadComponent(this, resourceLocator);
        }

        [GeneratedCode("PresentationBuildTasks", "10.0.7.0")]
        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            this._contentLoaded = true;
        }

        object IView.DataContext
        {
            get => base.DataContext;
            set => base.DataContext = value;
        }

        #endregion methods

        private bool _contentLoaded;
    }
}
