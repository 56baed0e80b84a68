/*
 * Shell for a custom-device picture whose outline comes entirely from its XAML.
 */
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticCustomDevice.xaml
    /// </summary>
    public partial class RealisticCustomDevice : RealisticControlBase
    {
        /// <summary>
        /// Unlike the other realistic controls, it calls the base constructor without a resource
        /// dictionary path.
        /// </summary>
        public RealisticCustomDevice()
        {
            InitializeComponent();
        }
    }
}
