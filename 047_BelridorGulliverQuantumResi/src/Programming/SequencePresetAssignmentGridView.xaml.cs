/*
 * Hosts the preset assignment data grid and carries the UIContext it is given, as a resource under
 * the key UIContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for SequencePresetAssignmentGridView.xaml
    /// </summary>
    public partial class SequencePresetAssignmentGridView : UserControl, IView, IUIContextAware
    {
        #region Constructors
        public SequencePresetAssignmentGridView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the resource already exists while the XAML
            // content is built and the grid can find it by resource lookup.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        #endregion
        #region IView

        /// <summary>
        /// Forwards to the element's own DataContext, which the grid inherits.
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

        // Gets or sets the UIContext for this view
        public UIContext UIContext
        {
            get
            {
                // The as cast gives null when the key is absent or holds another type.
                return (base.Resources["UIContext"] as UIContext); ;
            }
            private set
            {
                ((ResourceDictionary)base.Resources)["UIContext"] = value;
            }
        }
        #endregion
    }

}
