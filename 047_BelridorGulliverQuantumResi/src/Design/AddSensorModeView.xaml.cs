/*
 * Hosts the add-sensor-mode dialog's markup and keeps the UIContext it is given in its own
 * resource dictionary under the key "UIContext". Controls inside the view can then reach it from
 * resources.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Class to get and set Functionality of a AddSensorModeView
    /// </summary>
    public partial class AddSensorModeView : UserControl, Gulliver.UIFramework.WpfCore.IView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AddSensorModeView class.
        /// </summary>
        public AddSensorModeView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the resource entry already
            // exists while the XAML is loaded.
            UIContext = uiContext;
            InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// This is a UI context object that accepts all dependencies from the ViewComposer. 
        /// dependencies are wired automatically as this object is set on the root View's resources, so this can be used in any control contained within a ViewComposer. 
        /// </summary>
        public UIContext UIContext
        {
            // The property has no field of its own. It reads back the resource entry, and the as
            // cast yields null if the entry is missing or of another type.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        #endregion  
    }
}
