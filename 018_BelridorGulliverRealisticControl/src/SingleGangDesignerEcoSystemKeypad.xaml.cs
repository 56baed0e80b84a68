/*
 * Draws a single-gang keypad whose button artwork and faceplate finish follow two settings. A
 * change to the ButtonKit dependency property runs a static callback that swaps the drawing brush
 * painting the Device shape. A change to Finish arrives through the PropertyChanged event and
 * swaps the image shown by FinishContentPresenter. Both paths look up brushes and images by key
 * with FindResource, so every key used here must be reachable from the control's resources. Both
 * also write to named parts, which exist only after InitializeComponent has run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// The keypad with a 1BRLIR or 4BRLIR button kit
    /// </summary>
    [TemplateVisualState(GroupName = "ActivationStates", Name = "NoActivationHintsState")]
    [TemplateVisualState(GroupName = "ActivationStates", Name = "ShowActivationHintsState")]
    public partial class SingleGangDesignerEcoSystemKeypad : RealisticControlBase
    {
        /// <summary>
        /// The name of the resource file containing the resources for this
        /// specific custom control.
        /// Note: the resource file needs to be properly marked as "Resource"
        /// under its Build Action property in Visual Studio.
        /// </summary>
        private static readonly string ResourceDictionaryName = "SingleGangDesigner/SingleGangDesignerResources.xaml";


        /// <summary>
        /// Selects which button-kit drawing paints the Device shape; setting it runs
        /// ButtonKitChanged.
        /// </summary>
        public EcoSystemButtonKits ButtonKit
        {
            get { return (EcoSystemButtonKits)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        /// <summary>
        /// Registered with AffectsRender so a new kit also invalidates rendering. WPF raises no
        /// change callback for the default value, so the Device fill stays as the markup sets it
        /// until ButtonKit is first given a different value.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty =
            DependencyProperty.Register("ButtonKit", typeof(EcoSystemButtonKits), typeof(SingleGangDesignerEcoSystemKeypad),
                new FrameworkPropertyMetadata(default(EcoSystemButtonKits),
                                              FrameworkPropertyMetadataOptions.AffectsRender,
                                              new PropertyChangedCallback(ButtonKitChanged)));

        /// <summary>
        /// Static because WPF calls it for any instance; d is cast to this keypad type, the type
        /// the property is registered on.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = (SingleGangDesignerEcoSystemKeypad)d;

            // FourButton paints the 1BRLIR brush and SixButton paints the 4BRLIR brush; any other
            // kit value leaves the previous fill in place. FindResource throws if a key cannot be
            // found, and the as-cast yields null, clearing the fill, when the resource is not a
            // DrawingBrush.
            switch ((EcoSystemButtonKits)e.NewValue)
            {
                case EcoSystemButtonKits.FourButton:
                    obj.Device.Fill = obj.FindResource("CC-1BRLIR-DrawingBrush") as DrawingBrush;
                    break;
                case EcoSystemButtonKits.SixButton:
                    obj.Device.Fill = obj.FindResource("CC-4BRLIR-DrawingBrush") as DrawingBrush;
                    break;
            }

        }

        /// <summary>
        /// Brush for the button kit, white by default.
        /// </summary>
        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// The default SolidColorBrush is created once and shared by every instance that keeps the
        /// default value.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(SingleGangDesignerEcoSystemKeypad),
                                        new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Engraving text keyed by an int; the default is null. Adding to or changing entries in
        /// the same dictionary raises no property change; only assigning a new dictionary does.
        /// </summary>
        public Dictionary<int, string> KeypadButtonEngravings
        {
            get { return (Dictionary<int, string>)GetValue(KeypadButtonEngravingsProperty); }
            set { SetValue(KeypadButtonEngravingsProperty, value); }
        }

        public static readonly DependencyProperty KeypadButtonEngravingsProperty =
            DependencyProperty.Register("KeypadButtonEngravings", typeof(Dictionary<int, string>), typeof(SingleGangDesignerEcoSystemKeypad),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Hands the resource dictionary name to the base before the visual tree is built.
        /// </summary>
        public SingleGangDesignerEcoSystemKeypad()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
            // Subscribed after InitializeComponent so the handler can rely on
            // FinishContentPresenter, a part created by the markup.
            this.PropertyChanged += new PropertyChangedEventHandler(SingleGangDesignerEcoSystemKeypad_PropertyChanged);

        }

        private void ResetFinish()
        {
        }

        /// <summary>
        /// Handles only the "Finish" notification; other property names fall through without
        /// effect.
        /// </summary>
        private void SingleGangDesignerEcoSystemKeypad_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Finish")
            {
                // Each finish maps to one image resource, and None clears the presenter so no
                // finish overlay is drawn; a ColorFinish value not listed keeps the previous
                // image. For example, switching from Stone to None sets Content to null, and
                // switching from None to Matte loads the matte image again.
                switch (Finish)
                {
                    case ColorFinish.Matte:
                        FinishContentPresenter.Content = FindResource("1-Designer-MatteFinishImage") as Image;
                        break;
                    case ColorFinish.None:
                        FinishContentPresenter.Content = null;
                        break;
                    case ColorFinish.Stone:
                        FinishContentPresenter.Content = FindResource("1-Designer-StoneFinishImage") as Image;
                        break;
                    case ColorFinish.BrightMetal:
                        FinishContentPresenter.Content = FindResource("1-Designer-BrightMetalFinishImage") as Image;
                        break;
                    case ColorFinish.SatinMetal:
                        FinishContentPresenter.Content = FindResource("1-Designer-SatinMetalFinishImage") as Image;
                        break;
                    case ColorFinish.AntiqueMetal:
                        FinishContentPresenter.Content = FindResource("1-Designer-AntiqueMetalFinishImage") as Image;
                        break;
                    case ColorFinish.AnodizedAluminum:
                        FinishContentPresenter.Content = FindResource("1-Designer-AnodizedAluminumFinishImage") as Image;
                        break;
                    case ColorFinish.BrushedStainlessSteel:
                        FinishContentPresenter.Content = FindResource("1-Designer-StainlessSteelFinishImage") as Image;
                        break;
                }
            }
        }


    }

}
