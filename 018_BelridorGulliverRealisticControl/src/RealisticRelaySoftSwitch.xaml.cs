/*
 * Shows a relay switch device by passing its resource dictionary path to the base class and
 * building its XAML, which holds the Device, highlight and activation elements and their state
 * groups.
 */
namespace Belridor.Gulliver.RealisticControls
{
    ///   <summary>
    ///   RealisticRelaySoftSwitch
    ///  </summary>
    public partial class RealisticRelaySoftSwitch : RealisticControlBase
    {
        /// <summary>The _resource dictionary name.</summary>
        private const string ResourceDictionaryName = "RFRelayModule/RelaySoftSwitchResources.xaml";

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="RealisticRelaySoftSwitch"/> class.
        /// </summary>
        public RealisticRelaySoftSwitch()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
