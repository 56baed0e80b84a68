/*
 * Reads brush colors, gradient stops and geometry, opacities, sizes and corner radii out of one
 * shared WPF ResourceDictionary and hands them to callers as plain values. A single instance holds
 * that dictionary in the resource field, and every getter indexes it by a fixed key string at call
 * time, so nothing is cached between reads. The dictionary is replaced in three places: the
 * constructor, the theme-selection handler and the theme-refresh handler. Each replacement is
 * followed by one change notification with an empty name, so bindings re-read every getter.
 * Refresh messages are only received after ConfigureEventSubscriptions has been called.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
	/// <summary>
	/// Combines the single-instance access of Singleton with INotifyPropertyChanged, so XAML
	/// bindings to Instance are re-evaluated after the dictionary is swapped. No getter has a
	/// setter or raises its own notification; the only path is NotifyPropertyChanged with an empty
	/// name, which WPF bindings treat as a change to every property. Getters cast with as and then
	/// dereference. A missing key makes the ResourceDictionary indexer return null, and an entry of
	/// a different brush type makes as return null, so either case throws NullReferenceException at
	/// the point of reading rather than giving a default.
	/// </summary>
	public class BrushResourceManager : Singleton<BrushResourceManager>, INotifyPropertyChanged
	{
		#region Variables
		/// <summary>
		/// Resource dictionary containing brush resources
		/// </summary>
		public ResourceDictionary resource;
		/// <summary>
		/// The dark theme brush resource
		/// </summary>
		private const string darkThemeBrushResource = "Resources/DarkBlackTheme/BrushResources.xaml";
		/// <summary>
		/// The default theme brush resouce
		/// </summary>
		private const string defaultThemeBrushResouce = "Resources/DefaultTheme/BrushResources.xaml";
		#endregion // Variables

		#region Properties
		/// <summary>
		/// Color for list box background for left panel
		/// </summary>
		public Color ListBoxBackgroundLeftPanel
		{
			// Color is a struct, so the caller receives a snapshot. A later theme reload swaps the
			// dictionary but does not change colors a caller already holds, which is why consumers
			// must read the property again when PropertyChanged fires.
			get { return (resource["ListBoxBackgroundLeftPanelTheme"] as SolidColorBrush).Color; }
		}
		
		/// <summary>
		/// Color for List view Disabled Background
		/// </summary>
		public Color ListViewDisabledBackground
		{
			// The key is the property name plus the Theme suffix, the pattern most getters follow.
			// If the active dictionary lacks this exact key, the getter throws instead of falling
			// back to another entry.
			get { return (resource["ListViewDisabledBackgroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Color for combo box and radio button border brush
		/// </summary>
		public Color ComboBoxRadioButtonBorderBrush
		{
			// The returned Color carries its own alpha channel. Any brush-level Opacity set on the
			// dictionary entry is not part of this value and is lost unless a separate opacity
			// getter reads it.
			get { return (resource["ComboBoxRadioButtonBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the application background brush.
		/// </summary>
		/// <value>The application background brush.</value>
		public GradientStopCollection ApplicationBackgroundBrush
		{
			// The entry must be a LinearGradientBrush: a RadialGradientBrush under this key makes
			// as yield null and the access throw, even though both derive from GradientBrush. Only
			// the stops are exposed, with no start or end point. A consumer that puts them on a
			// new LinearGradientBrush therefore gets that brush's defaults of (0,0) to (1,1), a
			// diagonal from top-left to bottom-right.
			get { return ((GradientBrush)(resource["ApplicationBackgroundBrushTheme"] as LinearGradientBrush)).GradientStops; }
		}

		/// <summary>
		/// Color for Location List Background
		/// </summary>
		public Color LocationListBackgroundColor
		{
			// The current dictionary is read afresh on every access, so two reads taken on either
			// side of a theme change can return different colors for the same property.
			get { return (resource["LocationListBackgroundColorTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Background color for tape light assistant Warning
		/// </summary>
		public Color TapeLightAssistantWarningBrush
		{
			// This getter and the two below read three separate keys. The no-warning, warning and
			// strong-warning colors change together only if each theme dictionary defines all
			// three.
			get { return (resource["TapeLightAssistantWarningBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Background color for tape light assistant Strong Warning
		/// </summary>
		public Color TapeLightAssistantStrongWarningBrush
		{
			// The getter returns a plain color, not a brush, so a consumer has to wrap it in its
			// own brush. That brush is not linked to the dictionary and does not change when the
			// theme changes.
			get { return (resource["TapeLightAssistantStrongWarningBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Color for tape light assistant no warning
		/// </summary>
		public Color TapeLightAssistantNoWarningBrush
		{
			// If a theme stores this entry as a gradient instead of a solid brush, the as cast
			// yields null and reading Color throws NullReferenceException.
			get { return (resource["TapeLightAssistantNoWarningBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Default text brush in the view
		/// </summary>
		public Color DefaultTextForegroundBrush
		{
			// Worked example: an entry defined as #FF202020 comes back as A=255, R=32, G=32, B=32,
			// and calling ToString on it gives #FF202020 again. A value such as #80FFFFFF returns
			// alpha 128, so half-transparent text stays half-transparent through this getter.
			get { return (resource["DefaultTextForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the grid color for the Location View
		/// </summary>
		public Color LocationViewGridColor
		{
			// A view model that exposes this value must rely on the manager's PropertyChanged, or
			// raise its own, for grid lines to pick up a theme switch, because the Color it stored
			// does not change.
			get { return (resource["LocationViewGridColorTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the Hot Key Settings - Alternative Brush Color
		/// </summary>
		public Color ShortCutAlternatingRowBrush
		{
			// This reads its own key and is independent of the two
			// GridRowBackgroundAlternatingColor getters below, so changing those entries does not
			// affect this color.
			get { return (resource["ShortCutAlternatingRowBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the Color value for Grid's Border.
		/// </summary>
		public Color GridBorderBrush
		{
			// GridBorderBrush and GridLinesBorderBrush use different keys, so a theme can color
			// the outer border and the inner lines separately.
			get { return (resource["GridBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the Color value for grid's line borders.
		/// </summary>
		public Color GridLinesBorderBrush
		{
			get { return (resource["GridLinesBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the grid row background alternating color1.
		/// </summary>
		public Color GridRowBackgroundAlternatingColor1
		{
			// Color1 and Color2 are never compared here. A theme that gives both keys the same
			// value renders rows with no visible alternation.
			get { return (resource["GridRowBackgroundAlternatingColor1Theme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the grid row background alternating color2.
		/// </summary>
		public Color GridRowBackgroundAlternatingColor2
		{
			get { return (resource["GridRowBackgroundAlternatingColor2Theme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the grid row selection brush.
		/// </summary>
		public Color GridRowSelectionBrush
		{
			// This shares the GridRowSelectionBrushTheme entry with the opacity getter below.
			// Applying the color without that opacity draws the selection with only the color's
			// own alpha.
			get { return (resource["GridRowSelectionBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the grid row selection brush opacity.
		/// </summary>
		public double GridRowSelectionBrushOpacity
		{
			// When rendered, Opacity multiplies the color's own alpha. For example, a color with
			// alpha 128 and an opacity of 0.5 shows at about 64 out of 255. The meaningful range
			// is 0 to 1.
			get { return (resource["GridRowSelectionBrushTheme"]as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the DefaultGridTextForegroundBrush.
		/// </summary>
		public Color DefaultGridTextForegroundBrush
		{
			// This is separate from DefaultTextForegroundBrush, so grid text and general text can
			// differ per theme.
			get { return (resource["DefaultGridTextForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the stroke color for adding a device to a device location.
		/// </summary>
		public Color DeviceLocationAddDevicStrokeBrush
		{
			// The key string must match the dictionary entry character for character. The property
			// can be renamed freely, but changing this string breaks the lookup in every theme.
			get { return (resource["DeviceLocationAddDevicStrokeBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the hyperlinked text color.
		/// </summary>
		public Color HyperlinkedTextColor
		{
			// Unlike the brush getters, this unboxes the entry directly, so the theme must define
			// a Color under this key, not a SolidColorBrush. A brush there throws
			// InvalidCastException, and a missing key throws NullReferenceException when null is
			// unboxed. The key also has no Theme suffix.
			get { return (Color)resource["HyperlinkedTextColor"]; }
		}

		/// <summary>
		/// Gets the normal text on button foreground color.
		/// </summary>
		public Color NormalTextOnButtonForgroundBrush
		{
			get { return (resource["NormalTextOnButtonForgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the default red text foreground color.
		/// </summary>
		public Color DefaultRedTextForegroundBrush
		{
			// The key is read independently of DefaultErrorTextForegroundBrush further down, so a
			// theme may give the two red-text roles different shades.
			get { return (resource["DefaultRedTextForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the dark line separator color.
		/// </summary>
		public Color DarkLineSeparatorBrush
		{
			get { return (resource["DarkLineSeparatorBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the dark line separator opacity.
		/// </summary>
		public double DarkLineSeparatorBrushOpacity
		{
			// This reads the same entry as DarkLineSeparatorBrush, but each access looks up the
			// dictionary separately. Reading the two on either side of a theme change can pair the
			// new color with the old opacity.
			get { return (resource["DarkLineSeparatorBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the welcome sub screen header foreground color.
		/// </summary>
		public Color WelcomeSubScreenHeaderForegroundBrush
		{
			get { return (resource["WelcomeSubScreenHeaderForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the welcome sub screen header foreground opacity.
		/// </summary>
		public double WelcomeSubScreenHeaderForegroundBrushOpacity
		{
			// The opacity comes from the same WelcomeSubScreenHeaderForegroundBrushTheme entry as
			// the color above, and a consumer needs both to reproduce that brush.
			get { return (resource["WelcomeSubScreenHeaderForegroundBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the section separator color.
		/// </summary>
		public Color SectionSeparatorBrush
		{
			// Only the active dictionary is held in resource. An entry missing from just one theme
			// makes this getter throw only while that theme is selected.
			get { return (resource["SectionSeparatorBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the project name text box border color.
		/// </summary>
		public Color ProjectNameTextBoxBorderBrush
		{
			get { return (resource["ProjectNameTextBoxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the expand collapse view color.
		/// </summary>
		public Color ExpandCollapseViewBrush
		{
			// No default such as a transparent color is returned when the entry is absent. A
			// caller that must not fail has to guard the read itself.
			get { return (resource["ExpandCollapseViewBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the grid horizontal border color.
		/// </summary>
		public Color GridHorizontalBorderBrush
		{
			get { return (resource["GridHorizontalBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the data grid text color.
		/// </summary>
		public Color DataGridTextBrush
		{
			get { return (resource["DataGridTextBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the plain grid background color.
		/// </summary>
		public Color PlainGridBackgroundBrush
		{
			// The plain grid background and PlainBackgroundBrush further down are separate keys,
			// and neither falls back to the other.
			get { return (resource["PlainGridBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the section caption text foreground color.
		/// </summary>
		public Color SectionCaptionTextForegroundBrush
		{
			get { return (resource["SectionCaptionTextForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box selected item background gradient stops.
		/// </summary>
		public GradientStopCollection ComboBoxSelectedItemBackgroundBrushGradientStops
		{
			// Together with the three getters below, this splits one LinearGradientBrush into
			// stops, start point, end point and opacity, so a consumer can rebuild a matching
			// brush. The brush's Transform and MappingMode are not exposed, so a rebuilt brush
			// gets the defaults: identity and RelativeToBoundingBox.
			get { return (resource["ComboBoxSelectedItemBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the combo box selected item background start point.
		/// </summary>
		public Point ComboBoxSelectedItemBackgroundBrushStartPoint
		{
			// With RelativeToBoundingBox mapping, points are fractions of the filled area. For
			// example, a start of (0.5,0) and an end of (0.5,1) run the gradient from top to
			// bottom down the middle of the control.
			get { return (resource["ComboBoxSelectedItemBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the combo box selected item background end point.
		/// </summary>
		public Point ComboBoxSelectedItemBackgroundBrushEndPoint
		{
			// Point is a struct, so the caller gets a copy, and changing it does not touch the
			// brush held in the dictionary.
			get { return (resource["ComboBoxSelectedItemBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the combo box selected item background opacity.
		/// </summary>
		public double ComboBoxSelectedItemBackgroundBrushOpacity
		{
			// This is the opacity of the whole gradient brush, applied on top of the alpha each
			// stop already carries.
			get { return (resource["ComboBoxSelectedItemBackgroundBrushTheme"] as LinearGradientBrush).Opacity; }
		}

		/// <summary>
		/// Gets the regular combo box border color.
		/// </summary>
		public Color RegularComboBoxBorderBrush
		{
			get { return (resource["RegularComboBoxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the regular combo box border opacity.
		/// </summary>
		public double RegularComboBoxBorderBrushOpacity
		{
			// 0 is fully transparent and 1 is fully opaque. A theme can fade this border without
			// changing its color by setting only this brush-level value.
			get { return (resource["RegularComboBoxBorderBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the combo box toggle button default background gradient stops.
		/// </summary>
		public GradientStopCollection ComboBoxToggleButtonDefaultBackgroundBrushGradientStops
		{
			// This getter returns the GradientStops of the brush held in the current dictionary
			// and builds no new collection. After a theme swap, a collection obtained earlier
			// still belongs to the old brush.
			get { return (resource["ComboBoxToggleButtonDefaultBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the combo box toggle button default background opacity.
		/// </summary>
		public double ComboBoxToggleButtonDefaultBackgroundBrushOpacity
		{
			// Each of these four getters looks up ComboBoxToggleButtonDefaultBackgroundBrushTheme
			// separately, so reading all four means four dictionary lookups and four as casts.
			get { return (resource["ComboBoxToggleButtonDefaultBackgroundBrushTheme"] as LinearGradientBrush).Opacity; }
		}

		/// <summary>
		/// Gets the combo box toggle button default background start point.
		/// </summary>
		public Point ComboBoxToggleButtonDefaultBackgroundBrushStartPoint
		{
			// Where StartPoint is never set in the theme, it is the LinearGradientBrush default of
			// (0,0), and EndPoint is the default of (1,1).
			get { return (resource["ComboBoxToggleButtonDefaultBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the combo box toggle button default background end point.
		/// </summary>
		public Point ComboBoxToggleButtonDefaultBackgroundBrushEndPoint
		{
			get { return (resource["ComboBoxToggleButtonDefaultBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the text in dialog box background gradient stops.
		/// </summary>
		public GradientStopCollection TextInDialogBoxBackgroundBrushGradientStops
		{
			// The dialog text background is exposed as stops, opacity and points, but its
			// MappingMode is not. A rebuilt brush therefore assumes RelativeToBoundingBox, and the
			// points are read as 0 to 1 fractions.
			get { return (resource["TextInDialogBoxBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the text in dialog box background opacity.
		/// </summary>
		public double TextInDialogBoxBackgroundBrushOpacity
		{
			get { return (resource["TextInDialogBoxBackgroundBrushTheme"] as LinearGradientBrush).Opacity; }
		}

		/// <summary>
		/// Gets the text in dialog box background start point.
		/// </summary>
		public Point TextInDialogBoxBackgroundBrushStartPoint
		{
			get { return (resource["TextInDialogBoxBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the text in dialog box background end point.
		/// </summary>
		public Point TextInDialogBoxBackgroundBrushEndPoint
		{
			// Code that needs all four parts of this brush should read them in one pass and keep
			// them in locals. Otherwise a theme change between reads can mix old and new values.
			get { return (resource["TextInDialogBoxBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the combo box foreground color.
		/// </summary>
		public Color ComboBoxForegroundBrush
		{
			get { return (resource["ComboBoxForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the dialogue box border color.
		/// </summary>
		public Color DialogueBoxBorderBrush
		{
			get { return (resource["DialogueBoxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box selected item foreground color.
		/// </summary>
		public Color ComboBoxSelectedItemForegroundBrush
		{
			// The selected item's foreground reads a different key than ComboBoxSelectedItemBrush
			// below, so a theme sets text and highlight colors independently.
			get { return (resource["ComboBoxSelectedItemForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box selected item color.
		/// </summary>
		public Color ComboBoxSelectedItemBrush
		{
			get { return (resource["ComboBoxSelectedItemBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box drop down background color.
		/// </summary>
		public Color ComboBoxDropDownBackgroundBrush
		{
			get { return (resource["ComboBoxDropDownBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the progress bar text foreground color.
		/// </summary>
		public Color ProgressbarTextForegroundBrush
		{
			get { return (resource["ProgressbarTextForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box toggle button height.
		/// </summary>
		public double ComboboxToggleButtonHeight
		{
			get { return Convert.ToDouble(resource["ComboboxToggleButtonHeightTheme"]); }
		}

		/// <summary>
		/// Gets the combo box toggle button width.
		/// </summary>
		public double ComboboxToggleButtonWidth
		{
			// The width uses the same conversion as the height: it is 0 when the key is absent,
			// and a non-numeric string throws FormatException.
			get { return Convert.ToDouble(resource["ComboboxToggleButtonWidthTheme"]); }
		}

		/// <summary>
		/// Gets the device view normal border color.
		/// </summary>
		public Color DeviceViewNormalBorderBrush
		{
			get { return (resource["DeviceViewNormalBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the background color.
		/// </summary>
		public Color BackgroundBrush
		{
			// BackgroundBrush, PlainBackgroundBrush and PopupBackgroundBrush each read a distinct
			// key, and none falls back to another when its own entry is absent.
			get { return (resource["BackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the popup background color.
		/// </summary>
		public Color PopupBackgroundBrush
		{
			get { return (resource["PopupBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the plain background color.
		/// </summary>
		public Color PlainBackgroundBrush
		{
			get { return (resource["PlainBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the menu item header background gradient stops.
		/// </summary>
		public GradientStopCollection MenuItemHeaderBackgroundBrush
		{
			// Only the stops are exposed. A consumer that sets them on its own LinearGradientBrush
			// keeps that brush's start and end points, which need not match the theme's.
			get { return (resource["MenuItemHeaderBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the project name background color on key press.
		/// </summary>
		public Color ProjectNameBackGroundOnKeyPressedBrush
		{
			get { return (resource["ProjectNameBackGroundOnKeyPressedBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the regular text block foreground brush.
		/// </summary>
		public SolidColorBrush RegularTextBlockForegroundBrush
		{
			// This returns the brush object itself without dereferencing it, so a missing or
			// wrongly typed entry gives null instead of an exception. The object is the
			// dictionary's own instance, shared by every caller that reads this property.
			get { return resource["RegularTextBlockForegroundBrushTheme"] as SolidColorBrush; }
		}

		/// <summary>
		/// Gets the regular text block foreground color for project settings.
		/// </summary>
		public Color RegularTextBlockForegroundBrushProjectSettingsTheme
		{
			// This is the Color-only sibling of the brush above. Its property name keeps the Theme
			// suffix that other properties drop.
			get { return (resource["RegularTextBlockForegroundBrushProjectSettingsTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the numeric up down control mouse over gradient stops.
		/// </summary>
		public GradientStopCollection NumericUpDownControlMouseOverBrushGradientStop
		{
			// The mouse-over gradient of the numeric up-down control comes with start and end
			// points below, but its opacity is not exposed, so a rebuilt brush has the default
			// brush opacity of 1.
			get { return (resource["NumericUpDownControlMouseOverBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the numeric up down control mouse over start point.
		/// </summary>
		public Point NumericUpDownControlMouseOverBrushStartPoint
		{
			get { return (resource["NumericUpDownControlMouseOverBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the numeric up down control mouse over end point.
		/// </summary>
		public Point NumericUpDownControlMouseOverBrushEndPoint
		{
			get { return (resource["NumericUpDownControlMouseOverBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the normal button fill gradient stops.
		/// </summary>
		public GradientStopCollection NormalButtonFillBrushGradientStop
		{
			// Each GradientStop carries an offset running from 0 at StartPoint to 1 at EndPoint. A
			// stop at offset 0.5 sits halfway along the segment between the two points returned
			// below.
			get { return (resource["NormalButtonFillBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the normal button fill start point.
		/// </summary>
		public Point NormalButtonFillBrushStartPoint
		{
			get { return (resource["NormalButtonFillBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the normal button fill end point.
		/// </summary>
		public Point NormalButtonFillBrushEndPoint
		{
			get { return (resource["NormalButtonFillBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the radio button background gradient stops.
		/// </summary>
		public GradientStopCollection RadioButtonBackgroundBrushGradientStop
		{
			get { return (resource["RadioButtonBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the radio button background start point.
		/// </summary>
		public Point RadioButtonBackgroundBrushStartPoint
		{
			get { return (resource["RadioButtonBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the radio button background end point.
		/// </summary>
		public Point RadioButtonBackgroundBrushEndPoint
		{
			get { return (resource["RadioButtonBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the inner radio button fill gradient stops.
		/// </summary>
		public GradientStopCollection InnerRadioButtonFillBrushGradientStop
		{
			// The inner fill is kept apart from the RadioButtonBackgroundBrushTheme entry above,
			// so the two fills can differ per theme.
			get { return (resource["InnerRadioButtonFillBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the inner radio button fill start point.
		/// </summary>
		public Point InnerRadioButtonFillBrushStartPoint
		{
			get { return (resource["InnerRadioButtonFillBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the inner radio button fill end point.
		/// </summary>
		public Point InnerRadioButtonFillBrushEndPoint
		{
			get { return (resource["InnerRadioButtonFillBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the screen background gradient stops.
		/// </summary>
		public GradientStopCollection ScreenBackgroundBrushGradientStop
		{
			// More of ScreenBackgroundBrushTheme is exposed than of most entries: stops,
			// transform, both points, opacity and mapping mode.
			get { return (resource["ScreenBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the screen background transform.
		/// </summary>
		public Transform ScreenBackgroundBrushTransform
		{
			// Transform is a reference type, and the object returned belongs to the brush in the
			// dictionary that is current at the time of the call. A brush whose XAML sets no
			// transform returns the identity transform.
			get { return (resource["ScreenBackgroundBrushTheme"] as LinearGradientBrush).Transform; }
		}

		/// <summary>
		/// Gets the screen background start point.
		/// </summary>
		public Point ScreenBackgroundBrushStartPoint
		{
			get { return (resource["ScreenBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the screen background end point.
		/// </summary>
		public Point ScreenBackgroundBrushEndPoint
		{
			get { return (resource["ScreenBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the screen background opacity.
		/// </summary>
		public double ScreenBackgroundBrushOpacity
		{
			// This multiplies every stop's alpha. For example, a stop with alpha 255 under an
			// opacity of 0.8 renders at about 204 out of 255.
			get { return (resource["ScreenBackgroundBrushTheme"] as LinearGradientBrush).Opacity; }
		}

		/// <summary>
		/// Gets the screen background mapping mode.
		/// </summary>
		public BrushMappingMode ScreenBackgroundBrushMappingMode
		{
			// BrushMappingMode has two values. Under Absolute, the points are device-independent
			// pixels rather than 0 to 1 fractions, so a start of (0,0) and an end of (0,100) span
			// 100 pixels whatever the control's height. Consumers must therefore copy this value
			// together with the points.
			get { return (resource["ScreenBackgroundBrushTheme"] as LinearGradientBrush).MappingMode; }
		}

		/// <summary>
		/// Gets the selected device equipment foreground gradient stops.
		/// </summary>
		public GradientStopCollection SelectedDeviceEquipmentForegroundBrushGradientStop
		{
			// The foreground gradient for selected device equipment is exposed with the same five
			// parts as the screen background, and the MappingMode getter below decides how its
			// points are read.
			get { return (resource["SelectedDeviceEquipmentForegroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the selected device equipment foreground transform.
		/// </summary>
		public Transform SelectedDeviceEquipmentForegroundBrushTransform
		{
			// The transform is applied to the brush after the points are mapped, so a rotation
			// here turns the gradient direction that StartPoint and EndPoint define.
			get { return (resource["SelectedDeviceEquipmentForegroundBrushTheme"] as LinearGradientBrush).Transform; }
		}

		/// <summary>
		/// Gets the selected device equipment foreground start point.
		/// </summary>
		public Point SelectedDeviceEquipmentForegroundBrushStartPoint
		{
			get { return (resource["SelectedDeviceEquipmentForegroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the selected device equipment foreground end point.
		/// </summary>
		public Point SelectedDeviceEquipmentForegroundBrushEndPoint
		{
			get { return (resource["SelectedDeviceEquipmentForegroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the selected device equipment foreground opacity.
		/// </summary>
		public double SelectedDeviceEquipmentForegroundBrushOpacity
		{
			get { return (resource["SelectedDeviceEquipmentForegroundBrushTheme"] as LinearGradientBrush).Opacity; }
		}

		/// <summary>
		/// Gets the selected device equipment foreground mapping mode.
		/// </summary>
		public BrushMappingMode SelectedDeviceEquipmentForegroundBrushMappingMode
		{
			// Read this together with the two point getters above; the same point values mean
			// different things under the two modes.
			get { return (resource["SelectedDeviceEquipmentForegroundBrushTheme"] as LinearGradientBrush).MappingMode; }
		}

		/// <summary>
		/// Gets the main tab control background gradient stops.
		/// </summary>
		public GradientStopCollection MainTabControlBackgroundBrushGradientStop
		{
			// MainTabControlBackgroundBrushTheme exposes stops and points only. With no opacity
			// getter, a rebuilt brush uses the default opacity of 1.
			get { return (resource["MainTabControlBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the main tab control background start point.
		/// </summary>
		public Point MainTabControlBackgroundBrushStartPoint
		{
			get { return (resource["MainTabControlBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the main tab control background end point.
		/// </summary>
		public Point MainTabControlBackgroundBrushEndPoint
		{
			get { return (resource["MainTabControlBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the button background gradient stops.
		/// </summary>
		public GradientStopCollection ButtonBackgroundBrushGradientStop
		{
			// The normal button background has a hover counterpart,
			// ButtonBackgroundBrushHoverTheme, which is read by its own getters further down.
			get { return (resource["ButtonBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the button background start point.
		/// </summary>
		public Point ButtonBackgroundBrushStartPoint
		{
			get { return (resource["ButtonBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the button background end point.
		/// </summary>
		public Point ButtonBackgroundBrushEndPoint
		{
			get { return (resource["ButtonBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the tab control background gradient stops.
		/// </summary>
		public GradientStopCollection TabControlBackgroundBrushGradientStop
		{
			// Six getters read TabControlBackgroundBrushTheme, each with its own lookup. They
			// describe one consistent brush only if no theme swap happens between the reads.
			get { return (resource["TabControlBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the tab control background transform.
		/// </summary>
		public Transform TabControlBackgroundBrushTransform
		{
			get { return (resource["TabControlBackgroundBrushTheme"] as LinearGradientBrush).Transform; }
		}

		/// <summary>
		/// Gets the tab control background start point.
		/// </summary>
		public Point TabControlBackgroundBrushStartPoint
		{
			get { return (resource["TabControlBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the tab control background end point.
		/// </summary>
		public Point TabControlBackgroundBrushEndPoint
		{
			get { return (resource["TabControlBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the tab control background opacity.
		/// </summary>
		public double TabControlBackgroundBrushOpacity
		{
			get { return (resource["TabControlBackgroundBrushTheme"] as LinearGradientBrush).Opacity; }
		}

		/// <summary>
		/// Gets the tab control background mapping mode.
		/// </summary>
		public BrushMappingMode TabControlBackgroundBrushMappingMode
		{
			// The mapping mode must be copied with the points. The same (0,0) to (0,1) pair runs
			// top to bottom across the whole tab control under RelativeToBoundingBox, but covers
			// only one pixel under Absolute.
			get { return (resource["TabControlBackgroundBrushTheme"] as LinearGradientBrush).MappingMode; }
		}

		/// <summary>
		/// Gets the application header background gradient stops.
		/// </summary>
		public GradientStopCollection ApplicationHeaderBackgroundBrushGradientStop
		{
			get { return (resource["ApplicationHeaderBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the application header background start point.
		/// </summary>
		public Point ApplicationHeaderBackgroundBrushStartPoint
		{
			get { return (resource["ApplicationHeaderBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the application header background end point.
		/// </summary>
		public Point ApplicationHeaderBackgroundBrushEndPoint
		{
			get { return (resource["ApplicationHeaderBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the application header background opacity.
		/// </summary>
		public double ApplicationHeaderBackgroundBrushOpacity
		{
			// This is the opacity of the header gradient as a whole, separate from the alpha of
			// each stop returned above.
			get { return (resource["ApplicationHeaderBackgroundBrushTheme"] as LinearGradientBrush).Opacity; }
		}

		/// <summary>
		/// Gets the popup header background gradient stops.
		/// </summary>
		public GradientStopCollection PopupHeaderBackgroundBrushGradientStop
		{
			// The popup header gradient exposes stops and points but neither opacity nor mapping
			// mode.
			get { return (resource["PopupHeaderBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the popup header background start point.
		/// </summary>
		public Point PopupHeaderBackgroundBrushStartPoint
		{
			get { return (resource["PopupHeaderBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the popup header background end point.
		/// </summary>
		public Point PopupHeaderBackgroundBrushEndPoint
		{
			get { return (resource["PopupHeaderBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the big numeric up down control border color.
		/// </summary>
		public Color NumericUpDownBigControlBorderBrush
		{
			get { return (resource["NumericUpDownBigControlBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the project name item separator color.
		/// </summary>
		public Color ProjectNameItemSeparatorBrush
		{
			get { return (resource["ProjectNameItemSeparatorBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the highlight color.
		/// </summary>
		public Color HighlightColorkey
		{
			// Like HyperlinkedTextColor, this entry is unboxed straight to Color, and the key has
			// no Theme suffix, so the theme dictionary must hold a Color value under this name.
			get { return (Color)resource["HighlightColorkey"]; }
		}

		/// <summary>
		/// Gets the control text color.
		/// </summary>
		public Color ControlTextBrushKey
		{
			// Despite the BrushKey ending, the entry is unboxed as a Color. A SolidColorBrush
			// stored under this key throws InvalidCastException.
			get { return (Color)resource["ControlTextBrushKey"]; }
		}

		/// <summary>
		/// Gets the tab item foreground color.
		/// </summary>
		public Color TabItemForegroundBrush
		{
			get { return (resource["TabItemForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tab item selected color.
		/// </summary>
		public Color TabItemSelectedBrush
		{
			get { return (resource["TabItemSelectedBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the disabled tab item foreground color.
		/// </summary>
		public Color TabControlTabItemDisabledForegroundBrush
		{
			get { return (resource["TabControlTabItemDisabledForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the disabled tab item foreground opacity.
		/// </summary>
		public double TabControlTabItemDisabledForegroundBrushOpacity
		{
			// Disabled tab text is dimmed through this opacity as well as through its color, and
			// both come from TabControlTabItemDisabledForegroundBrushTheme.
			get { return (resource["TabControlTabItemDisabledForegroundBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the tab item normal background gradient stops.
		/// </summary>
		public GradientStopCollection TabItemNormalBackgroundBrushGradientStop
		{
			// The tab item's normal background is a gradient with stops and points only. No
			// selected-state gradient is read here; selection uses the solid TabItemSelectedBrush
			// above.
			get { return (resource["TabItemNormalBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the tab item normal background start point.
		/// </summary>
		public Point TabItemNormalBackgroundBrushStartPoint
		{
			get { return (resource["TabItemNormalBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the tab item normal background end point.
		/// </summary>
		public Point TabItemNormalBackgroundBrushEndPoint
		{
			get { return (resource["TabItemNormalBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the item separator color.
		/// </summary>
		public Color ItemSeparatorBrush
		{
			// ItemSeparatorBrush is separate from ProjectNameItemSeparatorBrush above, and each
			// separator reads its own key.
			get { return (resource["ItemSeparatorBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the normal border color.
		/// </summary>
		public Color NormalBorderBrush
		{
			get { return (resource["NormalBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tab control grid line color.
		/// </summary>
		public Color TabControlGridLineBrush
		{
			get { return (resource["TabControlGridLineBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the sub menu item text foreground color.
		/// </summary>
		public Color SubMenuItemTextForegroundColor
		{
			// The Color suffix appears only in the property name and key. The entry is still read
			// as a SolidColorBrush, and its opacity is exposed just below.
			get { return (resource["SubMenuItemTextForegroundColorTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the sub menu item text foreground opacity.
		/// </summary>
		public double SubMenuItemTextForegroundColorOpacity
		{
			get { return (resource["SubMenuItemTextForegroundColorTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the sub menu item mouse over background color.
		/// </summary>
		public Color SubMenuItemMouseOverBackgroundBrush
		{
			get { return (resource["SubMenuItemMouseOverBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the BACnet text box background color.
		/// </summary>
		public Color BackNetTextBoxBackgroundBrush
		{
			get { return (resource["BackNetTextBoxBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tab control normal border color.
		/// </summary>
		public Color TabControlNormalBorderBrush
		{
			get { return (resource["TabControlNormalBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the file menu foreground color.
		/// </summary>
		public Color FileMenuForegroundBrush
		{
			get { return (resource["FileMenuForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the title bar foreground color.
		/// </summary>
		public Color TitleBarForegroundBrush
		{
			get { return (resource["TitleBarForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the title bar starburst fill gradient stops.
		/// </summary>
		public GradientStopCollection TitleBarStarburstFillBrushGradientStop
		{
			// Like most of the split gradients, the title bar starburst omits MappingMode and
			// Transform, so only stops, points and opacity carry over.
			get { return (resource["TitleBarStarburstFillBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the title bar starburst fill start point.
		/// </summary>
		public Point TitleBarStarburstFillBrushStartPoint
		{
			get { return (resource["TitleBarStarburstFillBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the title bar starburst fill end point.
		/// </summary>
		public Point TitleBarStarburstFillBrushEndPoint
		{
			get { return (resource["TitleBarStarburstFillBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the title bar starburst fill opacity.
		/// </summary>
		public double TitleBarStarburstFillBrushOpacity
		{
			get { return (resource["TitleBarStarburstFillBrushTheme"] as LinearGradientBrush).Opacity; }
		}

		/// <summary>
		/// Gets the tree view foreground color.
		/// </summary>
		public Color TreeViewForegroundBrushColor
		{
			// The property name ends in Color, but the key is TreeViewForegroundBrushTheme, and
			// the opacity getter below reads that same key.
			get { return (resource["TreeViewForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tree view foreground opacity.
		/// </summary>
		public double TreeViewForegroundBrushOpacity
		{
			get { return (resource["TreeViewForegroundBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the tree view item bullet fill color.
		/// </summary>
		public Color TreeViewItemBulletFillBrush
		{
			get { return (resource["TreeViewItemBulletFillBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the default foreground color.
		/// </summary>
		public Color DefaultForegroundBrush
		{
			// DefaultForegroundBrush and DefaultTextForegroundBrush are separate keys, and neither
			// stands in for the other.
			get { return (resource["DefaultForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the panel foreground color.
		/// </summary>
		public Color PanelForegroundBrush
		{
			get { return (resource["PanelForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the connector line color.
		/// </summary>
		public Color ConnectorLineBrush
		{
			get { return (resource["ConnectorLineBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tree view item highlighted selected background color.
		/// </summary>
		public Color TreeViewItemHighLightSelectedBackgroundBrush
		{
			// This getter and the six tree-view getters after it unbox Color values rather than
			// reading brushes. Each of these entries in every theme must be a Color element; a
			// brush under any of these keys throws InvalidCastException.
			get { return (Color)resource["TreeViewItemHighLightSelectedBackgroundBrushTheme"]; }
		}

		/// <summary>
		/// Gets the tree view item highlighted selected foreground color.
		/// </summary>
		public Color TreeViewItemHighLightSelectedForegroundBrush
		{
			get { return (Color)resource["TreeViewItemHighLightSelectedForegroundBrushTheme"]; }
		}

		/// <summary>
		/// Gets the tree view item highlighted mouse over background color.
		/// </summary>
		public Color TreeViewItemHighLightMouseOverBackgroundBrush
		{
			get { return (Color)resource["TreeViewItemHighLightMouseOverBackgroundBrushTheme"]; }
		}

		/// <summary>
		/// Gets the area tree view item highlighted mouse over background color.
		/// </summary>
		public Color AreaTreeViewItemHighLightMouseOverBackgroundBrush
		{
			// The Area variant reads its own key and does not reuse the plain tree-view mouse-over
			// color above.
			get { return (Color)resource["AreaTreeViewItemHighLightMouseOverBackgroundBrushTheme"]; }
		}

		/// <summary>
		/// Gets the tree view item highlighted mouse over border color.
		/// </summary>
		public Color TreeViewItemHighLightMouseOverBorderBrush
		{
			get { return (Color)resource["TreeViewItemHighLightMouseOverBorderBrushTheme"]; }
		}

		/// <summary>
		/// Gets the tree view item selected background color.
		/// </summary>
		public Color TreeViewItemSelectedBackgroundBrush
		{
			get { return (Color)resource["TreeViewItemSelectedBackgroundBrushTheme"]; }
		}

		/// <summary>
		/// Gets the area combo box tree view item highlighted mouse over border color.
		/// </summary>
		public Color AreaComboBoxTreeViewItemHighLightMouseOverBorderBrush
		{
			// This is the last of the Color-valued tree-view entries. A missing key throws
			// NullReferenceException from unboxing null rather than yielding a default Color.
			get { return (Color)resource["AreaComboBoxTreeViewItemHighLightMouseOverBorderBrushTheme"]; }
		}

		/// <summary>
		/// Gets the left navigation background shadow color.
		/// </summary>
		public Color LeftNavBackgroundShadowBrush
		{
			get { return (resource["LeftNavBackgroundShadowBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the left navigation background color.
		/// </summary>
		public Color LeftNavBackgroundBrush
		{
			get { return (resource["LeftNavBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the device link summary grid background color.
		/// </summary>
		public Color DeviceLinkSummaryGridBackgroundBrush
		{
			get { return (resource["DeviceLinkSummaryGridBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the pro tip icon color.
		/// </summary>
		public Color ProTipIconBrush
		{
			get { return (resource["ProTipIconBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the first search icon color.
		/// </summary>
		public Color SearchIconBrush1
		{
			// The search icon draws on two brushes, numbered 1 and 2, each with its own color and
			// opacity, read from SearchIconBrush1Theme and SearchIconBrush2Theme.
			get { return (resource["SearchIconBrush1Theme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the first search icon opacity.
		/// </summary>
		public double SearchIconBrush1Opacity
		{
			get { return (resource["SearchIconBrush1Theme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the second search icon color.
		/// </summary>
		public Color SearchIconBrush2
		{
			get { return (resource["SearchIconBrush2Theme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the second search icon opacity.
		/// </summary>
		public double SearchIconBrush2Opacity
		{
			get { return (resource["SearchIconBrush2Theme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the add icon color.
		/// </summary>
		public Color AddIconBrush
		{
			get { return (resource["AddIconBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the delete icon color.
		/// </summary>
		public Color DeleteIconBrush
		{
			get { return (resource["DeleteIconBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the add child icon fill color.
		/// </summary>
		public Color AddChildIconFillBrush
		{
			// The add-child icon's fill and stroke are separate entries, so a theme can outline
			// the icon in a different color from its body.
			get { return (resource["AddChildIconFillBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the add child icon stroke color.
		/// </summary>
		public Color AddChildIconStrokeBrush
		{
			get { return (resource["AddChildIconStrokeBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the minimize, maximize and close icon color.
		/// </summary>
		public Color MinimizeMaximizeCloseIconBrushColor
		{
			// Minimize, maximize and close share this one entry, so it gives the three icons the
			// same color and opacity. Restore reads its own key below.
			get { return (resource["MinimizeMaximizeCloseIconBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the minimize, maximize and close icon opacity.
		/// </summary>
		public double MinimizeMaximizeCloseIconBrushOpacity
		{
			get { return (resource["MinimizeMaximizeCloseIconBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the restore icon color.
		/// </summary>
		public Color RestoreIconBrushColor
		{
			get { return (resource["RestoreIconBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the reset icon color.
		/// </summary>
		public Color ResetIconBrushColor
		{
			get { return (resource["ResetIconBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the first information icon color.
		/// </summary>
		public Color InformationIconColor1
		{
			get { return (resource["InformationIconColor1Theme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the second information icon color.
		/// </summary>
		public Color InformationIconColor2
		{
			get { return (resource["InformationIconColor2Theme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the first cloud icon color.
		/// </summary>
		public Color CloudIconBrush1Color
		{
			// Cloud icons come as a normal set and a failed set of two brushes each. Each of the
			// four entries supplies both a color and an opacity through paired getters.
			get { return (resource["CloudIconBrush1Theme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the first cloud icon opacity.
		/// </summary>
		public double CloudIconBrush1Opacity
		{
			get { return (resource["CloudIconBrush1Theme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the second cloud icon color.
		/// </summary>
		public Color CloudIconBrush2Color
		{
			get { return (resource["CloudIconBrush2Theme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the second cloud icon opacity.
		/// </summary>
		public double CloudIconBrush2Opacity
		{
			get { return (resource["CloudIconBrush2Theme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the first failed cloud icon color.
		/// </summary>
		public Color CloudIconFailedBrush1Color
		{
			get { return (resource["CloudIconFailedBrush1Theme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the first failed cloud icon opacity.
		/// </summary>
		public double CloudIconFailedBrush1Opacity
		{
			get { return (resource["CloudIconFailedBrush1Theme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the second failed cloud icon color.
		/// </summary>
		public Color CloudIconFailedBrush2Color
		{
			get { return (resource["CloudIconFailedBrush2Theme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the second failed cloud icon opacity.
		/// </summary>
		public double CloudIconFailedBrush2Opacity
		{
			get { return (resource["CloudIconFailedBrush2Theme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the sun icon color.
		/// </summary>
		public Color SunIconBrush
		{
			get { return (resource["SunIconBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the calendar increase button icon fill gradient stops.
		/// </summary>
		public GradientStopCollection CalendarIncreaseButtonIconFillBrushGradientStop
		{
			// The calendar increase and decrease buttons use separate gradient entries, so each
			// can have its own stops and its own start and end points.
			get { return (resource["CalendarIncreaseButtonIconFillBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the calendar increase button icon fill start point.
		/// </summary>
		public Point CalendarIncreaseButtonIconFillBrushStartPoint
		{
			get { return (resource["CalendarIncreaseButtonIconFillBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the calendar increase button icon fill end point.
		/// </summary>
		public Point CalendarIncreaseButtonIconFillBrushEndPoint
		{
			get { return (resource["CalendarIncreaseButtonIconFillBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the calendar decrease button icon fill gradient stops.
		/// </summary>
		public GradientStopCollection CalendarDecreaseButtonIconFillBrushGradientStop
		{
			get { return (resource["CalendarDecreaseButtonIconFillBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the calendar decrease button icon fill start point.
		/// </summary>
		public Point CalendarDecreaseButtonIconFillBrushStartPoint
		{
			get { return (resource["CalendarDecreaseButtonIconFillBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the calendar decrease button icon fill end point.
		/// </summary>
		public Point CalendarDecreaseButtonIconFillBrushEndPoint
		{
			get { return (resource["CalendarDecreaseButtonIconFillBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the window functions panel fill gradient stops.
		/// </summary>
		public GradientStopCollection WindowFunctionsPanelFillBrushGradientStop
		{
			// Window functions panel gradients come in normal and hover pairs. A consumer that
			// switches on hover must swap the stops and both points together so it does not mix
			// geometries.
			get { return (resource["WindowFunctionsPanelFillBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the window functions panel fill start point.
		/// </summary>
		public Point WindowFunctionsPanelFillBrushStartPoint
		{
			get { return (resource["WindowFunctionsPanelFillBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the window functions panel fill end point.
		/// </summary>
		public Point WindowFunctionsPanelFillBrushEndPoint
		{
			get { return (resource["WindowFunctionsPanelFillBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the window functions panel hover background gradient stops.
		/// </summary>
		public GradientStopCollection WindowFunctionsPanelBackgroundOnHoverGradientStop
		{
			get { return (resource["WindowFunctionsPanelBackgroundOnHoverTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the window functions panel hover background start point.
		/// </summary>
		public Point WindowFunctionsPanelBackgroundOnHoverStartPoint
		{
			get { return (resource["WindowFunctionsPanelBackgroundOnHoverTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the window functions panel hover background end point.
		/// </summary>
		public Point WindowFunctionsPanelBackgroundOnHoverEndPoint
		{
			get { return (resource["WindowFunctionsPanelBackgroundOnHoverTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the button hover background gradient stops.
		/// </summary>
		public GradientStopCollection ButtonBackgroundBrushHoverGradientStop
		{
			// This is the hover counterpart of ButtonBackgroundBrushTheme; for both states only
			// stops and points are exposed.
			get { return (resource["ButtonBackgroundBrushHoverTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the button hover background start point.
		/// </summary>
		public Point ButtonBackgroundBrushHoverStartPoint
		{
			get { return (resource["ButtonBackgroundBrushHoverTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the button hover background end point.
		/// </summary>
		public Point ButtonBackgroundBrushHoverEndPoint
		{
			get { return (resource["ButtonBackgroundBrushHoverTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the toggle button fill color.
		/// </summary>
		public Color ToggleButtonFillBrush
		{
			get { return (resource["ToggleButtonFillBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the shine rectangle gradient stops.
		/// </summary>
		public GradientStopCollection ShineRectangleBrushGradientStop
		{
			get { return (resource["ShineRectangleBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the shine rectangle start point.
		/// </summary>
		public Point ShineRectangleBrushStartPoint
		{
			get { return (resource["ShineRectangleBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the shine rectangle end point.
		/// </summary>
		public Point ShineRectangleBrushEndPoint
		{
			get { return (resource["ShineRectangleBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the shine rectangle mapping mode.
		/// </summary>
		public BrushMappingMode ShineRectangleBrushMappingMode
		{
			// Unlike most gradients here, ShineRectangleBrushTheme exposes its mapping mode, which
			// decides whether the points above are fractions or pixels.
			get { return (resource["ShineRectangleBrushTheme"] as LinearGradientBrush).MappingMode; }
		}

		/// <summary>
		/// Gets the slider bottom repeat button fill gradient stops.
		/// </summary>
		public GradientStopCollection SliderBottomRepeatButtonFillBrushGradientStop
		{
			get { return (resource["SliderBottomRepeatButtonFillBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the slider bottom repeat button fill start point.
		/// </summary>
		public Point SliderBottomRepeatButtonFillBrushStartPoint
		{
			get { return (resource["SliderBottomRepeatButtonFillBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the slider bottom repeat button fill end point.
		/// </summary>
		public Point SliderBottomRepeatButtonFillBrushEndPoint
		{
			get { return (resource["SliderBottomRepeatButtonFillBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the horizontal slider thumb top accent gradient stops.
		/// </summary>
		public GradientStopCollection HorizontalSliderThumbTopAccentGradientStop
		{
			// Horizontal and vertical slider thumbs each have top and bottom accent gradients, and
			// the vertical pair also has inverted variants, giving six entries that are read
			// independently.
			get { return (resource["HorizontalSliderThumbTopAccentTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the horizontal slider thumb top accent start point.
		/// </summary>
		public Point HorizontalSliderThumbTopAccentStartPoint
		{
			get { return (resource["HorizontalSliderThumbTopAccentTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the horizontal slider thumb top accent end point.
		/// </summary>
		public Point HorizontalSliderThumbTopAccentEndPoint
		{
			get { return (resource["HorizontalSliderThumbTopAccentTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the horizontal slider thumb bottom accent gradient stops.
		/// </summary>
		public GradientStopCollection HorizontalSliderThumbBottomAccentGradientStop
		{
			get { return (resource["HorizontalSliderThumbBottomAccentTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the horizontal slider thumb bottom accent start point.
		/// </summary>
		public Point HorizontalSliderThumbBottomAccentStartPoint
		{
			get { return (resource["HorizontalSliderThumbBottomAccentTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the horizontal slider thumb bottom accent end point.
		/// </summary>
		public Point HorizontalSliderThumbBottomAccentEndPoint
		{
			get { return (resource["HorizontalSliderThumbBottomAccentTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the inverted vertical slider thumb top accent gradient stops.
		/// </summary>
		public GradientStopCollection VerticalSliderThumbTopAccentInvertedGradientStop
		{
			// The inverted entries are distinct dictionary keys and are not computed from the
			// non-inverted ones, so each theme must define both.
			get { return (resource["VerticalSliderThumbTopAccentInvertedTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the inverted vertical slider thumb top accent start point.
		/// </summary>
		public Point VerticalSliderThumbTopAccentInvertedStartPoint
		{
			get { return (resource["VerticalSliderThumbTopAccentInvertedTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the inverted vertical slider thumb top accent end point.
		/// </summary>
		public Point VerticalSliderThumbTopAccentInvertedEndPoint
		{
			get { return (resource["VerticalSliderThumbTopAccentInvertedTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the inverted vertical slider thumb bottom accent gradient stops.
		/// </summary>
		public GradientStopCollection VerticalSliderThumbBottomAccentInvertedGradientStop
		{
			get { return (resource["VerticalSliderThumbBottomAccentInvertedTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the inverted vertical slider thumb bottom accent start point.
		/// </summary>
		public Point VerticalSliderThumbBottomAccentInvertedStartPoint
		{
			get { return (resource["VerticalSliderThumbBottomAccentInvertedTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the inverted vertical slider thumb bottom accent end point.
		/// </summary>
		public Point VerticalSliderThumbBottomAccentInvertedEndPoint
		{
			get { return (resource["VerticalSliderThumbBottomAccentInvertedTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the vertical slider thumb top accent gradient stops.
		/// </summary>
		public GradientStopCollection VerticalSliderThumbTopAccentGradientStop
		{
			get { return (resource["VerticalSliderThumbTopAccentTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the vertical slider thumb top accent start point.
		/// </summary>
		public Point VerticalSliderThumbTopAccentStartPoint
		{
			get { return (resource["VerticalSliderThumbTopAccentTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the vertical slider thumb top accent end point.
		/// </summary>
		public Point VerticalSliderThumbTopAccentEndPoint
		{
			get { return (resource["VerticalSliderThumbTopAccentTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the vertical slider thumb bottom accent gradient stops.
		/// </summary>
		public GradientStopCollection VerticalSliderThumbBottomAccentGradientStop
		{
			get { return (resource["VerticalSliderThumbBottomAccentTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the vertical slider thumb bottom accent start point.
		/// </summary>
		public Point VerticalSliderThumbBottomAccentStartPoint
		{
			get { return (resource["VerticalSliderThumbBottomAccentTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the vertical slider thumb bottom accent end point.
		/// </summary>
		public Point VerticalSliderThumbBottomAccentEndPoint
		{
			get { return (resource["VerticalSliderThumbBottomAccentTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the sixth window functions button color.
		/// </summary>
		public Color WindowFunctionsButtonBrush6
		{
			get { return (resource["WindowFunctionsButtonBrush6Theme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the border opacity for icons.
		/// </summary>
		public double BorderOpacityForIcon
		{
			get { return Convert.ToDouble(resource["BorderOpacityForIcon"]); }
		}

		/// <summary>
		/// Gets the area path separator color.
		/// </summary>
		public Color AreaPathSeparatorBrush
		{
			get { return (resource["AreaPathSeparatorBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the default border color.
		/// </summary>
		public Color DefaultBorderBrush
		{
			get { return (resource["DefaultBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the border color for icons.
		/// </summary>
		public Color BorderBrushForIcon
		{
			// Unlike its neighbours, this key has no Theme suffix, so renaming the entry to match
			// them would break this lookup.
			get { return (resource["BorderBrushForIcon"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the sixth window functions button hover color.
		/// </summary>
		public Color WindowFunctionsButtonBrush6OnHover
		{
			get { return (resource["WindowFunctionsButtonBrush6OnHoverTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the file menu background color.
		/// </summary>
		public Color FileMenuBackgroundBrush
		{
			get { return (resource["FileMenuBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the file menu border color.
		/// </summary>
		public Color FileMenuBorderBrush
		{
			get { return (resource["FileMenuBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the disabled sub menu item color.
		/// </summary>
		public Color SubMenuItemDisabledBrush
		{
			get { return (resource["SubMenuItemDisabledBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the main tab item enclosing border color.
		/// </summary>
		public Color MainTabItemEnclosingBorderBrush
		{
			get { return (resource["MainTabItemEnclosingBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the main tab item selected border color.
		/// </summary>
		public Color MainTabItemSelectedBorderBrush
		{
			get { return (resource["MainTabItemSelectedBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the main tab item shadow cover border color.
		/// </summary>
		public Color MainTabItemShadowCoverBorderBrush
		{
			get { return (resource["MainTabItemShadowCoverBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the main tab control starburst gradient stops.
		/// </summary>
		public GradientStopCollection MainTabControlStarburstBrushGradientStop
		{
			// The main tab control starburst gradient is separate from the title bar starburst
			// above, and each reads its own stops and points.
			get { return (resource["MainTabControlStarburstBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the main tab control starburst start point.
		/// </summary>
		public Point MainTabControlStarburstBrushStartPoint
		{
			get { return (resource["MainTabControlStarburstBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the main tab control starburst end point.
		/// </summary>
		public Point MainTabControlStarburstBrushEndPoint
		{
			get { return (resource["MainTabControlStarburstBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the action selector drop down text foreground color.
		/// </summary>
		public Color ActionSelectorDropdownTextForegroundBrush
		{
			get { return (resource["ActionSelectorDropdownTextForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the application title bar background color.
		/// </summary>
		public Color ApplicationTitleBarBackgroundBrush
		{
			get { return (resource["ApplicationTitleBarBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the main tab item text foreground color.
		/// </summary>
		public Color MainTabItemTextForegroundBrush
		{
			get { return (resource["MainTabItemTextForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the main tab item text foreground opacity.
		/// </summary>
		public double MainTabItemTextForegroundBrushOpacity
		{
			// Only the non-selected main tab text has an opacity getter. The selected text below
			// exposes just its color, so its brush-level opacity is not carried over.
			get { return (resource["MainTabItemTextForegroundBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the main tab item selected text foreground color.
		/// </summary>
		public Color MainTabItemSelectedTextForegroundBrush
		{
			get { return (resource["MainTabItemSelectedTextForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the list plain background color.
		/// </summary>
		public Color ListPlainBackgroundBrush
		{
			get { return (resource["ListPlainBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tool box list item foreground color.
		/// </summary>
		public Color ListBoxItemToolBoxForeground
		{
			// Tool box list items have foreground color and opacity, background, border, selected
			// background and selected foreground, each under its own key, and none derives from
			// another.
			get { return (resource["ListBoxItemToolBoxForegroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tool box list item foreground opacity.
		/// </summary>
		public double ListBoxItemToolBoxForegroundOpacity
		{
			get { return (resource["ListBoxItemToolBoxForegroundTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the tool box list item background color.
		/// </summary>
		public Color ListItemToolBoxBackground
		{
			get { return (resource["ListItemToolBoxBackgroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tool box list item border color.
		/// </summary>
		public Color ListItemToolBoxBorderBrush
		{
			get { return (resource["ListItemToolBoxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tool box list item selected background color.
		/// </summary>
		public Color ListItemToolBoxSelectedBackground
		{
			get { return (resource["ListItemToolBoxSelectedBackgroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tool box list item selected foreground color.
		/// </summary>
		public Color ListBoxItemToolBoxSelectedForeground
		{
			get { return (resource["ListBoxItemToolBoxSelectedForegroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the processor list border color.
		/// </summary>
		public Color ProcessorListBorderBrush
		{
			get { return (resource["ProcessorListBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the bullet color.
		/// </summary>
		public Color BulletBrush
		{
			get { return (resource["BulletBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tool tip heading background color.
		/// </summary>
		public Color ToolTipHeadingBackgroundBrush
		{
			get { return (resource["ToolTipHeadingBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the scroll bar background color.
		/// </summary>
		public Color ScrollBarBackgroundBrush
		{
			get { return (resource["ScrollBarBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the scroll bar border color.
		/// </summary>
		public Color ScrollBarBorderBrush
		{
			get { return (resource["ScrollBarBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the scroll bar thumb fill gradient stops.
		/// </summary>
		public GradientStopCollection ScrollBarThumbFillBrushGradientStop
		{
			// The scroll bar thumb fill is a gradient, while the scroll bar background, border and
			// corner are solid colors.
			get { return (resource["ScrollBarThumbFillBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the scroll bar thumb fill start point.
		/// </summary>
		public Point ScrollBarThumbFillBrushStartPoint
		{
			get { return (resource["ScrollBarThumbFillBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the scroll bar thumb fill end point.
		/// </summary>
		public Point ScrollBarThumbFillBrushEndPoint
		{
			get { return (resource["ScrollBarThumbFillBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the icon and color list selection gradient stops.
		/// </summary>
		public GradientStopCollection IconAndColorListSelectionBrushGradientStop
		{
			get { return (resource["IconAndColorListSelectionBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the icon and color list selection start point.
		/// </summary>
		public Point IconAndColorListSelectionBrushStartPoint
		{
			get { return (resource["IconAndColorListSelectionBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the icon and color list selection end point.
		/// </summary>
		public Point IconAndColorListSelectionBrushEndPoint
		{
			get { return (resource["IconAndColorListSelectionBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the scroll bar corner color.
		/// </summary>
		public Color ScrollbarCornerBrush
		{
			get { return (resource["ScrollbarCornerBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the upper corner radius for the area combo box.
		/// </summary>
		public CornerRadius UpperBorderRadiusForAreaComboBox
		{
			// CornerRadius takes its values in the order top-left, top-right, bottom-right,
			// bottom-left, so a ComboBoxCornerRadius of 3 gives (3,3,0,0), rounding only the top
			// corners. Convert.ToInt32 rounds a double to the nearest even integer on ties, so 2.5
			// becomes 2 and 3.5 becomes 4. A missing key becomes 0 and square corners.
			get { return new CornerRadius(Convert.ToInt32(resource["ComboBoxCornerRadius"]), Convert.ToInt32(resource["ComboBoxCornerRadius"]), 0, 0); }
		}

		/// <summary>
		/// Gets the lower corner radius for the area combo box.
		/// </summary>
		public CornerRadius LowerBorderRadiusForAreaComboBox
		{
			// This mirrors the upper radius: the same ComboBoxCornerRadius of 3 gives (0,0,3,3),
			// rounding only the two bottom corners, so together the two halves close into one
			// rounded outline.
			get { return new CornerRadius(0, 0, Convert.ToInt32(resource["ComboBoxCornerRadius"]), Convert.ToInt32(resource["ComboBoxCornerRadius"])); }
		}

		/// <summary>
		/// Gets the corner radius for a text box inside a combo box.
		/// </summary>
		public CornerRadius BorderRadiusTextBoxInsideComboBox
		{
			// Only top-left and bottom-left take TextBoxCornerRadius, so a value of 4 gives
			// (4,0,0,4), a box rounded on its left edge and square on the right. The key is read
			// twice per call.
			get { return new CornerRadius(Convert.ToInt32(resource["TextBoxCornerRadius"]), 0, 0, Convert.ToInt32(resource["TextBoxCornerRadius"])); }
		}

		/// <summary>
		/// Gets the text box foreground color.
		/// </summary>
		public Color TextBoxForegroundBrush
		{
			get { return (resource["TextBoxForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the text box border color.
		/// </summary>
		public Color TextBoxBorderBrushColor
		{
			// The property names end in Color while the keys end in BrushTheme, and the opacity
			// getter below reads the same entry.
			get { return (resource["TextBoxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the text box border opacity.
		/// </summary>
		public double TextBoxBorderBrushOpacity
		{
			get { return (resource["TextBoxBorderBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the text box background color.
		/// </summary>
		public Color TextBoxBackgroundBrushColor
		{
			get { return (resource["TextBoxBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the text box background opacity.
		/// </summary>
		public double TextBoxBackgroundBrushOpacity
		{
			get { return (resource["TextBoxBackgroundBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the calendar day background color.
		/// </summary>
		public Color CalenderDayBackgroundBrushColor
		{
			get { return (resource["CalenderDayBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the calendar day background opacity.
		/// </summary>
		public double CalenderDayBackgroundBrushOpacity
		{
			get { return (resource["CalenderDayBackgroundBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the text box caret color.
		/// </summary>
		public Color CaretBrushForTextBoxColor
		{
			get { return (resource["CaretBrushForTextBoxTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the selected text box border color.
		/// </summary>
		public Color SelectedTextBoxBorderBrushColor
		{
			// Selected, filled and unfilled text box borders are three entries, each with a color
			// and an opacity. Code that picks one by state must read both values of the entry it
			// picks.
			get { return (resource["SelectedTextBoxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the selected text box border opacity.
		/// </summary>
		public double SelectedTextBoxBorderBrushOpacity
		{
			get { return (resource["SelectedTextBoxBorderBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the filled text box border color.
		/// </summary>
		public Color FilledTextBoxBorderBrushColor
		{
			get { return (resource["FilledTextBoxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the filled text box border opacity.
		/// </summary>
		public double FilledTextBoxBorderBrushOpacity
		{
			get { return (resource["FilledTextBoxBorderBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the unfilled text box border color.
		/// </summary>
		public Color UnFilledTextBoxBorderBrushColor
		{
			get { return (resource["UnFilledTextBoxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the unfilled text box border opacity.
		/// </summary>
		public double UnFilledTextBoxBorderBrushOpacity
		{
			get { return (resource["UnFilledTextBoxBorderBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the combo box drop down border color.
		/// </summary>
		public Color ComboBoxDropDownBorderBrush
		{
			get { return (resource["ComboBoxDropDownBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box drop down text block foreground color.
		/// </summary>
		public Color ComboboxDropDownTextBlockForegroundBrushColor
		{
			get { return (resource["ComboboxDropDownTextBlockForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the normal combo box drop down border color.
		/// </summary>
		public Color ComboBoxDropDownBorderBrushNormal
		{
			get { return (resource["ComboBoxDropDownBorderBrushNormalTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box item selected without focus background color.
		/// </summary>
		public Color ComboBoxItemSelectedNoFocusBackground
		{
			// The combo box item getters from here on cover several states: selected without
			// focus, selected on hover, hover with focus, selected, and hover. Each state has a
			// background and a border read from its own key.
			get { return (resource["ComboBoxItemSelectedNoFocusBackgroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box item selected without focus border color.
		/// </summary>
		public Color ComboBoxItemSelectedNoFocusBorder
		{
			get { return (resource["ComboBoxItemSelectedNoFocusBorderTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box item selected hover background color.
		/// </summary>
		public Color ComboBoxItemSelectedHoverBackground
		{
			get { return (resource["ComboBoxItemSelectedHoverBackgroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box item selected hover border color.
		/// </summary>
		public Color ComboBoxItemSelectedHoverBorder
		{
			get { return (resource["ComboBoxItemSelectedHoverBorderTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box item hover focus background color.
		/// </summary>
		public Color ComboBoxItemHoverFocusBackground
		{
			get { return (resource["ComboBoxItemHoverFocusBackgroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box item hover focus border color.
		/// </summary>
		public Color ComboBoxItemHoverFocusBorder
		{
			get { return (resource["ComboBoxItemHoverFocusBorderTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box item selected background color.
		/// </summary>
		public Color ComboBoxItemSelectedBackground
		{
			get { return (resource["ComboBoxItemSelectedBackgroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box item selected border color.
		/// </summary>
		public Color ComboBoxItemSelectedBorder
		{
			get { return (resource["ComboBoxItemSelectedBorderTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box item hover background color.
		/// </summary>
		public Color ComboBoxItemHoverBackground
		{
			get { return (resource["ComboBoxItemHoverBackgroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box item hover border color.
		/// </summary>
		public Color ComboBoxItemHoverBorder
		{
			get { return (resource["ComboBoxItemHoverBorderTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box drop down text block foreground opacity.
		/// </summary>
		public double ComboboxDropDownTextBlockForegroundBrushOpacity
		{
			// This opacity pairs with ComboboxDropDownTextBlockForegroundBrushColor further up.
			// The two getters are not adjacent in the class but use the same key.
			get { return (resource["ComboboxDropDownTextBlockForegroundBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the focus visual rectangle color.
		/// </summary>
		public Color FocusVisualRectangleColor
		{
			get { return (resource["FocusVisualRectangleColorTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the focused combo box drop down text block foreground color.
		/// </summary>
		public Color ComboboxDropDownFocusedTextBlockForegroundBrush
		{
			get { return (resource["ComboboxDropDownFocusedTextBlockForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the engraving report text color.
		/// </summary>
		public Color EngravingReportTextBrush
		{
			// The key ends in BrushKey rather than BrushTheme, yet the entry is still read as a
			// SolidColorBrush, not as a Color.
			get { return (resource["EngravingReportTextBrushKey"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the project rename text color.
		/// </summary>
		public Color ProjectRenameTextBrush
		{
			get { return (resource["ProjectRenameTextBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the content foreground color.
		/// </summary>
		public Color ContentForegroundColor
		{
			get { return (resource["ContentForegroundColorTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the area tree view background color for combo boxes.
		/// </summary>
		public Color AreaTeeViewBackground
		{
			// The property name and the key differ: the key adds ForCombobox, so searching the
			// theme dictionaries for the property name does not find the entry.
			get { return (resource["AreaTeeViewBackgroundForCombobox"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the text box button border color.
		/// </summary>
		public Color TextBoxButtonBorderBrush
		{
			get { return (resource["TextBoxButtonBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the text box button border opacity.
		/// </summary>
		public double TextBoxButtonBorderOpacity
		{
			// This opacity getter is named without Brush, although it reads the same
			// TextBoxButtonBorderBrushTheme entry as the color above.
			get { return (resource["TextBoxButtonBorderBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the disabled foreground color for area functions.
		/// </summary>
		public Color DisabledForegroundBrushForAreaFuncBrushColor
		{
			get { return (resource["DisabledForegroundBrushForAreaFuncTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the disabled foreground opacity for area functions.
		/// </summary>
		public double DisabledForegroundBrushForAreaFuncOpacity
		{
			get { return (resource["DisabledForegroundBrushForAreaFuncTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the list box border color.
		/// </summary>
		public Color ListBoxBorderBrush
		{
			get { return (resource["ListBoxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the graph view list item highlighted selected background color.
		/// </summary>
		public Color GraphViewListItemHighLightSelectedBackground
		{
			// The entry is unboxed as a Color, and the key has no Theme suffix, so a
			// SolidColorBrush under this name throws InvalidCastException.
			get { return (Color)resource["GraphViewListItemHighLightSelectedBackground"]; }
		}

		/// <summary>
		/// Gets the time clock toggle button color.
		/// </summary>
		public Color TimeClockToggleButtonBrush
		{
			get { return (resource["TimeClockToggleButtonBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the identified device stack panel color.
		/// </summary>
		public Color IdentifiedDeviceStackPanelBrush
		{
			get { return (resource["IdentifiedDeviceStackPanelBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the time clock background color.
		/// </summary>
		public Color TimeClockBackgroundBrush
		{
			get { return (resource["TimeClockBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the date picker color.
		/// </summary>
		public Color DatePickerColor
		{
			get { return (resource["DatePickerColorTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the add time clock event color.
		/// </summary>
		public Color AddTimeClockEventColor
		{
			get { return (resource["AddTimeClockEventColorTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the time clock border color.
		/// </summary>
		public Color TimeClockBorderBrush
		{
			get { return (resource["TimeClockBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box separator color.
		/// </summary>
		public Color ComboboxSeparatorBrush
		{
			get { return (resource["ComboboxSeparatorBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the up arrow icon path fill color.
		/// </summary>
		public Color UpArrowIconPathFillBrush
		{
			// Up and down arrow fills are separate keys, and the stroke is split into an icon
			// stroke and a path stroke below.
			get { return (resource["UpArrowIconPathFillBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the down arrow icon path fill color.
		/// </summary>
		public Color DownArrowIconPathFillBrush
		{
			get { return (resource["DownArrowIconPathFillBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the up down arrow icon stroke color.
		/// </summary>
		public Color UpDownArrowIconStrokeBrush
		{
			get { return (resource["UpDownArrowIconStrokeBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the up down arrow icon path stroke color.
		/// </summary>
		public Color UpDownArrowIconPathStrokeBrush
		{
			get { return (resource["UpDownArrowIconPathStrokeBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the grid row background color.
		/// </summary>
		public Color GridRowBackgroundBrush
		{
			get { return (resource["GridRowBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the project name text box foreground color.
		/// </summary>
		public Color ProjectNameTextBoxForegroundBrush
		{
			get { return (resource["ProjectNameTextBoxForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the transfer border color.
		/// </summary>
		public Color TansferBorderBrush
		{
			get { return (resource["TansferBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the HVAC daily schedule border color.
		/// </summary>
		public Color HVAcDailyScheduleBorderBrush
		{
			get { return (resource["HVAcDailyScheduleBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the HVAC click here path color.
		/// </summary>
		public Color HVAcClickHerePathBrush
		{
			get { return (resource["HVAcClickHerePathBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the HVAC selected background color.
		/// </summary>
		public Color HVAcSelectedBackgroundBrush
		{
			get { return (resource["HVAcSelectedBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the disabled background color.
		/// </summary>
		public Color DisabledBackgroundBrush
		{
			get { return (resource["DisabledBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the disabled text block foreground color.
		/// </summary>
		public Color DisabledTextBlockForeground
		{
			get { return (resource["DisabledTextBlockForegroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the disabled text block foreground opacity.
		/// </summary>
		public double DisabledTextBlockForegroundOpacity
		{
			// Disabled text block dimming comes from this opacity. A value of 0.4, for example,
			// draws the text at 40 percent of the color's own alpha.
			get { return (resource["DisabledTextBlockForegroundTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the border color.
		/// </summary>
		public Color BorderBrush
		{
			// Despite its name, BorderBrush here is a Color, not a Brush. Binding it to a
			// Brush-typed property needs a SolidColorBrush built around it.
			get { return (resource["BorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the user profile border color.
		/// </summary>
		public Color UserProfileBorderBrush
		{
			get { return (resource["UserProfileBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the dark gray text color.
		/// </summary>
		public Color DarkGrayTextBrushKey
		{
			get { return (resource["DarkGrayTextBrushKeyTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the section caption text block foreground color.
		/// </summary>
		public Color SectionCaptionTextBlockForegroundBrush
		{
			get { return (resource["SectionCaptionTextBlockForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tool tip background color.
		/// </summary>
		public Color ToolTipBackgroundBrush
		{
			get { return (resource["ToolTipBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the live edit border background color.
		/// </summary>
		public Color LiveEditBorderBackgroundBrush
		{
			get { return (resource["LiveEditBorderBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the error background color.
		/// </summary>
		public Color ErrorBackgroundBrush
		{
			get { return (resource["ErrorBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the application main logo fill color.
		/// </summary>
		public Color ApplicationMainLogoFillBrush
		{
			get { return (resource["ApplicationMainLogoFillBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the sliding toggle button background color.
		/// </summary>
		public Color SlidingToggleButtonBackgroundBrush
		{
			get { return (resource["SlidingToggleButtonBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the box text block color for locations.
		/// </summary>
		public Color BoxTextBlockForLocBrush
		{
			get { return (resource["BoxTextBlockForLocBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the highlighted grid header color.
		/// </summary>
		public Color GridHeaderHighLightedColor
		{
			get { return (resource["GridHeaderHighLightedColorTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box selected loop layout background color.
		/// </summary>
		public Color ComboBoxSelectedlooplayoutBackgroundBrush
		{
			get { return (resource["ComboBoxSelectedlooplayoutBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the product selection text block foreground color.
		/// </summary>
		public Color ProductSelectionTextblockForeground
		{
			get { return (resource["ProductSelectionTextblockForegroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the document view background color.
		/// </summary>
		public Color DocumentViewBackgroundBrush
		{
			get { return (resource["DocumentViewBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the focused border color based on the document view.
		/// </summary>
		public Color BasedOnDocumentViewFocusedBorderBrush
		{
			get { return (resource["BasedOnDocumentViewFocusedBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the support file background color.
		/// </summary>
		public Color SupportFileBackgroundBrush
		{
			get { return (resource["SupportFileBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the exception popup text box foreground color.
		/// </summary>
		public Color ExceptionPopupTextBoxForegroundBrush
		{
			get { return (resource["ExceptionPopupTextBoxForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the disabled foreground color.
		/// </summary>
		public Color DisabledForegroundBrushColor
		{
			get { return (resource["DisabledForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the disabled foreground opacity.
		/// </summary>
		public double DisabledForegroundBrushOpacity
		{
			get { return (resource["DisabledForegroundBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the combo box type sub menu item text foreground color.
		/// </summary>
		public Color ComboboxTypeSubMenuItemTextForegroundBrushColor
		{
			// The property ends in BrushColor but the key ends in ColorTheme, and the opacity
			// getter below reads the same key.
			get { return (resource["ComboboxTypeSubMenuItemTextForegroundColorTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the combo box type sub menu item text foreground opacity.
		/// </summary>
		public double ComboboxTypeSubMenuItemTextForegroundBrushOpacity
		{
			get { return (resource["ComboboxTypeSubMenuItemTextForegroundColorTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the menu type combo box selected item background color.
		/// </summary>
		public Color ComboBoxMenuTypeSelectedItemBackgroundBrush
		{
			get { return (resource["ComboBoxMenuTypeSelectedItemBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the sub menu header path fill color.
		/// </summary>
		public Color SubmenuHeaderPathFillBrush
		{
			get { return (resource["SubmenuHeaderPathFillBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the menu type combo box border color.
		/// </summary>
		public Color MenuTypeComboBoxBorderBrush
		{
			get { return (resource["MenuTypeComboBoxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the menu type combo box background color.
		/// </summary>
		public Color MenuTypeComboBoxBackgroundBrush
		{
			get { return (resource["MenuTypeComboBoxBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the sub menu combo box popup border color.
		/// </summary>
		public Color SubmenuComboboxPopupBorderBrush
		{
			get { return (resource["SubmenuComboboxPopupBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the highlighted sub menu header background color.
		/// </summary>
		public Color SubmenuHeaderHighlightedBackgroundBrush
		{
			get { return (resource["SubmenuHeaderHighlightedBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the rectangle background color.
		/// </summary>
		public Color RectangleBackgroundBrush
		{
			get { return (resource["RectangleBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the sliding background color.
		/// </summary>
		public Color OblaniaSlidingBackgroundBrush
		{
			get { return (resource["OblaniaSlidingBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the tab item underline color.
		/// </summary>
		public Color TabItemUnderlineBrush
		{
			get { return (resource["TabItemUnderlineBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the custom panel text box foreground color.
		/// </summary>
		public Color CustomPanelTextBoxForegroundBrush
		{
			get { return (resource["CustomPanelTextBoxForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the information in circle path fill color.
		/// </summary>
		public Color InformationInCirclePathFillBrush
		{
			get { return (resource["InformationInCirclePathFillBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the information in circle path stroke color.
		/// </summary>
		public Color InformationInCirclePathStrockBrush
		{
			get { return (resource["InformationInCirclePathStrockBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the selected row color.
		/// </summary>
		public Color SelectedRowColorBrush
		{
			get { return (resource["SelectedRowColorBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the suggestions border color.
		/// </summary>
		public Color SuggestionsBorderBrushColor
		{
			get { return (resource["SuggestionsBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the suggestions border opacity.
		/// </summary>
		public double SuggestionsBorderBrushOpacity
		{
			get { return (resource["SuggestionsBorderBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the tutorials bubble control stroke color.
		/// </summary>
		public Color TutorialsBubbleControlStroke
		{
			get { return (resource["TutorialsBubbleControlStrokeTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the dotted border color.
		/// </summary>
		public Color DottedBorderColorBrush
		{
			get { return (resource["DottedBorderColorBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the step color.
		/// </summary>
		public Color StepColorBrush
		{
			get { return (resource["StepColorBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the icon color.
		/// </summary>
		public Color IconBrush
		{
			get { return (resource["IconBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the notification hover color.
		/// </summary>
		public Color NotificationHoverBrush
		{
			get { return (resource["NotificationHoverBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the secure manual control menu type background color.
		/// </summary>
		public Color SecureManualControlMenuTypeBackgroundBrush
		{
			get { return (resource["SecureManualControlMenuTypeBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the default combo box item mouse over background color.
		/// </summary>
		public Color ComboBoxItemMouseoverDefaultBackgroundBrush
		{
			// The key ends in BrushTheme, yet the entry is unboxed as a Color, so each theme must
			// store a Color under it.
			get { return (Color)resource["ComboBoxItemMouseoverDefaultBackgroundBrushTheme"]; }
		}

		/// <summary>
		/// Gets the connection line color.
		/// </summary>
		public Color ConnectionLineBrush
		{
			get { return (resource["ConnectionLineBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the highlight color.
		/// </summary>
		public Color HighlightBrush
		{
			get { return (resource["HighlightBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the check box check mark color.
		/// </summary>
		public Color CheckBoxCheckMarkBrush
		{
			get { return (resource["CheckBoxCheckMarkBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the check box border color.
		/// </summary>
		public Color CheckBoxBorderBrushColor
		{
			// The check box border exposes color and opacity, while the blue border variant below
			// exposes only a color.
			get { return (resource["CheckBoxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the check box border opacity.
		/// </summary>
		public double CheckBoxBorderBrushOpacity
		{
			get { return (resource["CheckBoxBorderBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the blue check box border color.
		/// </summary>
		public Color CheckBoxBlueBorderBrush
		{
			get { return (resource["CheckBoxBlueBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the check box intermediate rectangle gradient stops.
		/// </summary>
		public GradientStopCollection CheckBoxIntermediateRectangleGradientStop
		{
			// As with the other split gradients, stops and points come from separate lookups of
			// CheckBoxIntermediateRectangleBrushTheme.
			get { return (resource["CheckBoxIntermediateRectangleBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the check box intermediate rectangle start point.
		/// </summary>
		public Point CheckBoxIntermediateRectangleStartPoint
		{
			get { return (resource["CheckBoxIntermediateRectangleBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the check box intermediate rectangle end point.
		/// </summary>
		public Point CheckBoxIntermediateRectangleEndPoint
		{
			get { return (resource["CheckBoxIntermediateRectangleBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the device link border color.
		/// </summary>
		public Color DeviceLinkBorderBrush
		{
			get { return (resource["DeviceLinkBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the big numeric up down control up arrow background gradient stops.
		/// </summary>
		public GradientStopCollection NumericUpDownBigControlUpArrowBackgroundBrushGradientStop
		{
			// The up-arrow background of the big numeric control exposes stops, transform, points
			// and mapping mode, but no opacity.
			get { return (resource["NumericUpDownBigControlUpArrowBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the big numeric up down control up arrow background transform.
		/// </summary>
		public Transform NumericUpDownBigControlUpArrowBackgroundBrushTransform
		{
			get { return (resource["NumericUpDownBigControlUpArrowBackgroundBrushTheme"] as LinearGradientBrush).Transform; }
		}

		/// <summary>
		/// Gets the big numeric up down control up arrow background start point.
		/// </summary>
		public Point NumericUpDownBigControlUpArrowBackgroundBrushStartPoint
		{
			get { return (resource["NumericUpDownBigControlUpArrowBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the big numeric up down control up arrow background end point.
		/// </summary>
		public Point NumericUpDownBigControlUpArrowBackgroundBrushEndPoint
		{
			get { return (resource["NumericUpDownBigControlUpArrowBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the big numeric up down control up arrow background mapping mode.
		/// </summary>
		public BrushMappingMode NumericUpDownBigControlUpArrowBackgroundBrushMappingMode
		{
			get { return (resource["NumericUpDownBigControlUpArrowBackgroundBrushTheme"] as LinearGradientBrush).MappingMode; }
		}

		/// <summary>
		/// Gets the first horizontal line gradient stops.
		/// </summary>
		public GradientStopCollection HorizontalLineColor1GradientStops
		{
			// Only the stops of HorizontalLineColor1Theme are exposed, while
			// HorizontalLineColor2Theme below also has points, so a consumer must supply its own
			// geometry for the first line.
			get { return (resource["HorizontalLineColor1Theme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the second horizontal line gradient stops.
		/// </summary>
		public GradientStopCollection HorizontalLineColor2GradientStop
		{
			get { return (resource["HorizontalLineColor2Theme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the second horizontal line start point.
		/// </summary>
		public Point HorizontalLineColor2StartPoint
		{
			get { return (resource["HorizontalLineColor2Theme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the second horizontal line end point.
		/// </summary>
		public Point HorizontalLineColor2EndPoint
		{
			get { return (resource["HorizontalLineColor2Theme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the fully opaque screen background gradient stops.
		/// </summary>
		public GradientStopCollection ScreenBackgroundBrushFullyOpaqueGradientStop
		{
			// The name alone does not make this entry opaque. Each stop's alpha still comes from
			// the theme dictionary, and no opacity getter exists for this key.
			get { return (resource["ScreenBackgroundBrushFullyOpaqueTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the fully opaque screen background transform.
		/// </summary>
		public Transform ScreenBackgroundBrushFullyOpaqueTransform
		{
			get { return (resource["ScreenBackgroundBrushFullyOpaqueTheme"] as LinearGradientBrush).Transform; }
		}

		/// <summary>
		/// Gets the fully opaque screen background start point.
		/// </summary>
		public Point ScreenBackgroundBrushFullyOpaqueStartPoint
		{
			get { return (resource["ScreenBackgroundBrushFullyOpaqueTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the fully opaque screen background end point.
		/// </summary>
		public Point ScreenBackgroundBrushFullyOpaqueEndPoint
		{
			get { return (resource["ScreenBackgroundBrushFullyOpaqueTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the fully opaque screen background mapping mode.
		/// </summary>
		public BrushMappingMode ScreenBackgroundBrushFullyOpaqueMappingMode
		{
			get { return (resource["ScreenBackgroundBrushFullyOpaqueTheme"] as LinearGradientBrush).MappingMode; }
		}

		/// <summary>
		/// Gets the big numeric up down control background gradient stops.
		/// </summary>
		public GradientStopCollection NumericUpDownBigControlBackgroundBrushGradientStop
		{
			// The big numeric control background is exposed like the up-arrow background above,
			// but from its own key.
			get { return (resource["NumericUpDownBigControlBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the big numeric up down control background transform.
		/// </summary>
		public Transform NumericUpDownBigControlBackgroundBrushTransform
		{
			get { return (resource["NumericUpDownBigControlBackgroundBrushTheme"] as LinearGradientBrush).Transform; }
		}

		/// <summary>
		/// Gets the big numeric up down control background start point.
		/// </summary>
		public Point NumericUpDownBigControlBackgroundBrushStartPoint
		{
			get { return (resource["NumericUpDownBigControlBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the big numeric up down control background end point.
		/// </summary>
		public Point NumericUpDownBigControlBackgroundBrushEndPoint
		{
			get { return (resource["NumericUpDownBigControlBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the big numeric up down control background mapping mode.
		/// </summary>
		public BrushMappingMode NumericUpDownBigControlBackgroundBrushMappingMode
		{
			get { return (resource["NumericUpDownBigControlBackgroundBrushTheme"] as LinearGradientBrush).MappingMode; }
		}

		/// <summary>
		/// Gets the question in circle stroke color.
		/// </summary>
		public Color IHAQuestionInCircleStrokeBrush
		{
			get { return (resource["IHAQuestionInCircleStrokeBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the question mark color.
		/// </summary>
		public Color IHAQuestionMarkBrush
		{
			get { return (resource["IHAQuestionMarkBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the floor plan green palette gradient stops.
		/// </summary>
		public GradientStopCollection FloorPlanGreenGradientColorPalatteBrushGradientStop
		{
			get { return (resource["FloorPlanGreenGradientColorPalatteBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the floor plan green palette start point.
		/// </summary>
		public Point FloorPlanGreenGradientColorPalatteBrushStartPoint
		{
			get { return (resource["FloorPlanGreenGradientColorPalatteBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the floor plan green palette end point.
		/// </summary>
		public Point FloorPlanGreenGradientColorPalatteBrushEndPoint
		{
			get { return (resource["FloorPlanGreenGradientColorPalatteBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the gray button gradient stops.
		/// </summary>
		public GradientStopCollection GrayButtonBrushGradientStop
		{
			get { return (resource["GrayButtonBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the gray button start point.
		/// </summary>
		public Point GrayButtonBrushStartPoint
		{
			get { return (resource["GrayButtonBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the gray button end point.
		/// </summary>
		public Point GrayButtonBrushEndPoint
		{
			get { return (resource["GrayButtonBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the track background color.
		/// </summary>
		public Color TrackBackgroundColor
		{
			get { return (resource["TrackBackgroundColorTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the as-built map floor hover color.
		/// </summary>
		public Color AsBuiltMapFloorHoverBrush
		{
			get { return (resource["AsBuiltMapFloorHoverBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the floor plan selection background color.
		/// </summary>
		public Color FloorPlanSelectionBackgroundBrush
		{
			get { return (resource["FloorPlanSelectionBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the floor plan panel header color.
		/// </summary>
		public Color FloorPlanPanelHeaderBrush
		{
			get { return (resource["FloorPlanPanelHeaderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the floor plan left view background color.
		/// </summary>
		public Color FloorPlanLeftViewBackgroundBrush
		{
			get { return (resource["FloorPlanLeftViewBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the transparent combo box border color.
		/// </summary>
		public Color TransparentComboboxBorderBrushColor
		{
			get { return (resource["TransparentComboboxBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the transparent combo box border opacity.
		/// </summary>
		public double TransparentComboboxBorderBrushOpacity
		{
			get { return (resource["TransparentComboboxBorderBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the status background gradient stops.
		/// </summary>
		public GradientStopCollection StatusBackgroundBrushGradientStop
		{
			get { return (resource["StatusBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the status background start point.
		/// </summary>
		public Point StatusBackgroundBrushStartPoint
		{
			get { return (resource["StatusBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the status background end point.
		/// </summary>
		public Point StatusBackgroundBrushEndPoint
		{
			get { return (resource["StatusBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the combo box border gradient stops.
		/// </summary>
		public GradientStopCollection ComboBoxBorderBrushGradientStop
		{
			// Unlike RegularComboBoxBorderBrushTheme above, ComboBoxBorderBrushTheme is a
			// gradient. The cast to LinearGradientBrush fails if a theme stores a solid color
			// under this key.
			get { return (resource["ComboBoxBorderBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the combo box border start point.
		/// </summary>
		public Point ComboBoxBorderBrushStartPoint
		{
			get { return (resource["ComboBoxBorderBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the combo box border end point.
		/// </summary>
		public Point ComboBoxBorderBrushEndPoint
		{
			get { return (resource["ComboBoxBorderBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the combo box border opacity.
		/// </summary>
		public double ComboBoxBorderBrushOpacity
		{
			get { return (resource["ComboBoxBorderBrushTheme"] as LinearGradientBrush).Opacity; }
		}

		/// <summary>
		/// Gets the progress bar indicator border gradient stops.
		/// </summary>
		public GradientStopCollection ProgressbarProgressIndicatorBorderBrushGradientStop
		{
			get { return (resource["ProgressbarProgressIndicatorBorderBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the progress bar indicator border start point.
		/// </summary>
		public Point ProgressbarProgressIndicatorBorderBrushStartPoint
		{
			get { return (resource["ProgressbarProgressIndicatorBorderBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the progress bar indicator border end point.
		/// </summary>
		public Point ProgressbarProgressIndicatorBorderBrushEndPoint
		{
			get { return (resource["ProgressbarProgressIndicatorBorderBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the numeric up down control button background gradient stops.
		/// </summary>
		public GradientStopCollection NumericUpDownControlButtonBackgroundBrushGradientStop
		{
			get { return (resource["NumericUpDownControlButtonBackgroundBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the numeric up down control button background start point.
		/// </summary>
		public Point NumericUpDownControlButtonBackgroundBrushStartPoint
		{
			get { return (resource["NumericUpDownControlButtonBackgroundBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the numeric up down control button background end point.
		/// </summary>
		public Point NumericUpDownControlButtonBackgroundBrushEndPoint
		{
			get { return (resource["NumericUpDownControlButtonBackgroundBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the numeric up down control first top layer fill gradient stops.
		/// </summary>
		public GradientStopCollection NumericUpDownControlTopLayer1FillBrushGradientStop
		{
			// TopLayer1 is a gradient, while TopLayer2 below is a solid color, so the two layers
			// are read as different brush types.
			get { return (resource["NumericUpDownControlTopLayer1FillBrushTheme"] as LinearGradientBrush).GradientStops; }
		}

		/// <summary>
		/// Gets the numeric up down control first top layer fill start point.
		/// </summary>
		public Point NumericUpDownControlTopLayer1FillBrushStartPoint
		{
			get { return (resource["NumericUpDownControlTopLayer1FillBrushTheme"] as LinearGradientBrush).StartPoint; }
		}

		/// <summary>
		/// Gets the numeric up down control first top layer fill end point.
		/// </summary>
		public Point NumericUpDownControlTopLayer1FillBrushEndPoint
		{
			get { return (resource["NumericUpDownControlTopLayer1FillBrushTheme"] as LinearGradientBrush).EndPoint; }
		}

		/// <summary>
		/// Gets the numeric up down control second top layer fill color.
		/// </summary>
		public Color NumericUpDownControlTopLayer2FillBrush
		{
			get { return (resource["NumericUpDownControlTopLayer2FillBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the numeric up down control stroke color.
		/// </summary>
		public Color NumericUpDownControlStrokeBrush
		{
			get { return (resource["NumericUpDownControlStrokeBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the disabled numeric up down control button background color.
		/// </summary>
		public Color DisabledNumericUpDownControlButtonBackgroundBrush
		{
			// The disabled and red button backgrounds are plain colors, in contrast to the
			// gradient used for the normal button background above.
			get { return (resource["DisabledNumericUpDownControlButtonBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the red numeric up down control button background color.
		/// </summary>
		public Color RedNumericUpDownControlButtonBackgroundBrush
		{
			get { return (resource["RedNumericUpDownControlButtonBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the default context menu background color.
		/// </summary>
		public Color ContextMenuDefaultStyleBackgroundBrush
		{
			get { return (resource["ContextMenuDefaultStyleBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the sub menu item with check box background color.
		/// </summary>
		public Color SubMenuItemWithCheckBoxBackgroundBrush
		{
			get { return (resource["SubMenuItemWithCheckBoxBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the sub menu item with check box mouse over background color.
		/// </summary>
		public Color SubMenuItemWithCheckBoxMouseOverBackgroundBrush
		{
			get { return (resource["SubMenuItemWithCheckBoxMouseOverBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the sub menu header popup background color.
		/// </summary>
		public Color SubmenuHeaderPopupBackgroundBrush
		{
			get { return (resource["SubmenuHeaderPopupBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the sub menu header popup border color.
		/// </summary>
		public Color SubmenuHeaderPopupBorderBrush
		{
			get { return (resource["SubmenuHeaderPopupBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the filter toggle button border color.
		/// </summary>
		public Color FilterToggleButtonBorderBrush
		{
			// The filter toggle button has border, background, mouse-over background and
			// highlighted background entries, and nothing in this class chooses among them by
			// state.
			get { return (resource["FilterToggleButtonBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the filter toggle button background color.
		/// </summary>
		public Color FilterToggleButtonBackgroundBrush
		{
			get { return (resource["FilterToggleButtonBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the filter toggle button mouse over background color.
		/// </summary>
		public Color FilterToggleButtonMouseOverBackgroundBrush
		{
			get { return (resource["FilterToggleButtonMouseOverBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the highlighted filter toggle button background color.
		/// </summary>
		public Color FilterToggleButtonHighlightedBackgroundBrush
		{
			get { return (resource["FilterToggleButtonHighlightedBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the error warning background color.
		/// </summary>
		public Color ErrorWarningBackgroundBrush
		{
			get { return (resource["ErrorWarningBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the device location box number text box color.
		/// </summary>
		public Color DeviceLocationBoxNumberTextBoxBrush
		{
			get { return (resource["DeviceLocationBoxNumberTextBoxBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the device location box number text box opacity.
		/// </summary>
		public double DeviceLocationBoxNumberTextBoxBrushOpacity
		{
			// This opacity comes from the same entry as the box number text box color above.
			get { return (resource["DeviceLocationBoxNumberTextBoxBrushTheme"] as SolidColorBrush).Opacity; }
		}

		/// <summary>
		/// Gets the appearance background color.
		/// </summary>
		public Color AppearanceBackgroundBrush
		{
			get { return (resource["AppearanceBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the appearance device item border color.
		/// </summary>
		public Color AppearanceDeviceItemBorderBrush
		{
			get { return (resource["AppearanceDeviceItemBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the activate device highlighted row color.
		/// </summary>
		public Color ActivateDeviceHighlightedRowBrush
		{
			// The normal and addressing-mode highlight rows read two keys, and nothing here
			// chooses between them.
			get { return (resource["ActivateDeviceHighlightedRowBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the activate device highlighted row color in addressing mode.
		/// </summary>
		public Color ActivateDeviceHighlightedRowInAddressingModeBrush
		{
			get { return (resource["ActivateDeviceHighlightedRowInAddressingModeBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the notification banner background color.
		/// </summary>
		public Color NotificationBannerBackgroundBrush
		{
			get { return (resource["NotificationBannerBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the notification banner text block foreground color.
		/// </summary>
		public Color NotificationTextblockForeground
		{
			get { return (resource["NotificationBannerTextblockForegroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the transfer details in progress text foreground color.
		/// </summary>
		public Color TransferDetailsInProgressTextForeground
		{
			// The four transfer-details foregrounds, for in-progress, success, failed and warning,
			// are separate entries, and no mapping from a status value to a color is made here.
			get { return (resource["TransferDetailsInProgressTextForegroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the transfer details success text foreground color.
		/// </summary>
		public Color TransferDetailsSuccessTextForeground
		{
			get { return (resource["TransferDetailsSuccessTextForegroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the transfer details failed text foreground color.
		/// </summary>
		public Color TransferDetailsFailedTextForeground
		{
			get { return (resource["TransferDetailsFailedTextForegroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the transfer details warning text foreground color.
		/// </summary>
		public Color TransferDetailsWarningTextForeground
		{
			get { return (resource["TransferDetailsWarningTextForegroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the list item highlight border color.
		/// </summary>
		public Color ListItemHighLightBorderBrush
		{
			get { return (resource["ListItemHighLightBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the list item highlighted selected background color.
		/// </summary>
		public Color ListItemHighLightSelectedBackgroundBrush
		{
			// This is another Color-valued entry without the Theme suffix, and the selected
			// foreground below follows the same pattern.
			get { return (Color)resource["ListItemHighLightSelectedBackgroundBrush"]; }
		}

		/// <summary>
		/// Gets the list item highlighted selected foreground color.
		/// </summary>
		public Color ListItemHighLightSelectedForegroundBrush
		{
			get { return (Color)resource["ListItemHighLightSelectedForegroundBrush"]; }
		}

		/// <summary>
		/// Gets the quote popup grid color.
		/// </summary>
		public Color QuotePopupGridBrush
		{
			get { return (resource["QuotePopupGridBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the material grid difference text block foreground color.
		/// </summary>
		public Color MaterialGridDiffTextblockForegroundBrush
		{
			get { return (resource["MaterialGridDiffTextblockForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the quote popup text box background color.
		/// </summary>
		public Color QuotePopupTextBoxBackgroundBrush
		{
			get { return (resource["QuotePopupTextBoxBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the line adorner color.
		/// </summary>
		public Color LineAdornerBrush
		{
			get { return (resource["LineAdornerBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the calendar date border color.
		/// </summary>
		public Color CalendarDateBorderBrush
		{
			get { return (resource["CalendarDateBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the active calendar date border color.
		/// </summary>
		public Color CalendarDateActiveBorderBrush
		{
			get { return (resource["CalendarDateActiveBorderBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the default error text foreground color.
		/// </summary>
		public Color DefaultErrorTextForegroundBrush
		{
			// Default error text has its own key, distinct from DefaultRedTextForegroundBrush near
			// the top.
			get { return (resource["DefaultErrorTextForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the report PDF text block foreground color.
		/// </summary>
		public Color ReportPDFTextblockForeground
		{
			get { return (resource["ReportPDFTextblockForegroundTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the edit RFI group heading text block background color.
		/// </summary>
		public Color EditRFIGroupHeadingTextBlockBackgroundBrush
		{
			get { return (resource["EditRFIGroupHeadingTextBlockBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the calendar popup background color.
		/// </summary>
		public Color CalendarPopupBackgroundBrush
		{
			get { return (resource["CalendarPopupBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the highlighted time picker arrow button background color.
		/// </summary>
		public Color TimePickerArrowButtonHighlightedBackgroundBursh
		{
			get { return (resource["TimePickerArrowButtonHighlightedBackgroundBurshTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the primary icon brush.
		/// </summary>
		public SolidColorBrush TenzingIconPrimaryBrush
		{
			// This returns the brush object rather than its Color, as do the success and error
			// getters below, so it gives null instead of an exception when the entry is absent.
			get { return resource["TenzingIconPrimaryBrushTheme"] as SolidColorBrush; }
		}

		/// <summary>
		/// Gets the success icon brush.
		/// </summary>
		public SolidColorBrush TenzingIconSuccessBrush
		{
			get { return resource["TenzingIconSuccessBrushTheme"] as SolidColorBrush; }
		}

		/// <summary>
		/// Gets the error icon brush.
		/// </summary>
		public SolidColorBrush TenzingIconErrorBrush
		{
			get { return resource["TenzingIconErrorBrushTheme"] as SolidColorBrush; }
		}

		/// <summary>
		/// Gets the good link status background color.
		/// </summary>
		public Color CcxLinkStatusGoodBackgroundBrush
		{
			// The four link status backgrounds, good, okay, poor and offline, are separate
			// entries, and choosing one from a measured status is not done here.
			get { return (resource["CcxLinkStatusGoodBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the okay link status background color.
		/// </summary>
		public Color CcxLinkStatusOkayBackgroundBrush
		{
			get { return (resource["CcxLinkStatusOkayBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the poor link status background color.
		/// </summary>
		public Color CcxLinkStatusPoorBackgroundBrush
		{
			get { return (resource["CcxLinkStatusPoorBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the offline link status background color.
		/// </summary>
		public Color CcxLinkStatusOfflineBackgroundBrush
		{
			get { return (resource["CcxLinkStatusOfflineBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics secondary text color.
		/// </summary>
		public Color NetworkDiagnosticsSecondaryTextBrush
		{
			get { return (resource["NetworkDiagnosticsSecondaryTextBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics not started status background color.
		/// </summary>
		public Color NetworkDiagnosticsNotStartedStatusBackgroundBrush
		{
			// Network diagnostics status backgrounds cover not started, good, warning, info and
			// fail as five independent keys.
			get { return (resource["NetworkDiagnosticsNotStartedStatusBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics good status background color.
		/// </summary>
		public Color NetworkDiagnosticsGoodStatusBackgroundBrush
		{
			get { return (resource["NetworkDiagnosticsGoodStatusBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics warning status background color.
		/// </summary>
		public Color NetworkDiagnosticsWarningStatusBackgroundBrush
		{
			get { return (resource["NetworkDiagnosticsWarningStatusBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics info status background color.
		/// </summary>
		public Color NetworkDiagnosticsInfoStatusBackgroundBrush
		{
			get { return (resource["NetworkDiagnosticsInfoStatusBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics fail status background color.
		/// </summary>
		public Color NetworkDiagnosticsFailStatusBackgroundBrush
		{
			get { return (resource["NetworkDiagnosticsFailStatusBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics bench panel background color.
		/// </summary>
		public Color NetworkDiagnosticsBenchPanelBackgroundBrush
		{
			get { return (resource["NetworkDiagnosticsBenchPanelBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics session header background color.
		/// </summary>
		public Color NetworkDiagnosticsSessionHeaderBackgroundBrush
		{
			get { return (resource["NetworkDiagnosticsSessionHeaderBackgroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics passed glyph color.
		/// </summary>
		public Color NetworkDiagnosticsPassedGlyphBrush
		{
			// Glyph colors exist for passed, failed, running and stopped, while pill foregrounds
			// exist only for failed and stopped.
			get { return (resource["NetworkDiagnosticsPassedGlyphBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics failed pill foreground color.
		/// </summary>
		public Color NetworkDiagnosticsFailedPillForegroundBrush
		{
			get { return (resource["NetworkDiagnosticsFailedPillForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics stopped pill foreground color.
		/// </summary>
		public Color NetworkDiagnosticsStoppedPillForegroundBrush
		{
			get { return (resource["NetworkDiagnosticsStoppedPillForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics failed glyph color.
		/// </summary>
		public Color NetworkDiagnosticsFailedGlyphBrush
		{
			get { return (resource["NetworkDiagnosticsFailedGlyphBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics running glyph color.
		/// </summary>
		public Color NetworkDiagnosticsRunningGlyphBrush
		{
			get { return (resource["NetworkDiagnosticsRunningGlyphBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics stopped glyph color.
		/// </summary>
		public Color NetworkDiagnosticsStoppedGlyphBrush
		{
			get { return (resource["NetworkDiagnosticsStoppedGlyphBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics history name color.
		/// </summary>
		public Color NetworkDiagnosticsHistoryNameBrush
		{
			get { return (resource["NetworkDiagnosticsHistoryNameBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics passed count foreground color.
		/// </summary>
		public Color NetworkDiagnosticsCountPassedForegroundBrush
		{
			// The passed and failed count foregrounds are the last entries read. Like every getter
			// above, they throw when the active theme dictionary lacks the key.
			get { return (resource["NetworkDiagnosticsCountPassedForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Gets the network diagnostics failed count foreground color.
		/// </summary>
		public Color NetworkDiagnosticsCountFailedForegroundBrush
		{
			get { return (resource["NetworkDiagnosticsCountFailedForegroundBrushTheme"] as SolidColorBrush).Color; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BrushResourceManager"/> class.
		/// </summary>
		private BrushResourceManager()
		{
			// Subscribing before the load means any theme change announced after this point
			// reaches OnSelectedThemeChanged. No handler in this class removes the subscription.
			ThemeManager.SelectedThemeChanged += OnSelectedThemeChanged;
			// Both theme paths are handed over, and ResourceHelper chooses which one to load. The
			// result becomes the dictionary every getter indexes; if it is null, every getter
			// throws NullReferenceException on first use.
			resource = ResourceHelper.GetResourceOnLoad(defaultThemeBrushResouce, darkThemeBrushResource);
			// This raises the same all-properties notification as the two handlers.
			// PropertyChanged?.Invoke does nothing when no handler is attached.
			NotifyPropertyChanged("");
		}

		/// <summary>
		/// Configures the event subscriptions used to reload the brushes when the theme is refreshed.
		/// </summary>
		public void ConfigureEventSubscriptions()
		{
			// The constructor does not call this method. Until a caller invokes it,
			// RefreshedThemeEvent messages do not reach OnThemeRefreshed, and the dictionary stays
			// as the constructor or the last theme selection left it.
			ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnThemeRefreshed, UICommunicationType.RefreshedThemeEvent);
		}

		/// <summary>
		/// Called when [theme refreshed].
		/// </summary>
		/// <param name="obj">The object.</param>
		private void OnThemeRefreshed(UICommunicationEventArgs obj)
		{
			// The reload uses the same call as the constructor rather than the theme-specific one,
			// so ResourceHelper decides between the default and dark paths, and the event
			// arguments are not consulted.
			resource = ResourceHelper.GetResourceOnLoad(defaultThemeBrushResouce, darkThemeBrushResource);
			// The notification comes after the assignment. Raising it first would let bindings
			// re-read the old dictionary and keep stale colors; the empty name makes them re-read
			// every property.
			Instance.NotifyPropertyChanged("");
		}

		/// <summary>
		/// Called when [selected theme changed].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="Belridor.Gulliver.CommonWpfControls.Themes"/> instance containing the event data.</param>
		private void OnSelectedThemeChanged(object sender, CommonWpfControls.Themes e)
		{
			// The newly selected theme e is passed along with both paths so ResourceHelper can
			// pick the matching dictionary. The previous dictionary is simply dropped from the
			// field, and any Color or Point already handed out keeps its old value.
			resource = ResourceHelper.GetResourceOnSelectedThemeChange(e, defaultThemeBrushResouce, darkThemeBrushResource);
			// This follows the same order as the refresh handler, swap first and notify second, so
			// every getter read during the notification already indexes the new dictionary.
			Instance.NotifyPropertyChanged("");
		}
		#endregion // Properties

		#region Events
		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Notifies the property changed.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		private void NotifyPropertyChanged(string propertyName = "")
		{
			// The null-conditional invoke reads the handler list once, so a handler detaching
			// during the call cannot cause a null dereference, and nothing is raised when nobody
			// is subscribed. Every call site passes an empty name, which WPF treats as a change to
			// all properties.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion // Events
	}

}
