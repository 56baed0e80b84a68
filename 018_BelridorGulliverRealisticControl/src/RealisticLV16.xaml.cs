/*
 * Shows the LV16 picture. It gives the base class the path of its resource file and then builds an
 * otherwise empty layout grid.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Realistic Control for RealisticLV16.
    /// </summary>
    public partial class RealisticLV16 : RealisticControlBase
    {
        #region Constructor and Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RealisticLV16() : base("myRoomLV16/RealisticLV16resources.xaml")
        {
            this.InitializeComponent();
        }

        #endregion Constructor and Destructor
    }
}
