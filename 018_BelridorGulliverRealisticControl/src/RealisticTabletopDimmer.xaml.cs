/*
 * Draws a tabletop dimmer whose power cord follows the CordColor brush. Each change runs
 * CordColorChanged, which hides both cord shapes through CollapseVisibility, shows exactly one and
 * passes the matching CordStates name to GoToState. The colour is matched by its text form, so
 * only one exact colour gives white and every other colour gives black.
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
    public partial class RealisticTabletopDimmer : RealisticControlBase
    {
        #region Member variables
        private const string ResourceDictionaryName = "TabletopDimmer/TabletopDimmerResources.xaml";
        #endregion

        public RealisticTabletopDimmer() : base( ResourceDictionaryName ) 
        { 
            this.InitializeComponent(); 
        }

        #region DependencyProperties
        /// <summary>
        /// Defaults to a black SolidColorBrush; WPF does not run the change callback for a default
        /// value, so the callback only fires once a different brush is set.
        /// </summary>
        public Brush CordColor
        {
            get { return (Brush)GetValue( CordColorProperty ); }
            set { SetValue( CordColorProperty, value ); }
        }

        // Using a DependencyProperty as the backing store for CordColor. 
        // This enables animation, styling, binding, etc... 
        public static readonly DependencyProperty CordColorProperty =
            DependencyProperty.Register( "CordColor", typeof( Brush ), typeof( RealisticTabletopDimmer ), new UIPropertyMetadata( new SolidColorBrush( Colors.Black ), ( d, e ) => CordColorChanged( d, e ) ) );
        #endregion

        private static void CordColorChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            RealisticTabletopDimmer device = d as RealisticTabletopDimmer;

            device.CollapseVisibility();
            // Color.ToString gives #AARRGGBB text, so Colors.Black reads as #FF000000; a colour
            // that differs in any channel, alpha included, reaches the default branch.
            switch( e.NewValue is SolidColorBrush ? ((SolidColorBrush)e.NewValue).Color.ToString() : string.Empty )
            {
                case "#FF000000":
                    device.Chord___Black.Visibility = Visibility.Visible;
                    device.GoToState( "Black" );
                    break;
                case "#FFE7E7E9":
                    device.Chord___White.Visibility = Visibility.Visible;
                    device.GoToState( "White" );
                    break;
                // Any unmatched colour shows the black cord and state, so the control never ends
                // with no cord visible.
                default:
                    device.Chord___Black.Visibility = Visibility.Visible;
                    device.GoToState( "Black" );
                    break;
            }
        }

        /// <summary>
        /// Hiding both first ensures the cord shown by a previous change does not stay visible next
        /// to the new one.
        /// </summary>
        private void CollapseVisibility()
        {
            this.Chord___Black.Visibility = Visibility.Collapsed;
            this.Chord___White.Visibility = Visibility.Collapsed;
        }
    }
}
