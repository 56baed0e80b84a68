/*
 * Code-behind for the paste-special popup. The UIContext is kept in the control's resource
 * dictionary under the key UIContext and is stored there before InitializeComponent. The IView
 * DataContext forwards to the element's own DataContext.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class PasteSpecialAreaView : UserControl, IView, IUIContextAware
    {
        #region Constructors

        public PasteSpecialAreaView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion

        #region Properties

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

        #endregion
    }
}
