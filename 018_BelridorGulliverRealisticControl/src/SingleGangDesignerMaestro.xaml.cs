/*
 * Draws a single-gang Maestro dimmer faceplate whose insert artwork, plate shape and finish follow
 * three settings. Changing Insert runs a static callback that resets the Device margin and then
 * paints Device with the drawing brush for the chosen kit; two kits override that margin. A
 * faceplate-system change reaches the SetPropertiesForArchitecturalModel override, which squares
 * or rounds the colour rectangle and hides or shows Plate. Finish changes arrive through
 * PropertyChanged and swap the image in FinishContentPresenter. All artwork comes from
 * FindResource lookups on keys that must be reachable from this control.
 */
using System;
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
    /// One faceplate. 
    /// </summary>
    [TemplateVisualState(GroupName = "ActivationStates", Name = "NoActivationHintsState")]
    [TemplateVisualState(GroupName = "ActivationStates", Name = "ShowActivationHintsState")]
    public partial class SingleGangDesignerMaestro : RealisticControlBase
    {
        /// <summary>
        /// The name of the resource file containing the resources for this
        /// specific custom control.
        /// Note: the resource file needs to be properly marked as "Resource"
        /// under its Build Action property in Visual Studio.
        /// </summary>
        private static readonly string ResourceDictionaryName = "SingleGangDesigner/SingleGangDesignerResources.xaml";

        /// <summary>
        /// Casts e.NewValue to FaceplateSystem, so it must only receive faceplate-system changes.
        /// Each branch sets both radii and the Plate visibility, so repeated switches always leave
        /// the rectangle shape and the plate in agreement.
        /// </summary>
        protected override void SetPropertiesForArchitecturalModel(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = (SingleGangDesignerMaestro) d;
            if (((FaceplateSystem) e.NewValue).IsArchitecturalFaceplateSystem())
            {
                // Zero radii give square corners on the colour rectangle, and the plate artwork is
                // collapsed.
                obj.FaceplateColorRectangle.RadiusX = 0;
                obj.FaceplateColorRectangle.RadiusY = 0;
                obj.Plate.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The X and Y radii differ, so the corners are elliptical rather than circular.
                obj.FaceplateColorRectangle.RadiusX = 17.4;
                obj.FaceplateColorRectangle.RadiusY = 14.4;
                obj.Plate.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Chooses the insert artwork; Blank by default, which draws no device.
        /// </summary>
        public MaestroColorChangeKits Insert
        {
            get { return (MaestroColorChangeKits)GetValue(InsertProperty); }
            set { SetValue(InsertProperty, value); }
        }

        /// <summary>
        /// WPF raises no callback for the default value, so a new control keeps the markup's Device
        /// fill and margin until Insert first changes from Blank.
        /// </summary>
        public static readonly DependencyProperty InsertProperty =
            DependencyProperty.Register("Insert", typeof(MaestroColorChangeKits), typeof(SingleGangDesignerMaestro),
                                        new UIPropertyMetadata(MaestroColorChangeKits.Blank, InsertChanged));

        /// <summary>
        /// d is the control whose Insert changed; the static form lets one callback serve every
        /// instance.
        /// </summary>
        private static void InsertChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = (SingleGangDesignerMaestro)d;
            // Restores the standard margin first so a margin set for DualDimmerTimerControl or
            // CountdownTimer does not linger. For example, going from CountdownTimer, margin
            // (-3,0,6,0), to OneLEDCreative puts back (66.947,73.759,64.602,69.397) before the new
            // brush is applied.
            obj.Device.Margin = new Thickness(66.947,73.759,64.602,69.397);
            // Kits not listed keep the previous fill but still get the reset margin. FindResource
            // throws on a missing key, and the as-cast gives null for a resource that is not a
            // DrawingBrush.
            switch ((MaestroColorChangeKits)e.NewValue)
            {
                case MaestroColorChangeKits.Blank:
                    // A null fill leaves the device area transparent so only the faceplate shows.
                    obj.Device.Fill = null;
                    break;
                case MaestroColorChangeKits.DimmerWithLEDsAndRocker:
                    obj.Device.Fill = obj.FindResource("MaestroDimmerWithLEDsAndRockerDrawingBrush") as DrawingBrush;
                    break;
                case MaestroColorChangeKits.OneLEDCreative:
                    obj.Device.Fill = obj.FindResource("MaestroOneLEDDrawingBrush") as DrawingBrush;
                    break;
                case MaestroColorChangeKits.FanSpeedControl:
                    obj.Device.Fill = obj.FindResource("MaestroFanSpeedControlDrawingBrush") as DrawingBrush;
                    break;
                case MaestroColorChangeKits.DimmerWithLEDsAndRockerIR:
                    obj.Device.Fill = obj.FindResource("MaestroIRDrawingBrush") as DrawingBrush;
                    break;
                case MaestroColorChangeKits.DimmerWithLEDsAndRockerDualZone:
                    obj.Device.Fill = obj.FindResource("MaestroDualZoneDrawingBrush") as DrawingBrush;
                    break;
                case MaestroColorChangeKits.DimmerWithLEDsAndRockerIRDualZone:
                    obj.Device.Fill = obj.FindResource("MaestroDualZoneIRDrawingBrush") as DrawingBrush;
                    break;
                case MaestroColorChangeKits.DimmerRockerOnly:
                    obj.Device.Fill = obj.FindResource("MaestroDimmerRockerOnlyDrawingBrush") as DrawingBrush;
                    break;
                case MaestroColorChangeKits.DimmerPaddleOnly:
                    obj.Device.Fill = obj.FindResource("MaestroDimmerPaddleOnlyDrawingBrush") as DrawingBrush;
                    break;
                case MaestroColorChangeKits.DualDimmerSwitch:
                    obj.Device.Fill = obj.FindResource("MaestroDualDimmerSwitchDrawingBrush") as DrawingBrush;
                    break;
                case MaestroColorChangeKits.DualLightFanDimmer:
                    obj.Device.Fill = obj.FindResource("MaestroDualLightFanDimmerDrawingBrush") as DrawingBrush;
                    break;
                case MaestroColorChangeKits.DualLightFanRemoteDimmer:
                    obj.Device.Fill = obj.FindResource("MaestroDualLightFanRemoteDimmerDrawingBrush") as DrawingBrush;
                    break;
                // This brush fills the whole control area, so the margin is set to zero after the
                // reset above.
                case MaestroColorChangeKits.DualDimmerTimerControl:
                    obj.Device.Fill = obj.FindResource("DualDimmerTimerControlBrush") as DrawingBrush;
                    obj.Device.Margin = new Thickness(0);
                    break;
                // Offsets this brush horizontally: it extends 3 units past the left edge and sits
                // 6 units in from the right, with no vertical inset.
                case MaestroColorChangeKits.CountdownTimer:
                    obj.Device.Fill = obj.FindResource("CountdownTimerBrush") as DrawingBrush;
                    obj.Device.Margin = new Thickness(-3.0, 0, 6.0, 0);
                    break;
            }

        }

        /// <summary>
        /// Passes the SingleGangDesigner resource dictionary name, the same one the keypad uses, to
        /// the base before InitializeComponent builds the named parts.
        /// </summary>
        public SingleGangDesignerMaestro()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
            // Subscribed after InitializeComponent because the handler writes to
            // FinishContentPresenter.
            this.PropertyChanged += new PropertyChangedEventHandler(SingleGangDesignerMaestro_PropertyChanged);
        }

        private void ResetFinish()
        {
        }

        /// <summary>
        /// Reacts only to the "Finish" notification raised through PropertyChanged.
        /// </summary>
        private void SingleGangDesignerMaestro_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Finish")
            {
                // Same finish-to-image mapping as the keypad: None clears the presenter, each
                // other listed finish loads its image, and an unlisted value keeps the last image
                // shown.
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
