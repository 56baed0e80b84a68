/*
 * Login view that keeps the UIContext it is given in its own resource dictionary and exposes its
 * DataContext through the IView interface.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.QuantumResi.Main.Login
{
    public partial class LoginView : IView, IUIContextAware
    {
        public LoginView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        #region Properties

        public UIContext UIContext
        {
            // The context is kept in Resources so the XAML can reach it by key. The getter yields
            // null when the entry is not a UIContext.
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        #endregion // Properties

        #region IView Implementation

        object IView.DataContext
        {
            // Forwards to the element's own DataContext, so setting it through IView rebinds this
            // view.
            get => DataContext;
            set => DataContext = value;
        }

        #endregion // IView Implementation    
    }
}
