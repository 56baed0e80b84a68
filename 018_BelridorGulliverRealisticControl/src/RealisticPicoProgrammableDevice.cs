/*
 * Exposes the remote's appearance settings as WPF dependency properties, each with a static change
 * callback that casts the sender back to this control and reruns only the setup steps that setting
 * affects. A model change rebuilds the most: it hides engraving locations and programmable
 * buttons, then sets up drawing brushes, engraving locations, engravings, LEDs and programmable
 * buttons in that order. Colour and light/dark changes collapse and rebuild the buttons, and the
 * light/dark change also redoes the engravings. Both programming-target flags lead into the same
 * annotation setup.
 */
#nullable disable
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPicoProgrammableDevice : RealisticProgrammableDevice
    {
        private const string ResourceDictionaryName = "Pico/PicoResources.xaml";

        public bool IsLightPico
        {
            get { return (bool)GetValue(IsLightPicoProperty); }
            set { SetValue(IsLightPicoProperty, value); }
        }

        /// <summary>
        /// Runs the same collapse-then-update button sequence as a colour change and then reapplies
        /// engravings, so a light/dark switch refreshes engravings while a colour change leaves
        /// them as they are.
        /// </summary>
        private static void IsLightPicoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast assumes the callback is only ever raised on this control type; any other
            // sender would throw an InvalidCastException.
            RealisticPicoProgrammableDevice picoDevice = (RealisticPicoProgrammableDevice)d;
            picoDevice.CollapseButtons();
            UpdateButtons(picoDevice);
            SetupEngravings(picoDevice);
        }

        public string PicoColor
        {
            get { return (string)GetValue(PicoColorProperty); }
            set { SetValue(PicoColorProperty, value); }
        }

        private static void PicoColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPicoProgrammableDevice picoDevice = (RealisticPicoProgrammableDevice)d;
            // Buttons are collapsed before UpdateButtons runs, so the update starts from hidden
            // buttons rather than from those shown for the previous colour.
            picoDevice.CollapseButtons();
            UpdateButtons(picoDevice);
        }

        public Brush PicoEngravingColor1
        {
            get { return (Brush)GetValue(PicoEngravingColor1Property); }
            set { SetValue(PicoEngravingColor1Property, value); }
        }

        public Brush PicoEngravingColor2
        {
            get { return (Brush)GetValue(PicoEngravingColor2Property); }
            set { SetValue(PicoEngravingColor2Property, value); }
        }

        public ModelAppearanceType.PicoKits PicoType
        {
            get { return (ModelAppearanceType.PicoKits)GetValue(PicoTypeProperty); }
            set { SetValue(PicoTypeProperty, value); }
        }

        public bool IsShowProgrammingTarget
        {
            get { return (bool)GetValue(IsShowProgrammingTargetProperty); }
            set { SetValue(IsShowProgrammingTargetProperty, value); }
        }

        private static void IsShowProgrammingTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPicoProgrammableDevice picoDevice = (RealisticPicoProgrammableDevice)d;
            SetupProgrammingTargetAnnotation(picoDevice);
        }

        public bool IsShowZoneProgrammingTarget
        {
            get { return (bool)GetValue(IsShowZoneProgrammingTargetProperty); }
            set { SetValue(IsShowZoneProgrammingTargetProperty, value); }
        }

        public bool IsCustomEngravingSupported
        {
            get { return (bool)GetValue(IsCustomEngravingSupportedProperty); }
            set { SetValue(IsCustomEngravingSupportedProperty, value); }
        }

        private static void IsShowZoneProgrammingTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Forwards to the general target handler, so toggling either target flag reruns the
            // same annotation setup.
            IsShowProgrammingTargetChanged(d, e);
        }

        private static void IsCustomEngravingSupportedTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void PicoTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPicoProgrammableDevice picoDevice = (RealisticPicoProgrammableDevice)d;
            // Hiding comes before every setup step, so the steps that follow start from collapsed
            // engraving locations and buttons instead of those left by the previous model.
            CollapseAllEngravingLocations(picoDevice);
            CollapseAllProgrammableButtons(picoDevice);
            SetupDrawingBrushes(picoDevice);
            SetupEngravingLocations(picoDevice);
            SetupEngravings(picoDevice);
            SetupLeds(picoDevice);
            SetupProgrammableButtons(picoDevice);
        }
    }
}
