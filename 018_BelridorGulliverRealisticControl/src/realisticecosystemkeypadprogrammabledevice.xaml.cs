/*
 * Draws an EcoSystem keypad and, during programming, labels which buttons to press. Setting
 * ButtonKit swaps the keypad's drawing brush and moves the highlight path and the hand for a
 * one-button or four-button kit, then rebuilds the labels. Toggling IsShowZoneProgrammingTarget
 * rebuilds only the labels. Both routes end in SetupProgrammingTargetAnnotation, which reads
 * ButtonKit and IsShowZoneProgrammingTarget from the control, so it has to run after ButtonKit
 * holds its new value, as it does inside the change callback. The named parts it changes come from
 * the XAML, so InitializeComponent must have run first.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticEcoSystemKeypadProgrammableDevice
    {
        /// <summary>
        /// Defaults to None. WPF calls ButtonKitChanged only when the value actually changes, so a
        /// control left at None never gets a kit brush, and AffectsRender asks for a redraw on each
        /// change.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register(
            nameof(ButtonKit),
            typeof(ModelAppearanceType.EcoSystemButtonKits),
            typeof(RealisticEcoSystemKeypadProgrammableDevice),
            new FrameworkPropertyMetadata(
                ModelAppearanceType.EcoSystemButtonKits.None,
                FrameworkPropertyMetadataOptions.AffectsRender,
                ButtonKitChanged));

        public ModelAppearanceType.EcoSystemButtonKits ButtonKit
        {
            get => (ModelAppearanceType.EcoSystemButtonKits)this.GetValue(ButtonKitProperty);
            set => this.SetValue(ButtonKitProperty, value);
        }

        /// <summary>
        /// Applies the kit's look in place. Each branch overwrites only what it sets, so any value
        /// a case skips keeps whatever an earlier kit left there.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var csd = (RealisticEcoSystemKeypadProgrammableDevice)d;
            switch ((ModelAppearanceType.EcoSystemButtonKits)e.NewValue)
            {
                // None changes nothing, so the last kit's brush, margins and labels stay on screen
                // after switching back to None.
                case ModelAppearanceType.EcoSystemButtonKits.None:
                    break;

                case ModelAppearanceType.EcoSystemButtonKits.Four:
                    // FindResource throws when no resource has this key, while the as cast turns a
                    // resource of another type into a null fill.
                    csd.Device.Fill = csd.FindResource("CC-4BRLIR-DrawingBrush") as DrawingBrush;

                    csd.path.Margin = new Thickness(9.348, 39.257, 12.884, 0);
                    csd.path.Height = 25.887;
                    csd.Hand.Margin = new Thickness(0, 49.185, 0, 0);
                    // Labels are rebuilt last because the setup reads csd.ButtonKit to choose its
                    // layout, and inside this callback that property already holds the new kit.
                    SetupProgrammingTargetAnnotation(csd);

                    break;

                case ModelAppearanceType.EcoSystemButtonKits.One:
                    csd.Device.Fill = csd.FindResource("CC-1BRLIR-DrawingBrush") as DrawingBrush;

                    // Only margins change for one button. Because no Height is set here, the path
                    // keeps the 25.887 Height given by an earlier Four kit after a switch from
                    // Four to One.
                    csd.path.Margin = new Thickness(9.348, 4.147, 12.884, 7.262);
                    csd.Hand.Margin = new Thickness(0, 0, -6.733, -15.285);
                    SetupProgrammingTargetAnnotation(csd);
                    break;
            }
        }

        /// <summary>
        /// Defaults to a white brush, and WPF shares this one default instance among every control
        /// that has not set its own.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register(
            nameof(ButtonKitColor),
            typeof(Brush),
            typeof(RealisticEcoSystemKeypadProgrammableDevice),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        public Brush ButtonKitColor
        {
            get => (Brush)this.GetValue(ButtonKitColorProperty);
            set => this.SetValue(ButtonKitColorProperty, value);
        }

        public RealisticEcoSystemKeypadProgrammableDevice()
            => this.InitializeComponent();

        /// <summary>
        /// The null-forgiving mark on the callback only quiets nullable analysis. Any change, to
        /// true or to false, rebuilds the labels through the callback below.
        /// </summary>
        public static readonly DependencyProperty IsShowZoneProgrammingTargetProperty = DependencyProperty.Register(
            nameof(IsShowZoneProgrammingTarget),
            typeof(bool),
            typeof(RealisticEcoSystemKeypadProgrammableDevice),
            new UIPropertyMetadata(false, IsShowZoneProgrammingTargetChanged!));

        public bool IsShowZoneProgrammingTarget
        {
            get => (bool)this.GetValue(IsShowZoneProgrammingTargetProperty);
            set => this.SetValue(IsShowZoneProgrammingTargetProperty, value);
        }

        /// <summary>
        /// Rebuilds the labels for the current kit. With the One kit the flag has no effect, since
        /// only the Four branch reads it.
        /// </summary>
        private static void IsShowZoneProgrammingTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var csd = (RealisticEcoSystemKeypadProgrammableDevice)d;
            SetupProgrammingTargetAnnotation(csd);
        }

        /// <summary>
        /// Builds new TextBlocks on every call and assigns them as the target contents, replacing
        /// earlier ones instead of editing them, so the locations it touches hold no stale text.
        /// </summary>
        private static void SetupProgrammingTargetAnnotation(RealisticEcoSystemKeypadProgrammableDevice csd)
        {
            // The grid stays collapsed while contents are swapped and is shown again at the end on
            // every path, including None, where it shows whatever the locations already held.
            csd.ProgrammingTargetGrid.Visibility = Visibility.Collapsed;
            var view = new TextBlock();
            // Every label uses 12-point Arial, and the Four branch copies these settings to its
            // five extra blocks.
            double defaultTextBlockFontSize = 12;

            FontFamily defaultTextBlockFontFamily = new("Arial");
            view.FontFamily = defaultTextBlockFontFamily;
            view.FontSize = defaultTextBlockFontSize;
            switch (csd.ButtonKit)
            {
                case ModelAppearanceType.EcoSystemButtonKits.One:
                    view.TextWrapping = TextWrapping.Wrap;
                    // One kit gets a single wrapped label at TargetLocation1, while locations 2 to
                    // 6 are collapsed.
                    view.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PressImproGetIdleStateLabel);
                    csd.TargetLocation1.Content = view;
                    csd.TargetLocation1.Visibility = Visibility.Visible;
                    csd.TargetLocation1.Margin = new Thickness(20, 70, 0, 0);
                    csd.TargetLocation2.Visibility = Visibility.Collapsed;
                    csd.TargetLocation3.Visibility = Visibility.Collapsed;
                    csd.TargetLocation4.Visibility = Visibility.Collapsed;
                    csd.TargetLocation5.Visibility = Visibility.Collapsed;
                    csd.TargetLocation6.Visibility = Visibility.Collapsed;
                    break;

                case ModelAppearanceType.EcoSystemButtonKits.Four:
                    var t1View = new TextBlock();
                    var t2View = new TextBlock();
                    var t3View = new TextBlock();
                    var t4View = new TextBlock();
                    var t5View = new TextBlock();
                    t4View.FontFamily = t5View.FontFamily = t3View.FontFamily = t2View.FontFamily = t1View.FontFamily = defaultTextBlockFontFamily;
                    t4View.FontSize = t5View.FontSize = t3View.FontSize = t2View.FontSize = t1View.FontSize = defaultTextBlockFontSize;

                    // With the Four kit, TargetLocation1 always shows the button-1-programmed
                    // text, whatever the flag.
                    view.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgrammingKeypadButton1Programmed);
                    csd.TargetLocation1.Content = view;
                    csd.TargetLocation1.Visibility = Visibility.Visible;
                    csd.TargetLocation1.Margin = new Thickness(20, 17, 0, 0);
                    // The next five blocks follow one pattern, shifted one place: block tN goes to
                    // TargetLocation N+1 and shows the button N programmed text when the flag is
                    // true, otherwise the alternative key. For example, t2View lands in
                    // TargetLocation3 showing either ProgrammingKeypadButton2Programmed or
                    // NoButtonProgrammingAbilityProgrammingButton3.
                    if (csd.IsShowZoneProgrammingTarget)
                    {
                        t1View.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgrammingKeypadButton1Programmed);
                    }
                    else
                    {
                        t1View.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoButtonProgrammingAbilityProgrammingButton2);
                    }

                    csd.TargetLocation2.Content = t1View;
                    csd.TargetLocation2.Visibility = Visibility.Visible;

                    if (csd.IsShowZoneProgrammingTarget)
                    {
                        t2View.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgrammingKeypadButton2Programmed);
                    }
                    else
                    {
                        t2View.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoButtonProgrammingAbilityProgrammingButton3);
                    }

                    csd.TargetLocation3.Content = t2View;
                    csd.TargetLocation3.Visibility = Visibility.Visible;

                    if (csd.IsShowZoneProgrammingTarget)
                    {
                        t3View.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgrammingKeypadButton3Programmed);
                    }
                    else
                    {
                        t3View.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoButtonProgrammingAbilityProgrammingButton4);
                    }

                    csd.TargetLocation4.Content = t3View;
                    csd.TargetLocation4.Visibility = Visibility.Visible;

                    if (csd.IsShowZoneProgrammingTarget)
                    {
                        t4View.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgrammingKeypadButton4Programmed);
                    }
                    else
                    {
                        t4View.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoButtonProgrammingAbilityProgrammingButton5);
                    }

                    csd.TargetLocation5.Content = t4View;
                    csd.TargetLocation5.Visibility = Visibility.Visible;

                    if (csd.IsShowZoneProgrammingTarget)
                    {
                        t5View.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgrammingKeypadButton5Programmed);
                    }
                    else
                    {
                        // The last alternative is the area-name text, not a sixth button text.
                        t5View.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoButtonProgrammingAbilityNameOfArea);
                    }

                    csd.TargetLocation6.Content = t5View;
                    csd.TargetLocation6.Visibility = Visibility.Visible;

                    break;
            }

            csd.ProgrammingTargetGrid.Visibility = Visibility.Visible;
        }
    }
}
