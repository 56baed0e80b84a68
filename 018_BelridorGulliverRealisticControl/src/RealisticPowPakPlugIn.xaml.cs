/*
 * Shows a plug-in dimmer or switch picture whose brush depends on two properties, the PowPak
 * appearance and a colour code. Both change callbacks lead to SetBrushForControl, which reads the
 * current value of each property. They can therefore be set in either order, and the last change
 * decides the picture. The Viewbox in the markup scales Device, so no size is set here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using PowPakAppearance = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.PowPak;

namespace Belridor.Gulliver.RealisticControls;

public partial class RealisticPowPakPlugIn : RealisticControlBase
{
	private const string ResourceDictionaryName = "PowPak/PowPakResources.xaml";

	/// <summary>
	/// Defaults to an empty string, which matches neither colour code, so no picture is set until
	/// WH or BL is assigned.
	/// </summary>
	public static readonly DependencyProperty PIDColorProperty = DependencyProperty.Register(
		"PIDColor",
		typeof(string),
		typeof(RealisticPowPakPlugIn),
		new UIPropertyMetadata("", PIDColorChanged));

	public static readonly DependencyProperty ModelAppearanceTypeProperty = DependencyProperty.Register(
		"ModelAppearanceType",
		typeof(ModelAppearanceType.PowPak),
		typeof(RealisticPowPakPlugIn),
		new UIPropertyMetadata(ModelAppearanceTypeChanged));

	public RealisticPowPakPlugIn() : base("PowPak/PowPakResources.xaml")
	{
		InitializeComponent();
	}

	public string PIDColor
	{
		get => (string)GetValue(PIDColorProperty);
		set => SetValue(PIDColorProperty, value);
	}

	private static void PIDColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		var realisticPowerPak = (RealisticPowPakPlugIn)d;
		SetBrushForControl(realisticPowerPak);
	}

	public ModelAppearanceType.PowPak ModelAppearanceType
	{
		get => (ModelAppearanceType.PowPak)GetValue(ModelAppearanceTypeProperty);
		set => SetValue(ModelAppearanceTypeProperty, value);
	}

	/// <summary>
	/// Reuses the colour callback, which ignores its event arguments, so passing these through has
	/// no effect on the result.
	/// </summary>
	private static void ModelAppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		PIDColorChanged(d, e);
	}

	/// <summary>
	/// Picks the brush from the appearance and the colour. Codes are compared exactly and
	/// case-sensitively, so a value such as wh, or null, leaves Fill unchanged, as do appearances
	/// without a case. Example: PowPakPlugInDimmerSeriesW with BL gets
	/// SinglePlugPlugInDimmer-Black-DrawingBrush, the same brush as PowPakPlugInDimmerW.
	/// </summary>
	private static void SetBrushForControl(RealisticPowPakPlugIn csd)
	{
		switch (csd.ModelAppearanceType)
		{
			case PowPakAppearance.PowPakPlugInDimmerW:
				if (csd.PIDColor == "WH")
					csd.Device.Fill = csd.FindResource("SinglePlugPlugInDimmer-DrawingBrush") as DrawingBrush;
				else if (csd.PIDColor == "BL")
					csd.Device.Fill = csd.FindResource("SinglePlugPlugInDimmer-Black-DrawingBrush") as DrawingBrush;
				break;

			case PowPakAppearance.ViceVisorPowPakActivationPlugInDimmer:
				if (csd.PIDColor == "WH")
					csd.Device.Fill = csd.FindResource("PowPak-PlugInDimmer-DrawingBrush") as DrawingBrush;
				else if (csd.PIDColor == "BL")
					csd.Device.Fill =
						csd.FindResource("PowPak-PlugInDimmer-DrawingBrush-Black") as DrawingBrush;
				break;

			case PowPakAppearance.PowPakPlugInDimmerSeriesW:
				if (csd.PIDColor == "WH")
					csd.Device.Fill = csd.FindResource("SinglePlugPlugInDimmer-DrawingBrush") as DrawingBrush;
				else if (csd.PIDColor == "BL")
					csd.Device.Fill = csd.FindResource("SinglePlugPlugInDimmer-Black-DrawingBrush") as DrawingBrush;
				break;

			case PowPakAppearance.ViceVisorPowPakActivationPlugInSwitch:
				if (csd.PIDColor == "WH")
					csd.Device.Fill = csd.FindResource("PowPak-PlugInSwitch-DrawingBrush") as DrawingBrush;
				else if (csd.PIDColor == "BL")
					csd.Device.Fill = csd.FindResource("PowPak-PlugInSwitch-DrawingBrush-Black") as DrawingBrush;
				break;
		}
	}
}
