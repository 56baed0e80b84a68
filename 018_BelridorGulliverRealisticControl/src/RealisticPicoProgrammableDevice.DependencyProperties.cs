/*
 * Declares, for the partial remote-drawing class, the dependency properties that set its shade,
 * colour name, engraving brushes, model kit and programming-target display. Six of them register a
 * static change callback, so assigning a value through a binding, style or code runs that handler
 * with the old and new values. The two engraving brushes have no callback, so they affect only
 * what reads them.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// This control defines the Pico Programmable Device
    /// </summary>
    public partial class RealisticPicoProgrammableDevice : RealisticProgrammableDevice
    {
        
        /// <summary>
        /// Defaults to true, so a control that never sets this is treated as the light variant. WPF
        /// calls the callback only when the effective value actually changes.
        /// </summary>
        public static readonly DependencyProperty IsLightPicoProperty = DependencyProperty.Register("IsLightPico", typeof(bool), typeof(RealisticPicoProgrammableDevice), new UIPropertyMetadata(true, new PropertyChangedCallback(IsLightPicoChanged)));

        /// <summary>
        /// The colour is held as a string rather than a Brush, so whatever consumes it must turn
        /// the text into a visual.
        /// </summary>
        public static readonly DependencyProperty PicoColorProperty = DependencyProperty.Register("PicoColor", typeof(String), typeof(RealisticPicoProgrammableDevice), new UIPropertyMetadata("", new PropertyChangedCallback(PicoColorChanged)));

        /// <summary>
        /// Both engraving brushes default to black at alpha 192 of 255, about 75 percent opaque.
        /// This single brush object is the default for every instance that sets no value of its
        /// own.
        /// </summary>
        public static readonly DependencyProperty PicoEngravingColor1Property = DependencyProperty.Register("PicoEngravingColor1", typeof(Brush), typeof(RealisticPicoProgrammableDevice), new UIPropertyMetadata(new SolidColorBrush(Color.FromArgb(192, 0, 0, 0))));

        public static readonly DependencyProperty PicoEngravingColor2Property = DependencyProperty.Register("PicoEngravingColor2", typeof(Brush), typeof(RealisticPicoProgrammableDevice), new UIPropertyMetadata(new SolidColorBrush(Color.FromArgb(192, 0, 0, 0))));

        /// <summary>
        /// A control that never sets a kit is treated as GWP, and any later change runs
        /// PicoTypeChanged.
        /// </summary>
        public static readonly DependencyProperty PicoTypeProperty = DependencyProperty.Register("PicoType", typeof(ModelAppearanceType.PicoKits), typeof(RealisticPicoProgrammableDevice), new UIPropertyMetadata(ModelAppearanceType.PicoKits.GWP, new PropertyChangedCallback(PicoTypeChanged)));

        /// <summary>
        /// This flag and the zone flag below are independent and both default to false, so no
        /// targets are marked until a caller turns one on.
        /// </summary>
        public static readonly DependencyProperty IsShowProgrammingTargetProperty = DependencyProperty.Register("IsShowProgrammingTarget", typeof(bool), typeof(RealisticPicoProgrammableDevice), new UIPropertyMetadata(false, new PropertyChangedCallback(IsShowProgrammingTargetChanged)));

        public static readonly DependencyProperty IsShowZoneProgrammingTargetProperty = DependencyProperty.Register("IsShowZoneProgrammingTarget", typeof(bool), typeof(RealisticPicoProgrammableDevice), new UIPropertyMetadata(false, new PropertyChangedCallback(IsShowZoneProgrammingTargetChanged)));

        /// <summary>
        /// Defaults to false, so custom engraving is off unless a caller enables it.
        /// </summary>
        public static readonly DependencyProperty IsCustomEngravingSupportedProperty = DependencyProperty.Register("IsCustomEngravingSupported", typeof(bool), typeof(RealisticPicoProgrammableDevice), new UIPropertyMetadata(false, new PropertyChangedCallback(IsCustomEngravingSupportedTargetChanged)));
    }
}
