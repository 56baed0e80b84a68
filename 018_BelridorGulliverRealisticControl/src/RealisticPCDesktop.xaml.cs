/*
 * Shows a desktop computer image by passing its desktop resource dictionary path to
 * RealisticControlBase and otherwise relying entirely on its XAML.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticPCDesktop.xaml
    /// </summary>
    public partial class RealisticPCDesktop : RealisticControlBase
    {
        #region Variables
        private const string ResourceDictionaryName = "Desktop/DesktopResources.xaml";
        #endregion Variables

        #region Constructor
        public RealisticPCDesktop()
            : base(RealisticPCDesktop.ResourceDictionaryName)
        {
            InitializeComponent();
        }
        #endregion Constructor
    }
}
