/*
 * Turns a set of dependency properties into the look of the keypad drawing built in the XAML. Most
 * property callbacks act directly on named elements: they change a margin, a visibility or an
 * opacity, or they move to a visual state. Colours reach the drawing only through ElementName
 * bindings. Lid state lives in two places: the isLidClosed field, flipped by the lid buttons in
 * LidButtonsTemplate, and a "TopLidCoverVisibility" notification. That notification comes back
 * through the base PropertyChanged event to the handler attached in the constructor, which also
 * swaps faceplate finish images when the base raises "Finish".
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Media.Animation;
using System.ComponentModel;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using ColorFinish = Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish;

namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "StripeGloss", GroupName = "StripeFinishes")]
    [TemplateVisualState(Name = "StripeSatin", GroupName = "StripeFinishes")]
    [TemplateVisualState(Name = "StripeStone", GroupName = "StripeFinishes")]
    [TemplateVisualState(Name = "StripeBrightMetal", GroupName = "StripeFinishes")]
    [TemplateVisualState(Name = "StripeSatinMetal", GroupName = "StripeFinishes")]
    [TemplateVisualState(Name = "StripeAntiqueMetal", GroupName = "StripeFinishes")]
    [TemplateVisualState(Name = "StripeAnodized", GroupName = "StripeFinishes")]
    [TemplateVisualState(Name = "ThreeZones", GroupName = "Zones")]
    [TemplateVisualState(Name = "FourZones", GroupName = "Zones")]
    [TemplateVisualState(Name = "SixZones", GroupName = "Zones")]
    [TemplateVisualState(Name = "OneShadeGroup", GroupName = "ShadeGroups")]
    [TemplateVisualState(Name = "TwoShadeGroups", GroupName = "ShadeGroups")]
    [TemplateVisualState(Name = "ThreeShadeGroups", GroupName = "ShadeGroups")]
    [TemplateVisualState(Name = "NoShadeGroups", GroupName = "ShadeGroups")]
    public partial class NonInteractiveRealisticGrafikEyeQS : RealisticControlBase
    {
        #region Constants

        /// <summary>
        /// The constructor passes this relative path to the base class. The FindResource keys used
        /// below, such as GrafikEyeQSTopSectionClosedLid, are expected to be reachable through it.
        /// </summary>
        private const string ResourceDictionaryName = "GrafikEye/GrafikEyeResources.xaml";

        /// <summary>
        /// Group and key that IsShowColorChecked passes to PreferenceManager to read the connected
        /// user's print-in-colour setting.
        /// </summary>
        private const string EngravingReportPrintOptionPreferenceGroup = "EngravingReportPrintOptionPreferenceGroup";
        private const string PrintInColor = "PrintInColor"; 

        #endregion

		#region "Dependency Properties"

		/// <summary>
		/// Dependency property enables selection highlight.  Set this to true if you wish to prevent this control
		/// from using the system defined selection highlight color.  This property only affects the "Selecet" and "NotSelected" states.
		/// </summary>
		public static readonly DependencyProperty DisableSelectionHighlightProperty = DependencyProperty.Register(
			"DisableSelectionHighlight",
			typeof(bool),
			typeof(NonInteractiveRealisticGrafikEyeQS),
			new UIPropertyMetadata(false, DisableSelectionHighlightChanged));

		public bool DisableSelectionHighlight
		{
			get { return (bool)GetValue(DisableSelectionHighlightProperty); }
			set { SetValue(DisableSelectionHighlightProperty, value); }
		}

		/// <summary>
		/// A true value sets the SelectionHighlight path to zero opacity, which hides it. A false
		/// value gives it a nonzero opacity again. Nothing else about selection changes here.
		/// </summary>
		private static void DisableSelectionHighlightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (NonInteractiveRealisticGrafikEyeQS)d;
			if ((bool)e.NewValue)
			{
				control.SelectionHighlight.Opacity = 0.0;
			}
			else
			{
				control.SelectionHighlight.Opacity = 100;
			}
		}
		#endregion

        /// <summary>
        /// Backing field for IsLidClosed. It starts open, and only LidOpenClosedButton_Click flips
        /// it; setting TopLidCoverVisibility or ToplidVisibility redraws a closed lid without
        /// touching this field.
        /// </summary>
        private bool isLidClosed = false;

        public bool IsLidClosed
        {
            get
            {
                return isLidClosed;
            }
        }

        /// <summary>
        /// Read fresh from the preference store on every access, with nothing cached. A value
        /// changed elsewhere therefore takes effect the next time the closed lid is drawn.
        /// </summary>
        public bool IsShowColorChecked
        {
            get
            {
                PreferenceManager preferenceManager = Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance;
                PreferenceDomainObjectBase preference = preferenceManager.GetPreference(EngravingReportPrintOptionPreferenceGroup, PrintInColor, PreferenceTypes.ConnectedUser);
                // The stored value is cast straight to int. The getter returns true only for
                // exactly 1, so 0 or any other number means no colour printing.
                int isNoColorPrintChecked = (int)preference.PreferenceValue;
                return isNoColorPrintChecked == 1; //1 for color in printing
            }

        }

        /// <summary>
        /// Boolean value.True if it the colowould be filled and doesnot shows the clored drawing brush
        /// </summary>
        public bool ShowWithoutColoredDrawingBrush
        {
            // Has no change callback, so it matters only when the TopLidCoverVisibility
            // notification is handled. Changing it afterwards does not redraw an already closed
            // lid.
            get { return (bool)GetValue(ShowWithoutColoredDrawingBrushProperty); }
            set { SetValue(ShowWithoutColoredDrawingBrushProperty, value); }
        }

        #region "Dependency Properties"
        public static readonly DependencyProperty ShowWithoutColoredDrawingBrushProperty = DependencyProperty.Register(
          "ShowWithoutColoredDrawingBrush",
          typeof(bool),
          typeof(NonInteractiveRealisticGrafikEyeQS), new UIPropertyMetadata(false));

        /// <summary>
        /// Bound in the XAML to all four strike-out rectangles, over the main keypad and the three
        /// shade columns, so one value shows or hides them together. The default is Collapsed.
        /// </summary>
        public Visibility StrikeOutOnButtonKitVisibility
        {
            get { return (Visibility)GetValue(StrikeOutOnButtonKitVisibilityProperty); }
            set { SetValue(StrikeOutOnButtonKitVisibilityProperty, value); }
        }

        public static readonly DependencyProperty StrikeOutOnButtonKitVisibilityProperty = DependencyProperty.Register(
        "StrikeOutOnButtonKitVisibility",
        typeof(Visibility),
        typeof(NonInteractiveRealisticGrafikEyeQS), new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility ModelNumberOnButtonKitsVisibility
        {
            get { return (Visibility)GetValue(ModelNumberOnButtonKitVisibilityProperty); }
            set { SetValue(ModelNumberOnButtonKitVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ModelNumberOnButtonKitVisibilityProperty = DependencyProperty.Register(
        "ModelNumberOnButtonKitsVisibility",
        typeof(Visibility),
        typeof(NonInteractiveRealisticGrafikEyeQS), new UIPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// No metadata is registered for this property, so its value is null until a caller assigns
        /// a collection.
        /// </summary>
        public ObservableCollection<EngravingButtonKitHelper> EngravableButtonKitCollection
        {
            get { return (ObservableCollection<EngravingButtonKitHelper>)GetValue(EngravableButtonKitCollectionProperty); }
            set { SetValue(EngravableButtonKitCollectionProperty, value); }
        }

        /// <summary>
        /// Dependency property for the collection of engravable button kits.
        /// </summary>
        public static readonly DependencyProperty EngravableButtonKitCollectionProperty = DependencyProperty.Register(
            "EngravableButtonKitCollection",
            typeof(ObservableCollection<EngravingButtonKitHelper>),
            typeof(NonInteractiveRealisticGrafikEyeQS));

        /// <summary>
        /// Dependency property enables control to determine what finish of stripe should be used.
        /// </summary>
        public static readonly DependencyProperty StripeFinishProperty = DependencyProperty.Register(
            "StripeFinish",
            typeof(ColorFinish),
            typeof(NonInteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(ColorFinish.Matte, StripeFinishChanged));

        public ColorFinish StripeFinish
        {
            get { return (ColorFinish)GetValue(StripeFinishProperty); }
            set { SetValue(StripeFinishProperty, value); }
        }

        /// <summary>
        /// CollapseStripeFinishVisibility runs first on every change, and then the new finish picks
        /// a StripeFinishes state. For example, SatinMetal goes to "StripeSatinMetal".
        /// </summary>
        private static void StripeFinishChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NonInteractiveRealisticGrafikEyeQS control = (NonInteractiveRealisticGrafikEyeQS)d;
            control.CollapseStripeFinishVisibility();
            switch ((ColorFinish)e.NewValue)
            {
                // Finishes not listed, such as NA, make no state call, so the StripeFinishes group
                // keeps whatever state it last entered.
                case ColorFinish.Gloss:
                    control.GoToState("StripeGloss");
                    break;
                case ColorFinish.Matte:
                    control.GoToState("StripeMatte");
                    break;
                case ColorFinish.Stone:
                    control.GoToState("StripeStone");
                    break;
                case ColorFinish.BrightMetal:
                    control.GoToState("StripeBrightMetal");
                    break;
                case ColorFinish.SatinMetal:
                    control.GoToState("StripeSatinMetal");
                    break;
                case ColorFinish.AntiqueMetal:
                    control.GoToState("StripeAntiqueMetal");
                    break;
                case ColorFinish.AnodizedAluminum:
                    control.GoToState("StripeAnodized");
                    break;
            }
        }

        /// <summary>
        /// Dependency property , This property determines either to add opacity or not to the WC ,SC,MC and LiftTop .
        ///True if the keypad is a interchangbale keypad and false otherwise.
        /// </summary>     

        public static readonly DependencyProperty IsTranslucentProperty = DependencyProperty.Register(
           "IsTranslucent",
           typeof(bool),
           typeof(NonInteractiveRealisticGrafikEyeQS),
           new UIPropertyMetadata(false, IsTranslucentChanged));

        /// <summary>
        /// Boolean property, represent the current Transculency value
        /// </summary>
        public bool IsTranslucent
        {
            get { return (bool)GetValue(IsTranslucentProperty); }
            set { SetValue(IsTranslucentProperty, value); }
        }

        /// <summary>
        /// /// Dependency event ,This event is used to determine the appearance of the control after the IsTranslucent value is changed.
        /// </summary>
        /// <param name="d"> DependencyObject </param>
        /// <param name="e"> DependencyObject changed event arguments </param>
        private static void IsTranslucentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only the top lid cover is affected; the open-lid drawing in TopSection keeps full
            // opacity whatever this value is.
            NonInteractiveRealisticGrafikEyeQS control = (NonInteractiveRealisticGrafikEyeQS)d;
            control.UpdateTopSectionOpacity();
        }

        /// <summary>
        /// Update opacity for TopSection based on the value of IsTranslucent property
        /// </summary>
        private void UpdateTopSectionOpacity()
        {
            // At 0.7 opacity the parts under the closed cover show through. At 1 the cover hides
            // them completely.
            if (IsTranslucent)
            {
                TopLidCover.Opacity = 0.7;
            }
            else
            {
                TopLidCover.Opacity = 1;
            }
        }

        private void CollapseStripeFinishVisibility()
        {
        }
        /// <summary>
        /// Dependency property enables control to determine how many zones should be used.
        /// </summary>
        public static readonly DependencyProperty NumberOfZonesProperty = DependencyProperty.Register(
            "NumberOfZones",
            typeof(int),
            typeof(NonInteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(6, NumberOfZonesChanged));

        public int NumberOfZones
        {
            get { return (int)GetValue(NumberOfZonesProperty); }
            set { SetValue(NumberOfZonesProperty, value); }
        }

        /// <summary>
        /// The 16-zone top and scroll sections are reset first, so leaving 16 for any other count
        /// puts back the normal scroll section. The new count then sets the left margin of
        /// ZoneHider, which is top-aligned in the XAML. For example, 4 gives a left margin of
        /// 251.887 while the top and right margins stay at 59.982 and 210.113.
        /// </summary>
        private static void NumberOfZonesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NonInteractiveRealisticGrafikEyeQS control = (NonInteractiveRealisticGrafikEyeQS)d;

            control.TopSectionFor16zone.Visibility = Visibility.Collapsed;
            control.ScrollButtonSectionFor16Zone.Visibility = Visibility.Collapsed;
            control.ScrollButtonSection.Visibility = Visibility.Visible;
            // Counts other than 3, 4, 6, 8 and 16 keep the previous ZoneHider margin, and they
            // still get the reset of the 16-zone parts above. The default value of 6 never runs
            // this callback, so the XAML margin applies until a value is actually set.
            switch ((int)e.NewValue)
            {
                case 3:
                    control.ZoneHider.Margin = new Thickness(209.841, 59.982, 210.113, 0);
                    break;
                case 4:
                    control.ZoneHider.Margin = new Thickness(251.887, 59.982, 210.113, 0);
                    break;
                case 6:
                    control.ZoneHider.Margin = new Thickness(345, 59.982, 210.113, 0);
                    break;
                case 8:
                    control.ZoneHider.Margin = new Thickness(510, 59.982, 210.113, 0);
                    break;
                // 16 uses the same margin as 8. What sets it apart is the swap: the 16-zone top
                // and scroll sections are shown and the normal scroll section is collapsed.
                case 16:
                    control.ZoneHider.Margin = new Thickness(510, 59.982, 210.113, 0);
                    control.TopSectionFor16zone.Visibility = Visibility.Visible;
                    control.ScrollButtonSectionFor16Zone.Visibility = Visibility.Visible;
                    control.ScrollButtonSection.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Dependency property enables control to determine how many shade groups should be used.
        /// </summary>
        public static readonly DependencyProperty NumberOfShadeGroupsProperty = DependencyProperty.Register(
            "NumberOfShadeGroups",
            typeof(int),
            typeof(NonInteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(0, NumberOfShadeGroupsChanged));

        public int NumberOfShadeGroups
        {
            get { return (int)GetValue(NumberOfShadeGroupsProperty); }
            set { SetValue(NumberOfShadeGroupsProperty, value); }
        }

        /// <summary>
        /// Each shade column has a button drawing and a colour rectangle bound to ButtonColor. The
        /// chained assignment keeps the two in step, so a column never shows its colour without its
        /// buttons.
        /// </summary>
        private static void NumberOfShadeGroupsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NonInteractiveRealisticGrafikEyeQS control = (NonInteractiveRealisticGrafikEyeQS)d;

            int numberOfShadeGroups = (int)e.NewValue;
            // The count fills columns in order, first then second then third. For example, 2 shows
            // the first two columns and collapses the third. Values outside 0 to 3 change nothing
            // and leave the previous columns showing.
            switch (numberOfShadeGroups)
            {
                // The XAML already collapses all three columns, and the default of 0 does not fire
                // this callback. This case matters only when the count drops back to zero.
                case 0:
                    control.FirstShadeColumnButtons.Visibility = control.FirstShadeColumnButtonColor.Visibility = Visibility.Collapsed;
                    control.SecondShadeColumnButtons.Visibility = control.SecondShadeColumnButtonColor.Visibility = Visibility.Collapsed;
                    control.ThirdShadeColumnButtons.Visibility = control.ThirdShadeColumnButtonColor.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    control.FirstShadeColumnButtons.Visibility = control.FirstShadeColumnButtonColor.Visibility = Visibility.Visible;
                    control.SecondShadeColumnButtons.Visibility = control.SecondShadeColumnButtonColor.Visibility = Visibility.Collapsed;
                    control.ThirdShadeColumnButtons.Visibility = control.ThirdShadeColumnButtonColor.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    control.FirstShadeColumnButtons.Visibility = control.FirstShadeColumnButtonColor.Visibility = Visibility.Visible;
                    control.SecondShadeColumnButtons.Visibility = control.SecondShadeColumnButtonColor.Visibility = Visibility.Visible;
                    control.ThirdShadeColumnButtons.Visibility = control.ThirdShadeColumnButtonColor.Visibility = Visibility.Collapsed;
                    break;
                case 3:
                    control.FirstShadeColumnButtons.Visibility = control.FirstShadeColumnButtonColor.Visibility = Visibility.Visible;
                    control.SecondShadeColumnButtons.Visibility = control.SecondShadeColumnButtonColor.Visibility = Visibility.Visible;
                    control.ThirdShadeColumnButtons.Visibility = control.ThirdShadeColumnButtonColor.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Dependency property for stripe color
        /// </summary>
        public static readonly DependencyProperty StripeColorProperty = DependencyProperty.Register(
            "StripeColor",
            typeof(Brush),
            typeof(NonInteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Bound as the Fill of StripeColorRectangle. The white default brush sits in the metadata,
        /// so every instance of the control shares that one default object.
        /// </summary>
        public Brush StripeColor
        {
            get { return (Brush)GetValue(StripeColorProperty); }
            set { SetValue(StripeColorProperty, value); }
        }

        /// <summary>
        /// Dependency property for lid color
        /// </summary>
        public static readonly DependencyProperty LidColorProperty = DependencyProperty.Register(
            "LidColor",
            typeof(Brush),
            typeof(NonInteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Bound as the Background of LidColorCanvas, which the closed-lid paths set to Hidden. The
        /// colour is therefore visible only while the lid is drawn open.
        /// </summary>
        public Brush LidColor
        {
            get { return (Brush)GetValue(LidColorProperty); }
            set { SetValue(LidColorProperty, value); }
        }

        /// <summary>
        /// Dependency property for button color
        /// </summary>
        public static readonly DependencyProperty ButtonColorProperty = DependencyProperty.Register(
            "ButtonColor",
            typeof(Brush),
            typeof(NonInteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Bound as the Fill of the main keypad colour rectangle and of the three shade-column
        /// colour rectangles. Hidden columns keep the binding but are not drawn.
        /// </summary>
        public Brush ButtonColor
        {
            get { return (Brush)GetValue(ButtonColorProperty); }
            set { SetValue(ButtonColorProperty, value); }
        }

        /// <summary>
        /// Dependency property for whether to show activation hints
        /// </summary>
        public static readonly DependencyProperty ShowActivationHintsProperty = DependencyProperty.Register(
            "ShowActivationHints",
            typeof(bool),
            typeof(NonInteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(false, ShowActivationHintsChanged));

        public bool ShowActivationHints
        {
            get { return (bool)GetValue(ShowActivationHintsProperty); }
            set { SetValue(ShowActivationHintsProperty, value); }
        }

        /// <summary>
        /// Each value maps to one state of the ActivationStates group. Because the default false
        /// does not fire a callback, no state is entered until the property is first set.
        /// </summary>
        private static void ShowActivationHintsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NonInteractiveRealisticGrafikEyeQS control = (NonInteractiveRealisticGrafikEyeQS)d;
            if ((bool)e.NewValue) control.GoToState("ShowActivationHintsState");
            else control.GoToState("NoActivationHintsState");
        }
        /// <summary>
        /// Dependency property for top lid cover visibility
        /// </summary>
        public static readonly DependencyProperty TopLidCoverVisibilityProperty = DependencyProperty.Register(
           "TopLidCoverVisibility",
           typeof(bool),
           typeof(NonInteractiveRealisticGrafikEyeQS),
           new UIPropertyMetadata(false, LIDCoverVisibilityChanged));

        /// <summary>
        /// Top lid cover visibility
        /// </summary>
        public bool TopLidCoverVisibility
        {
            get { return (bool)GetValue(TopLidCoverVisibilityProperty); }
            set { SetValue(TopLidCoverVisibilityProperty, value); }
        }

        /// <summary>
        /// Only a change to true does anything: it raises "TopLidCoverVisibility" through the base
        /// so that the handler attached in the constructor draws the closed lid. Setting false
        /// neither raises the notification nor reopens the lid. Since callbacks fire only on an
        /// actual change, setting true again without first setting false does not repeat the
        /// redraw.
        /// </summary>
        private static void LIDCoverVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
            if ((bool)e.NewValue)
            {
                ((RealisticControlBase)d).OnPropertyChanged("TopLidCoverVisibility");
            }
        }
        /// <summary>
        /// Dependency property for top lid cover visibility
        /// </summary>
        public static readonly DependencyProperty ToplidVisibilityProperty = DependencyProperty.Register(
          "ToplidVisibility",
          typeof(bool),
          typeof(NonInteractiveRealisticGrafikEyeQS),
          new UIPropertyMetadata(true, ToplidVisibilityChanged));

        /// <summary>
        /// Top lid cover visibility
        /// </summary>
        public bool ToplidVisibility
        {
            get { return (bool)GetValue(ToplidVisibilityProperty); }
            set { SetValue(ToplidVisibilityProperty, value); }
        }

        /// <summary>
        /// Only false acts: it shows the cover, collapses the open-lid section and hides the lid
        /// colour. Going back to true undoes none of this, and isLidClosed and the lid buttons are
        /// left as they were.
        /// </summary>
        private static void ToplidVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            NonInteractiveRealisticGrafikEyeQS control = (NonInteractiveRealisticGrafikEyeQS)d;
            if ((bool)e.NewValue == false)
            {
                control.TopLidCover.Visibility = Visibility.Visible;
                control.TopSection.Visibility = Visibility.Collapsed;
                control.LidColorCanvas.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// the event handler of the Lid open/close button click event.
        /// </summary>
        /// <param name="sender"> sender object of the event </param>
        /// <param name="e"> event arguments object </param>
        private void LidOpenClosedButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag flips before the buttons are looked up, so it toggles even when the lookup
            // fails and the drawing stays unchanged.
            isLidClosed = !isLidClosed;
            // retrieve the Lid openclosed buttons
            Button lidClosedButton = UtilityFunctions.FindChild<Button>(this, "LidClosedButton") as Button;
            // Both buttons live inside the LidButtonsTemplate ControlTemplate rather than in the
            // main XAML tree. They are therefore not generated as fields and have to be found by
            // name at run time.
            Button lidOpenButton = UtilityFunctions.FindChild<Button>(this, "LidOpenButton") as Button;

            // proceed if we have both the buttons
            if ((lidClosedButton != null) && (lidOpenButton != null))
            {
                // when the lid is closed ..
                if (isLidClosed)
                {                   
                    // In the closed branch, the cover is shown and the button swap means the next
                    // click comes from LidOpenButton. That click takes the else branch and
                    // reverses every step.
                    TopLidCover.Visibility = Visibility.Visible;
                    // hide the lid closed button
                    lidClosedButton.Visibility = Visibility.Collapsed;

                    // show the lid open button
                    lidOpenButton.Visibility = Visibility.Visible;

                    // set the viewbox image to be the one with the closed lid
                    TopSection.Fill = this.FindResource("GrafikEyeQSTopSectionClosedLid") as DrawingBrush;
                    // The closed-lid brush is assigned but the section is collapsed at once. The
                    // cover in TopLidCover draws the closed look, and the brush simply stays set
                    // until the open branch replaces it.
                    TopSection.Visibility = Visibility.Collapsed;
                    // hide the lid color
                    LidColorCanvas.Visibility = Visibility.Hidden;
                }
                else
                {
                    // Reopening puts back GrafikEyeQSTopSection, the same resource the XAML uses
                    // by default. It undoes both this click path and the notification path, which
                    // leaves TopSection holding a closed-lid brush.
                    TopLidCover.Visibility = Visibility.Collapsed;
                    // show the lid closed button
                    lidClosedButton.Visibility = Visibility.Visible;

                    // hide the lid open button
                    lidOpenButton.Visibility = Visibility.Collapsed;

                    // set the viewbox image to be the one with the open lid
                    TopSection.Fill = this.FindResource("GrafikEyeQSTopSection") as DrawingBrush;
                    TopSection.Visibility = Visibility.Visible;
                    // show the lid color
                    LidColorCanvas.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion
        #region Public Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public NonInteractiveRealisticGrafikEyeQS()
            : base(ResourceDictionaryName)
        {
            // The handler is attached after InitializeComponent because it writes to named
            // elements such as TopLidCover and FaceplateFinishImage, which must already exist.
            InitializeComponent();
            PropertyChanged += NonInteractiveRealisticGrafikEyeQS_PropertyChanged;
        }

        #endregion
        void ResetFinish()
        {

        }

        #region Private Methods
        /// <summary>
        /// Handles the base PropertyChanged event for two property names and ignores all others.
        /// Both branches draw directly onto named elements, so they assume the visual tree is
        /// already built.
        /// </summary>
        void NonInteractiveRealisticGrafikEyeQS_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TopLidCoverVisibility")
            {
                // Unlike the lid-button path, this branch leaves TopSection's visibility and the
                // lid buttons unchanged. It also does not set isLidClosed, so IsLidClosed can
                // still read false while the lid is drawn closed.
                TopLidCover.Visibility = Visibility.Visible;
                // set the viewbox image to be the one with the closed lid
                if (!IsShowColorChecked && ShowWithoutColoredDrawingBrush)
                {
                    // The colourless closed-lid brush is chosen only when the user's
                    // print-in-colour preference is off and ShowWithoutColoredDrawingBrush is
                    // true. If either condition fails, the coloured closed-lid brush is used.
                    TopSection.Fill = this.FindResource("GrafikEyeQSTopSectionClosedLidWithoutColor") as DrawingBrush;
                }
                else
                {
                    TopSection.Fill = this.FindResource("GrafikEyeQSTopSectionClosedLid") as DrawingBrush;
                }
                // hide the lid color
                LidColorCanvas.Visibility = Visibility.Hidden;
            }


            // Finish is read from the base class. Each case loads one resource and places it in
            // both the open faceplate presenter and the closed cover presenter, so the two always
            // show the same finish.
            if (e.PropertyName == "Finish")
            {
                ResetFinish();
                // The resource types differ by finish. Stone, AntiqueMetal and AnodizedAluminum
                // are read as Grid, and the others as Image. An "as" cast that does not match
                // yields null, which leaves the presenter empty.
                switch (Finish)
                {
                    // NA keeps whatever finish images the presenters already hold.
                    case ColorFinish.NA:
                        //do nothing
                        break;

                    case ColorFinish.Matte:
                        FaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateMatteFinishImage") as Image;
                        ClosedFaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateMatteFinishImage") as Image;
                        break;
                    case ColorFinish.Gloss:
                        FaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateGlossFinishImage") as Image;
                        ClosedFaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateGlossFinishImage") as Image;
                        break;
                    case ColorFinish.Stone:
                       FaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateStoneFinishImage") as Grid;
                       ClosedFaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateStoneFinishImage") as Grid;
                        break;
                    case ColorFinish.BrightMetal:
                        FaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateBrightMetalFinishImage") as Image;
                        ClosedFaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateBrightMetalFinishImage") as Image;
                        break;
                    case ColorFinish.SatinMetal:
                        FaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateSatinMetalFinishImage") as Image;
                        ClosedFaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateSatinMetalFinishImage") as Image;
                        break;
                    case ColorFinish.AntiqueMetal:
                        FaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateAntiqueMetalFinishImage") as Grid;
                        ClosedFaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateAntiqueMetalFinishImage") as Grid;
                        break;
                    case ColorFinish.AnodizedAluminum:
                        FaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateAnodizedAluminumFinishImage") as Grid;
                        ClosedFaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateAnodizedAluminumFinishImage") as Grid;
                        break;
                    // Any finish value not listed above falls back to the anodized aluminum image.
                    default:
                        FaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateAnodizedAluminumFinishImage") as Grid;
                        ClosedFaceplateFinishImage.Content = FindResource("GrafikEyeQSFaceplateAnodizedAluminumFinishImage") as Grid;
                        break;
                }
            }
        }
        #endregion
    }

}
