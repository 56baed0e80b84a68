/*
 * View that keeps its UIContext in its own resource dictionary under the key "UIContext", so
 * elements inside the XAML can reach it as a resource.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// View for the Area Function Details user control.
    /// </summary>
    public partial class AreaFunctionDetailsView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="uiContext"> <see cref="UIContext"/> </param>
        public AreaFunctionDetailsView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so resource lookups made while the
            // XAML loads can already find it.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }       
        
        /// <summary>
        /// The UI context, kept in the view's resources.
        /// </summary>
        public UIContext UIContext
        {
            // The "as" cast returns null when the key is missing or holds another type.
            get => this.Resources["UIContext"] as UIContext;
            private set => this.Resources["UIContext"] = value;
        }
    }
}
