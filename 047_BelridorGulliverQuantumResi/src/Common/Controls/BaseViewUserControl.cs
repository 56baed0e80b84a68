/*
 * Abstract base view that stores its UIContext in its own resource dictionary under the key
 * "UIContext", so elements inside the view can reach it by resource lookup; IView.DataContext maps
 * straight onto the control's DataContext.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common.Controls
{
    public abstract class BaseViewUserControl : UserControl, IView, IUIContextAware
    {
        public BaseViewUserControl(UIContext uiContext)
        {
            UIContext = uiContext;
        }

        public UIContext UIContext
        {
            // Returns null when the entry is absent or holds something other than a UIContext.
            get { return Resources[nameof(UIContext)] as UIContext; }
            private set { Resources[nameof(UIContext)] = value; }
        }

        object IView.DataContext { get => DataContext; set => DataContext = value; }
    }
}
