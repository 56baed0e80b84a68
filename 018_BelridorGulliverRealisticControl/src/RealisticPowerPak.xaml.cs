/*
 * Shows a drawn picture of a power module by filling the Device rectangle with a DrawingBrush
 * looked up by key, and sizing that rectangle to suit the picture. Everything runs from the
 * ModelInfo property's change callback. It resets the size to a default, then sends the model's
 * PowPak appearance to either the emergency mapping or the normal mapping, depending on the
 * enclosure device type. Each mapping is a switch from appearance to brush key and, for some
 * models, a different width or height. Nothing is kept between changes except what was last set on
 * Device.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls;

public partial class RealisticPowerPak : RealisticControlBase
{
	private const string ResourceDictionaryName = "PowPak/PowPakResources.xaml";

	/// <summary>
	/// Registered with only a change callback, so its default is null and no picture is chosen
	/// until a ModelInfo is assigned. WPF raises the callback only when the value actually changes.
	/// </summary>
	public static readonly DependencyProperty ModelInfoProperty = DependencyProperty.Register(
		"ModelInfo",
		typeof(ModelInfo),
		typeof(RealisticPowerPak),
		new UIPropertyMetadata(ModelAppearanceChanged));

	/// <summary>
	/// Passes the PowPak resource dictionary path to the base constructor. InitializeComponent then
	/// builds Device and SelectionHighlight from the markup, and the change callback relies on both
	/// existing.
	/// </summary>
	public RealisticPowerPak() : base("PowPak/PowPakResources.xaml")
	{
		InitializeComponent();
	}

	public ModelInfo ModelInfo
	{
		get => (ModelInfo)GetValue(ModelInfoProperty);
		set => SetValue(ModelInfoProperty, value);
	}

	/// <summary>
	/// Sets the picture for a new ModelInfo. The size is first reset to 480 high by 350 wide so
	/// that a size set for an earlier model does not carry over: the 480 or 140 widths, or a
	/// fixture controller's 210 by 390. The mapping methods then change only what differs from that
	/// default. If the new value is null or its appearance is not a PowPak value, only the size
	/// reset happens and the previous Fill stays.
	/// </summary>
	private static void ModelAppearanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		var powerPak = (RealisticPowerPak)d;
		powerPak.Device.Height = 480d;
		powerPak.Device.Width = 350d;

		// The type pattern proves that ModelAppearance holds a PowPak value, so the casts below
		// cannot fail.
		if (e.NewValue is ModelInfo { ModelAppearance: ModelAppearanceType.PowPak appearance } modelInfo)
		{
			// Without enclosure info the module is always drawn as a normal one.
			if (modelInfo.EnclosureDeviceInfo != null)
			{
				switch (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
				{
					// These five enclosure types take the emergency pictures, and any other
					// enclosure type falls to the normal mapping. Example: VisorPowPakX5 in an
					// EmergencyPowpakRelayX1OutputForEmergency enclosure gets
					// EmeregencyPowerPak5TDrawingBrush at 480 by 480, while the same appearance
					// with no enclosure gets PowerPak5TDrawingBrush at the same size.
					case EnclosureDeviceType.EmergencyPowpakRelayX1OutputForEmergency:
					case EnclosureDeviceType.VivePowPakEmergencyRelayX1OutputForEmergency:
					case EnclosureDeviceType.VisorPowPakEmergencyRelayX1OutputForEmergency:
					case EnclosureDeviceType.VivePowPakEmergencyRelayX16OutputForEmergency:
					case EnclosureDeviceType.VivePowPakRrelayX8Output:
						SetRealisticImageForEmergencyPowerPak(powerPak, (ModelAppearanceType.PowPak)modelInfo.ModelAppearance);
						// Returning here stops the normal mapping at the end of the method from
						// running as well and overwriting the emergency picture.
						return;
					default:
						SetRealisticImageForNormalPowerPak(powerPak, (ModelAppearanceType.PowPak)modelInfo.ModelAppearance);
						return;
				}
			}

			SetRealisticImageForNormalPowerPak(powerPak, (ModelAppearanceType.PowPak)modelInfo.ModelAppearance);
		}
	}

	/// <summary>
	/// Maps an appearance to its emergency picture. Only seven appearances have one. For any other
	/// appearance Fill is left as it was, so the control keeps the previous picture at the freshly
	/// reset 480 by 350 size.
	/// </summary>
	private static void SetRealisticImageForEmergencyPowerPak(RealisticPowerPak powerPak,
		ModelAppearanceType.PowPak appearance)
	{
		switch (appearance)
		{
			// These three appearances share the 8T emergency picture and keep the default width of
			// 350.
			case ModelAppearanceType.PowPak.ViceVisorPowPakActivationOneToTenOutput:
			case ModelAppearanceType.PowPak.ViceVisorPowPakECOOneToTenOutput:
			case ModelAppearanceType.PowPak.VivePowPakX8Output:
				// FindResource throws if the key is not found along the resource lookup path. The
				// as cast gives null, and so an empty fill, if the key names something other than
				// a DrawingBrush. Keys must match the resource dictionary exactly.
				powerPak.Device.Fill = powerPak.FindResource("ViveEmergencyPowerPak8TDrawingBrush") as DrawingBrush;
				break;
			// The five-output pictures are wider, so the width becomes 480 while the height stays
			// at the reset 480.
			case ModelAppearanceType.PowPak.VisorPowPakX5:
				powerPak.Device.Fill = powerPak.FindResource("EmeregencyPowerPak5TDrawingBrush") as DrawingBrush;
				powerPak.Device.Width = 480d;
				break;
			case ModelAppearanceType.PowPak.VisorPowPakECOX5:
				powerPak.Device.Fill = powerPak.FindResource("EmergencyPowerPakPNEDrawingBrush") as DrawingBrush;
				powerPak.Device.Width = 480d;
				break;
			case ModelAppearanceType.PowPak.VivePowPakModularX16:
				powerPak.Device.Fill = powerPak.FindResource("ViveEmergencyPowerPak16RRelayDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.PowPakRelayW5:
				powerPak.Device.Fill = powerPak.FindResource("EmergencyPowerPak5RelayDrawingBrush") as DrawingBrush;
				powerPak.Device.Width = 480d;
				break;
		}
	}

	/// <summary>
	/// Maps an appearance to its normal picture. Most cases change only Fill and keep the 480 by
	/// 350 default. The five-output models widen to 480, the inline dimmer narrows to 140, and
	/// three fixture-controller series use 210 by 390. Appearances without a case leave Fill
	/// untouched.
	/// </summary>
	private static void SetRealisticImageForNormalPowerPak(RealisticPowerPak powerPak,
		ModelAppearanceType.PowPak appearance)
	{
		switch (appearance)
		{
			case ModelAppearanceType.PowPak.ViceVisorPowPakActivationECO:
				powerPak.Device.Fill = powerPak.FindResource("PowerPakEcoDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.ViceVisorPowPakActivationCCO:
				powerPak.Device.Fill = powerPak.FindResource("PowerPakCCODrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.ViceVisorPowPakActivationZeroToTen:
				powerPak.Device.Fill = powerPak.FindResource("PowerPakZeroToTenDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.VisorPowPakX5:
				powerPak.Device.Fill = powerPak.FindResource("PowerPak5TDrawingBrush") as DrawingBrush;
				powerPak.Device.Width = 480d;
				break;
			case ModelAppearanceType.PowPak.VisorPowPakECOX5:
				powerPak.Device.Fill = powerPak.FindResource("PowerPakPNEDrawingBrush") as DrawingBrush;
				powerPak.Device.Width = 480d;
				break;
			case ModelAppearanceType.PowPak.PowPakRelayW5:
				powerPak.Device.Fill = powerPak.FindResource("PowerPak5RelayDrawingBrush") as DrawingBrush;
				powerPak.Device.Width = 480d;
				break;
			case ModelAppearanceType.PowPak.PowPakModularW16R:
			case ModelAppearanceType.PowPak.PowPakRelaySwitchingW16R:
				powerPak.Device.Fill = powerPak.FindResource("PowerPakRelayDrawingBrush") as DrawingBrush;
				break;
			// The Activation and ECO variants of the fixture controller share one picture with a
			// sensor and another without one.
			case ModelAppearanceType.PowPak.ViceVisorPowPakActivationWithFixtureControllerWithSensor:
			case ModelAppearanceType.PowPak.ViceVisorPowPakECOWithFixtureControllerWithSensor:
				powerPak.Device.Fill =
					powerPak.FindResource("PowPakFixtureControllerWithSensorDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.ViceVisorPowPakActivationWithFixtureController:
			case ModelAppearanceType.PowPak.ViceVisorPowPakECOWithFixtureController:
				powerPak.Device.Fill =
					powerPak.FindResource("PowPakFixtureControllerDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.ViceVisorPowPakECO:
				powerPak.Device.Fill = powerPak.FindResource("VivePowerPakEcoDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.VivePowPakX8Output:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowerPak8TDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.ViveVisorPowPakECONeutralX8Output:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowerPak8TNDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive868VisorPowPakX8Output:
				powerPak.Device.Fill =
					powerPak.FindResource("868VivePowPak8TDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive868LVisorPowPakX8Output:
				powerPak.Device.Fill =
					powerPak.FindResource("868LVivePowPak8TDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive865VisorPowPakX8Output:
				powerPak.Device.Fill =
					powerPak.FindResource("865VivePowPak8TDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.VivePowPakRelayX5Output:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowerPak5RDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive868VisorPowPakPakRelayX5Output:
				powerPak.Device.Fill =
					powerPak.FindResource("868VivePowpak5RDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive868LVisorPowPakPakRelayX5Output:
				powerPak.Device.Fill =
					powerPak.FindResource("868LVivePowpak5RDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.VivePowPakCCOX5Output:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowerPak5RCCODrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.VivePowPakCCOX24Output:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowerPakCCO24DrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive868VisorPowPakCCOX24Output:
				powerPak.Device.Fill =
					powerPak.FindResource("868VivePowPakCCO124DrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive868LVisorPowPakCCOX24Output:
				powerPak.Device.Fill =
					powerPak.FindResource("868LVivePowPakCCO124DrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive865VisorPowPakCCOX24Output:
				powerPak.Device.Fill =
					powerPak.FindResource("865VivePowPakCCO124DrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.VivePowPakZeroToTenActivation:
				powerPak.Device.Fill = powerPak.FindResource("VivePowerPakZeroToTenDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.VivePowPakModularX16:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowerPak16RRelayDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive868VisorPowPakModularX16:
				powerPak.Device.Fill =
					powerPak.FindResource("868VivePowPak16RDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive868LVisorPowPakModularX16:
				powerPak.Device.Fill =
					powerPak.FindResource("868LVivePowPak16RDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive865VisorPowPakModularX16:
				powerPak.Device.Fill =
					powerPak.FindResource("865VivePowPak16RDrawingBrush") as DrawingBrush;
				break;
			// A width of 140 with the default height of 480 gives the inline dimmer a tall, narrow
			// shape.
			case ModelAppearanceType.PowPak.VivePowPakInlineDimmer:
				powerPak.Device.Fill = powerPak.FindResource("InlineViveDimmerDrawingBrush") as DrawingBrush;
				powerPak.Device.Width = 140d;
				break;
			case ModelAppearanceType.PowPak.ViveVisorPowPakModularRelaySwitchingX16:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowerPak16RCCORelayDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.ViceVisorPowPakActivationX20:
				powerPak.Device.Fill = powerPak.FindResource("VivePowPak20ADrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.ViceVisorPowPakModularX20Output:
				powerPak.Device.Fill = powerPak.FindResource("VivePowerPak20RCCORelayDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.ViceVisorPowPakECOWithFixtureControllerOneToTenOutput:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPakECOFixtureControllerWithSensorDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.ViceVisorPowPakActivationWithFixtureControllerOneToTenOutput:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPak0TO10FixtureControllerWithSensorDrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.ViceVisorPowPakECOOneToTenOutput:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPakECOFixtureControllerDrawingBrush") as DrawingBrush;
				break;
			// These three series share one picture and are the only case that also changes the
			// height, giving 210 high by 390 wide instead of 480 by 350.
			case ModelAppearanceType.PowPak.Vive868FixtureControllerOneToTenWithSensorOutput:
			case ModelAppearanceType.PowPak.Vive868LFixtureControllerOneToTenWithSensorOutput:
			case ModelAppearanceType.PowPak.Vive865FixtureControllerOneToTenOutput:
				powerPak.Device.Fill =
					powerPak.FindResource("KiwiFixtureControllerDrawingBrush") as DrawingBrush;
				powerPak.Device.Height = 210d;
				powerPak.Device.Width = 390d;
				break;
			case ModelAppearanceType.PowPak.ViceVisorPowPakActivationOneToTenOutput:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPakOTO10FixtureControllerDrawingBrush") as DrawingBrush;
				break;
			// Each single-zone driver series has its own key. The 868L and 865 keys carry the
			// series as a suffix rather than a prefix, unlike the series keys above, so new keys
			// must follow the dictionary's actual names.
			case ModelAppearanceType.PowPak.Vive868941SeriesDaliSingleZoneDriver32:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPakSingleZoneDali32DrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive868L941SeriesDaliSingleZoneDriver32:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPakSingleZoneDali32DrawingBrush868L") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive865SeriesDaliSingleZoneDriver32:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPakSingleZoneDali32DrawingBrush865") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive868941SeriesDaliSingleZoneDriver04:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPakSingleZoneDali04DrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive868L941SeriesDaliSingleZoneDriver04:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPakSingleZoneDali04DrawingBrush868L") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive865SeriesDaliSingleZoneDriver04:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPakSingleZoneDali04DrawingBrush865") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive934SeriesEcoDimmingZeroToTenOutputX32:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPakSingleZoneEco32DrawingBrush") as DrawingBrush;
				break;
			case ModelAppearanceType.PowPak.Vive934SeriesEcoDimmingZeroToTenOutputX04:
				powerPak.Device.Fill =
					powerPak.FindResource("VivePowPakSingleZoneEco04DrawingBrush") as DrawingBrush;
				break;
		}
	}
}
