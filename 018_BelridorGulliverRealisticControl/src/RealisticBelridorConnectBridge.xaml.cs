/*
 * Code-behind for the bridge drawing that shares its resource dictionary with the activation view.
 * It only builds the view; nothing here switches between the Selected and NotSelected states
 * declared in its XAML.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticBelridorConnectBridge.xaml
    /// </summary>
    public partial class RealisticBelridorConnectBridge : RealisticControlBase
    {
        #region Data Members

        private const string ResourceDictionaryName = "BelridorConnectBridge/ConnectBridgeResources.xaml";

        #endregion Data Members

        #region Constructor 

        public RealisticBelridorConnectBridge()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }



        #endregion Constructor
    }
}
