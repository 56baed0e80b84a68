/*
 * Code-behind for the project name confirmation control; it keeps the UI context in the control's
 * own resources, where the XAML can reach it by key.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    /// <summary>
    /// Defines the whole appearance and behavior of the Project Name Confirmation window.
    /// </summary>
    public partial class ProjectNameConfirmationView : UserControl, IView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ProjectNameConfirmationView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource already exists when the markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// <inheritDoc/>
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // The as cast yields null if the entry is missing or of another type.
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
            }
        }
    }
}
