/*
 * Code-behind for the line-items user control, whose markup hosts a partition-walls content area.
 * It keeps the UIContext supplied at construction in the control's resource dictionary under the
 * key "UIContext", so markup can reach it as a resource. It also exposes the control's DataContext
 * through the IView interface.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for LineItemsView.xaml
    /// </summary>
    public partial class LineItemsView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LineItemsView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context object that the view should use.</param>
        public LineItemsView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the "UIContext" resource
            // already exists when the markup loads and resolves resources.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets the UI context object that this view uses.
        /// </summary>
        /// <value>The UI context object.</value>
        public UIContext UIContext
        {
            get
            {
                // The `as` cast gives null if the entry holds something that is not a UIContext.
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
            }
        }

        #region IView Members
        /// <summary>
        /// Gets or sets the object representing the data context of the view.
        /// </summary>
        /// <value>
        /// The object representing the data context of the view.
        /// </value>
        /// <remarks>
        /// In the implementation of this property in a <see cref="UserControl"/> or
        /// <see cref="System.Windows.Window"/> object, the <see cref="UserControl.DataContext"/> or
        /// <see cref="System.Windows.Window.DataContext"/> property is used.
        /// </remarks>
        object IView.DataContext
        {
            get
            {
                // The explicit IView member reads and writes the ordinary FrameworkElement
                // DataContext, so setting it through the interface rebinds the whole control.
                return this.DataContext;
            }

            set
            {
                this.DataContext = value;
            }
        }

        #endregion
    }
}
