/*
 * Displays a shade as a rectangle whose fill brush follows the shade kind. Setting ShadeType
 * raises a static change callback. The callback maps the new kind to a fixed brush resource key,
 * looks the brush up from this control and assigns it to the Device rectangle declared in the
 * markup. Several kinds share one brush, so different values can look identical.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticShadesControl.xaml
	/// </summary>
	public partial class RealisticShadesControl:RealisticControlBase
	{

#region  Constants

		private const String ResourceDictionaryName = "Shades/ShadesResources.xaml";

#endregion

#region Dependency Properties

 	    /// <summary>
 	    /// The default, None, has no case in the switch below, so a control whose ShadeType is
 	    /// never set keeps whatever Fill the markup gives Device. The callback fires only when the
 	    /// value actually changes, so assigning the same kind twice skips the lookup.
 	    /// </summary>
 	    public static readonly DependencyProperty ShadeTypeProperty = DependencyProperty.Register(
        "ShadeType",
        typeof(ShadeKits), typeof(RealisticShadesControl),
        new UIPropertyMetadata(ShadeKits.None, new PropertyChangedCallback(OnShadeTypeChanged)));

        /// <summary>
        /// Plain flag that defaults to false. It has no change callback, so setting it repaints
        /// nothing in this class.
        /// </summary>
        public static readonly DependencyProperty IsDefaultProperty = DependencyProperty.Register(
        "IsDefault",
        typeof(bool), typeof(RealisticShadesControl),
        new UIPropertyMetadata(false));

        public ShadeKits ShadeType
        {
            get { return (ShadeKits)GetValue(ShadeTypeProperty); }
            set { SetValue(ShadeTypeProperty, value); }
        }

        public bool IsDefault
        {
            get { return (bool)GetValue(IsDefaultProperty); }
            set { SetValue(IsDefaultProperty, value); }
        }

        /// <summary>
        /// Chooses the brush from the new value alone. Switching to None or to any kind without a
        /// case leaves the previous brush in place.
        /// </summary>
        private static void OnShadeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered with this type as owner.
            RealisticShadesControl control = (RealisticShadesControl)d;

            ShadeKits shadeType = (ShadeKits)e.NewValue;

            // FindResource searches this control's resources, then its ancestors', then the
            // application's, and throws when the key is found nowhere. A resource of another type
            // becomes a null Fill through the as cast, leaving the rectangle unpainted.
            switch (shadeType)
            {
                // Both roller kinds share one brush, so a FashionRollerShade draws exactly like a
                // RollerShade.
                case ShadeKits.RollerShade:
                case ShadeKits.FashionRollerShade:
                    {
                        control.Device.Fill = control.FindResource("RollerShade-DrawingBrush") as DrawingBrush;
						break;
                    }
                case ShadeKits.BlackoutRollerShade:
                    {
                        control.Device.Fill = control.FindResource("BlackoutShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
                // Both drapery kinds share the drape brush.
                case ShadeKits.Drapery:
                case ShadeKits.FashionDrapery:
                    {
                        control.Device.Fill = control.FindResource("DrapeShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case ShadeKits.ProjectionScreen:
                    {
                        control.Device.Fill = control.FindResource("ProjectionScreenShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case ShadeKits.SunScreen:
                    {
                        control.Device.Fill = control.FindResource("SunScreenShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
                // Triathlon variants use keys ending in -Triathlon before the brush suffix.
                case ShadeKits.TriathlonHoneycombShade:
                    {
                        control.Device.Fill = control.FindResource("HoneycombShade-Triathlon-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case ShadeKits.BottomUpShade:
                    {
                        control.Device.Fill = control.FindResource("BottomUpShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case ShadeKits.KirbeShade:
                    {
                        control.Device.Fill = control.FindResource("KirbeShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case ShadeKits.PleatedShade:
                    {
                        control.Device.Fill = control.FindResource("PleatedShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case ShadeKits.RomanShade:
                    {
                        control.Device.Fill = control.FindResource("RomanShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case ShadeKits.SkylightShade:
                    {
                        control.Device.Fill = control.FindResource("SkylightShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case ShadeKits.DoubleRollerShade:
                    {
                        control.Device.Fill = control.FindResource("DoubleRollerShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case ShadeKits.HorizontalSheerBlind:
                    {
                        control.Device.Fill = control.FindResource("HorizontalSheerBlind-DrawingBrush") as DrawingBrush;
                        break;
                    }
                // This kind draws with the triathlon roller key, not the plain roller key used in
                // the first case.
                case ShadeKits.MountaineerRollerShade:
                    {
                        control.Device.Fill = control.FindResource("RollerShade-Triathlon-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case ShadeKits.FashionHoneycombShade:
                    {
                        control.Device.Fill = control.FindResource("FashionHoneycombShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case ShadeKits.TriathlonHorizontalSheerBlind:
                    {
                        control.Device.Fill = control.FindResource("HorizontalSheerBlind-Triathlon-DrawingBrush") as DrawingBrush;
                        break;
                    }
                // This kind likewise maps to the triathlon skylight honeycomb key rather than the
                // plain skylight key.
                case ShadeKits.MountaineerSkylightShade:
                    {
                        control.Device.Fill = control.FindResource("SkylightHoneycombShade-Triathlon-DrawingBrush") as DrawingBrush;
                        break;
                    }
                // The key spells SawDust with a capital D. String resource keys match
                // case-sensitively, so the dictionary entry must use that exact spelling.
                case ShadeKits.SawDust:
                    {
                        control.Device.Fill = control.FindResource("SawDustShade-DrawingBrush") as DrawingBrush;
                        break;
                    }
            }            
        }
#endregion

#region CTOR
        /// <summary>
        /// The base constructor runs first with the dictionary path. InitializeComponent then
        /// creates Device, which the change callback writes to whenever ShadeType is set
        /// afterwards.
        /// </summary>
        public RealisticShadesControl()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
        #endregion
           
	}
}
