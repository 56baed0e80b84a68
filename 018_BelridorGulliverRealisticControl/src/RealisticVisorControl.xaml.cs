/*
 * Draws the visor-control transmitter as a rectangle with a selection highlight and has no
 * properties of its own; its constructor passes the visor-control resource dictionary path to
 * RealisticControlBase and then builds the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using Belridor.Gulliver.RealisticControls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// The transmitter representation for a visor control.
    /// </summary>
    public partial class RealisticVisorControl : RealisticControlBase
    {
        private const string ResourceDictionaryName = @"VisorControl/VisorControlResources.xaml";

        /// <summary>
        /// Construct a display object to represent a visor control programmable object.
        /// </summary>
        public RealisticVisorControl()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
    }
}
