/*
 * Code-behind for the session error notice view; it keeps its UIContext in its own resources so
 * markup can reach it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.SessionExceptionCache
{
    /// <summary>
    /// Interaction logic for LastSessionExceptionCacheView.xaml
    /// </summary>
    public partial class LastSessionExceptionCacheView : UserControl, IView
    {
        public LastSessionExceptionCacheView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// The getter yields null when the resource is missing or holds another type.
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
