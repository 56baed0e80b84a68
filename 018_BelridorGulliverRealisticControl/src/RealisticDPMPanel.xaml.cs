/*
 * Shows a DPM panel whose artwork depends on the enclosure type. Setting EnclosureType runs a
 * callback that looks up one of two drawing brushes by key and assigns it as the Fill of the
 * DPMPanel rectangle from the layout. The constructor hands the base class the panel's resource
 * file path and builds the layout before any callback can reach DPMPanel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Realistic Control for the DPMPanel.
    /// </summary>
    public partial class RealisticDPMPanel : RealisticControlBase
    {
        /// <summary>
        /// Dependency Properties            
        /// </summary>
        public static readonly DependencyProperty EnclosureTypeProperty =
                              DependencyProperty.Register("EnclosureType",
                              typeof(EnclosureType),
                              typeof(RealisticDPMPanel),
                              new UIPropertyMetadata(default(EnclosureType), new PropertyChangedCallback(EnclosureTypeChanged)));

        /// <summary>
        /// The default enum value never triggers the callback, because WPF raises property-changed
        /// callbacks only on a real change. Until the value changes, the rectangle keeps whatever
        /// fill the layout gives it.
        /// </summary>
        public EnclosureType EnclosureType
        {
            get { return (EnclosureType)GetValue(EnclosureTypeProperty); }
            set { SetValue(EnclosureTypeProperty, value); }
        }

        private static void EnclosureTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticDPMPanel dpmPanel = ((RealisticDPMPanel)(d));
            // Enum values other than the two cases leave the current Fill as it is.
            switch ((EnclosureType)e.NewValue)
            {
                // FindResource throws if the key cannot be found from this control up through the
                // application resources. It also throws if the resource is not a DrawingBrush,
                // because this is a direct cast.
                case EnclosureType.MyRoomHoms:
                    ((Shape)dpmPanel.DPMPanel).Fill = ((DrawingBrush)dpmPanel.FindResource("DPMMyroom"));
                    break;
                // This case follows the same lookup rules as the one above, using the third-party
                // artwork key.
                case EnclosureType.ThirdPartyEnclosure:
                    ((Shape)dpmPanel.DPMPanel).Fill = ((DrawingBrush)dpmPanel.FindResource("ThirdPartyDPMMyRoom"));
                    break;
            }
        }

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RealisticDPMPanel() : base("myRoomPanel/RealisticDPMPanelResources.xaml")
        {
            this.InitializeComponent();
        }

        #endregion Constructor
    }
}
