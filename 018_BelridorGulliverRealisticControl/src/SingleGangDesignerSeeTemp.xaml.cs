/*
 * Draws a temperature display insert on a single-gang plate and keeps its look in step with three
 * inputs. The Insert value picks a drawing brush for Device. The faceplate system decides between
 * square corners with Plate hidden and rounded corners with Plate shown. The Finish value,
 * reported through the base PropertyChanged event, picks an image for FinishContentPresenter. The
 * finish path depends on the handler attached in the constructor, after InitializeComponent has
 * created the named elements it touches.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ColorFinish = Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish;
using ModelAppearanceType = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Belridor.Gulliver.RealisticControls
{
	[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
	[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
	public partial class SingleGangDesignerSeeTemp : RealisticControlBase
	{
		/// <summary>
		/// Defaults to None, which falls to the default branch of InsertChanged and clears the
		/// fill; WPF does not call the callback for the initial default.
		/// </summary>
		public static readonly DependencyProperty InsertProperty =
			 DependencyProperty.Register(
			 "Insert",
			 typeof(ModelAppearanceType.seeTempKits),
			 typeof(SingleGangDesignerSeeTemp), new UIPropertyMetadata(ModelAppearanceType.seeTempKits.None, new PropertyChangedCallback(InsertChanged)));
		private const string ResourceDictionaryName = "SingleGangDesigner/SingleGangDesignerResources.xaml";

		protected override void SetPropertiesForArchitecturalModel(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            SingleGangDesignerSeeTemp sd = (SingleGangDesignerSeeTemp)d;
            // e.NewValue must be a FaceplateSystem; any other value makes the cast throw.
            if (((FaceplateSystem)e.NewValue).IsArchitecturalFaceplateSystem())
            {
                sd.FaceplateColorRectangle.RadiusX = 0;
                sd.FaceplateColorRectangle.RadiusY = 0;
                sd.Plate.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Non-architectural systems get rounded corners and the Plate outline shown again.
                sd.FaceplateColorRectangle.RadiusX = 17.4;
                sd.FaceplateColorRectangle.RadiusY = 14.4;
                sd.Plate.Visibility = Visibility.Visible;
            }
        }

        public ModelAppearanceType.seeTempKits Insert
		{
			get { return (ModelAppearanceType.seeTempKits)GetValue(InsertProperty); }
			set { SetValue(InsertProperty, value); }
		}

		private static void InsertChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SingleGangDesignerSeeTemp sd = (SingleGangDesignerSeeTemp)d;
			switch ((ModelAppearanceType.seeTempKits)e.NewValue)
			{
				case ModelAppearanceType.seeTempKits.SeeTemp:
					sd.Device.Fill = sd.FindResource("SeeTempDrawingBrush") as DrawingBrush;
					break;
				case ModelAppearanceType.seeTempKits.seeTempCelsius:
					sd.Device.Fill = sd.FindResource("SeeTempCelsiusDrawingBrush") as DrawingBrush;
					break;
				// Every insert other than the two display kinds leaves Device with no fill.
				default:
					sd.Device.Fill = null;
					break;
			}
		}

		public SingleGangDesignerSeeTemp()
			: base(ResourceDictionaryName)
		{
			this.InitializeComponent();
			// This class reacts to Finish only through this subscription; removing it would leave
			// the finish image fixed.
			this.PropertyChanged += new PropertyChangedEventHandler(SingleGangDesignerSeeTemp_PropertyChanged);
		}

		private void ResetFinish()
		{
        }
        
        void SingleGangDesignerSeeTemp_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Finish")
			{
				// Gloss clears the content so no overlay image is drawn; finishes without a case
				// leave the previous image in place.
				switch (this.Finish)
				{
					case ColorFinish.Matte:
						// Each lookup throws if the key is missing, and the as cast stores null
						// when the resource is not an Image.
						this.FinishContentPresenter.Content = this.FindResource("1-Designer-MatteFinishImage") as System.Windows.Controls.Image;
						break;
					case ColorFinish.Gloss:
						this.FinishContentPresenter.Content = null;
                        break;
					case ColorFinish.Stone:
						this.FinishContentPresenter.Content = this.FindResource("1-Designer-StoneFinishImage") as System.Windows.Controls.Image;
						break;
					case ColorFinish.BrightMetal:
						this.FinishContentPresenter.Content = this.FindResource("1-Designer-BrightMetalFinishImage") as System.Windows.Controls.Image;
						break;
					case ColorFinish.SatinMetal:
						this.FinishContentPresenter.Content = this.FindResource("1-Designer-SatinMetalFinishImage") as System.Windows.Controls.Image;
						break;
					case ColorFinish.AntiqueMetal:
						this.FinishContentPresenter.Content = this.FindResource("1-Designer-AntiqueMetalFinishImage") as System.Windows.Controls.Image;
						break;
					case ColorFinish.AnodizedAluminum:
						this.FinishContentPresenter.Content = this.FindResource("1-Designer-AnodizedAluminumFinishImage") as System.Windows.Controls.Image;
						break;
					case ColorFinish.StainlessSteel:
						this.FinishContentPresenter.Content = this.FindResource("1-Designer-StainlessSteelFinishImage") as System.Windows.Controls.Image;
						break;
				}
			}
		}
	}
}
