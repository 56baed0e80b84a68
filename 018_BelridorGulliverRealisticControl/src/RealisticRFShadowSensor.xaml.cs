/*
 * Shows a shade sensor by passing its resource dictionary path to the base class and building its
 * XAML, which holds only an empty LayoutRoot grid with no device element or state groups.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// RealisticRFShadowSensor
    /// </summary>
    public partial class RealisticRFShadowSensor : RealisticControlBase
    {
        /// <summary>The _resource dictionary name.</summary>
        private const string ResourceDictionaryName = "RFShadowSensor/RFShadowSensorResources.xaml";

        #region Construction
        /// <summary>
        /// Constructor for Realistic RFShadowSensor
        /// </summary>
        public RealisticRFShadowSensor()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
