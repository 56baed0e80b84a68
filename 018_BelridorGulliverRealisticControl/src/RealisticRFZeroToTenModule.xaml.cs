/*
 * Shows the dimming-signal module by passing its resource dictionary path to the base class and
 * building its XAML, which holds Device, highlight, activation indicator and hand elements with
 * selection and activation state groups.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Realistic RF zero-to-ten module object
    /// </summary>
    public partial class RealisticRFZeroToTenModule : RealisticControlBase
    {
        /// <summary>The _resource dictionary name.</summary>
        private const string ResourceDictionaryName = "RFZeroToTenModule/RFZeroToTenModuleResources.xaml";

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="RealisticRFZeroToTenModule"/> class.
        /// </summary>
        public RealisticRFZeroToTenModule()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
