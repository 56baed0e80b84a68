/*
 * Draws a wire landing board as a fixed picture with a selection highlight; the constructor only
 * passes the wire-landing-board resource dictionary path to RealisticControlBase and builds the
 * markup.
 */
using System.Windows;
using Belridor.Gulliver.RealisticControls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticWireLandingBoard.xaml
    /// </summary>
    public partial class RealisticWireLandingBoard : RealisticControlBase
    {
        private const string ResourceDictionaryName = @"WireLandingBoard/WireLandingBoardResources.xaml";

        /// <summary>
        /// Construct a display object to represent a wire landing board.
        /// </summary>
        public RealisticWireLandingBoard()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
    }
}
