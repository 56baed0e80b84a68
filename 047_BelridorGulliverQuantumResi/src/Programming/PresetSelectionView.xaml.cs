/*
 * Hosts the preset selection panel as a WPF UserControl and keeps its UIContext in its own
 * Resources under the key "UIContext", where markup can reach it.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Programming UI - Right hand side probe Panel
    /// </summary>
    public partial class PresetSelectionView : UserControl, IView, IUIContextAware
    {
        #region public Constructors
        /// <summary>
        /// The context is stored before InitializeComponent so that the resource already exists
        /// while the markup loads.
        /// </summary>
        public PresetSelectionView(UIContext uicontext)
        {
            UIContext = uicontext;

            InitializeComponent();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the UIContext of the View from the XAML Resource
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // The as-cast returns null if the resource is missing or is of another type.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
        #endregion

        /// <summary>
        /// The explicit IView member forwards to the control's own DataContext, so both views of
        /// the property stay the same value.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
