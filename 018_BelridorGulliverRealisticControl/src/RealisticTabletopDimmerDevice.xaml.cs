/*
 * Shows the device form of the tabletop dimmer, driving its BlackCord and WhiteCord elements from
 * a CordColor brush. When the brush changes, CordColorChanged collapses both cords, then makes one
 * visible and requests the Black or White visual state so the cord and the rest of the template
 * stay in step. It shares its resource dictionary path with the other tabletop dimmer controls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState( Name = "Black", GroupName = "CordStates" )]
    [TemplateVisualState( Name = "White", GroupName = "CordStates" )]
    public partial class RealisticTabletopDimmerDevice : RealisticControlBase
    {
        #region Member variables
        private const string ResourceDictionaryName = "TabletopDimmer/TabletopDimmerResources.xaml";
        #endregion

        /// <summary>
        /// The dictionary path goes to the base constructor before InitializeComponent creates the
        /// named cord elements that the callback uses.
        /// </summary>
        public RealisticTabletopDimmerDevice() : base( ResourceDictionaryName ) 
        { 
            this.InitializeComponent(); 
        }

        #region DependencyProperties
        /// <summary>
        /// A brush other than the default must be set before the callback runs; the default black
        /// brush alone never triggers it.
        /// </summary>
        public Brush CordColor
        {
            get { return (Brush)GetValue( CordColorProperty ); }
            set { SetValue( CordColorProperty, value ); }
        }

        // Using a DependencyProperty as the backing store for CordColor. 
        // This enables animation, styling, binding, etc... 
        public static readonly DependencyProperty CordColorProperty =
            DependencyProperty.Register( "CordColor", typeof( Brush ), typeof( RealisticTabletopDimmerDevice ), new UIPropertyMetadata( new SolidColorBrush( Colors.Black ), ( d, e ) => CordColorChanged( d, e ) ) );
        #endregion

        private static void CordColorChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            RealisticTabletopDimmerDevice device = d as RealisticTabletopDimmerDevice;

            device.CollapseVisibility();
            // The colour's #AARRGGBB text is compared exactly, so a brush with the same colour but
            // a different alpha does not count as a match.
            switch( e.NewValue is SolidColorBrush ? ((SolidColorBrush)e.NewValue).Color.ToString() : string.Empty )
            {
                case "#FF000000":
                    device.BlackCord.Visibility = Visibility.Visible;
                    device.GoToState( "Black" );
                    break;
                // This exact colour text is the only value that selects the white cord and the
                // White state.
                case "#FFE7E7E9":
                    device.WhiteCord.Visibility = Visibility.Visible;
                    device.GoToState( "White" );
                    break;
                // All other colours fall back to black, matching the default value of the
                // property.
                default:
                    device.BlackCord.Visibility = Visibility.Visible;
                    device.GoToState( "Black" );
                    break;
            }
        }

        /// <summary>
        /// Clears both cords so that after each change exactly one is visible.
        /// </summary>
        private void CollapseVisibility()
        {
            this.BlackCord.Visibility = Visibility.Collapsed;
            this.WhiteCord.Visibility = Visibility.Collapsed;
        }
    }
}
