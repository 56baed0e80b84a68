/*
 * Creates the realistic modem control, passing the base class the relative path of the modem
 * resource dictionary; its XAML holds only an empty LayoutRoot grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// RealisticControls class for Modem. Although there is a resource maintained for MeshModem device,
    /// positioning requires Modem Page canvas. Hence complete initialization is not done.
    /// </summary>
    public partial class ModemDevices
    {
        #region Constructors
        /// <summary>
        /// Default Constructor. Initializes a new instance of the ModemDevices class.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214: DoNotCallOverridableMethodsInConstructors")]
        public ModemDevices()
            : base(ResourceDictionaryName)
        {
            // Runs after the base constructor has already received ResourceDictionaryName.
            this.InitializeComponent();
        }
        #endregion Constructors

        #region Constants
        /// <summary>
        /// The relative path to the resource dictionary with the resources for this component.
        /// </summary>
        private const string ResourceDictionaryName = "Modem/ModemResources.xaml";
        #endregion Constants
    }
}
