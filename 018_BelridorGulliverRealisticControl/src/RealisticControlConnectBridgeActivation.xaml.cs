/*
 * Code-behind for a bridge device drawing. It passes the shared ConnectBridgeResources dictionary
 * path to RealisticControlBase and then builds its XAML, which is a single Device rectangle; it
 * adds no behaviour of its own.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticControlConnectBridgeActivation.xaml
    /// </summary>
    public partial class RealisticControlConnectBridgeActivation : RealisticControlBase
    {
        #region Data Members

        private const string ResourceDictionaryName = "BelridorConnectBridge/ConnectBridgeResources.xaml";

        #endregion Data Members

        #region Constructor 

        public RealisticControlConnectBridgeActivation()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        #endregion Constructor
    }
}
