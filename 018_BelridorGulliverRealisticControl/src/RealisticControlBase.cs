/*
 * Holds the shared settings for keypad and remote pictures and turns them into named visual
 * states. Changes to FaceplateStyle, Finish, IsSelected and ShowActivationHints each move the
 * control to a matching state through GoToState, and Opening sets ShowInsertRectangle. Finish,
 * Opening and ShowInsertRectangle also raise PropertyChanged, so bindings see them either as
 * dependency properties or through INotifyPropertyChanged. Derived controls react to
 * FaceplateSystem and KeypadButtonEngravings changes by overriding
 * SetPropertiesForArchitecturalModel and UpdateEngravings. A resource dictionary named in the
 * constructor is merged into the application resources only once per name. Engraving text boxes
 * raise a bubbling event that carries their Tag.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections.Generic;


namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    ///               We will use this class instead of UserControl since it give the flexibility to have control over the certain parameters
    ///               which we want to expose at a global level for all the realistic controls which derive from it so that they are generic
    /// </summary>
    [TemplateVisualState(Name = "Architectural", GroupName = "FaceplateTypes")]
    [TemplateVisualState(Name = "Designer", GroupName = "FaceplateTypes")]
    [TemplateVisualState(Name = "Matte", GroupName = "Finishes")]
    [TemplateVisualState(Name = "Gloss", GroupName = "Finishes")]
    [TemplateVisualState(Name = "Stone", GroupName = "Finishes")]
    [TemplateVisualState(Name = "BrightMetal", GroupName = "Finishes")]
    [TemplateVisualState(Name = "SatinMetal", GroupName = "Finishes")]
    [TemplateVisualState(Name = "AntiqueMetal", GroupName = "Finishes")]
    [TemplateVisualState(Name = "AnodizedAluminum", GroupName = "Finishes")]
    [TemplateVisualState(Name = "Selected", GroupName = "Selected")]
    [TemplateVisualState(Name = "Selected", GroupName = "NotSelected")]
    public class RealisticControlBase : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Loads no resource dictionary, so any styles this control looks up must already be
        /// reachable from its own or the application's resources.
        /// </summary>
        public RealisticControlBase()
        {
        }

        /// <summary>
        /// A base constructor runs before the body of a derived constructor, so the dictionary is
        /// merged before a derived control builds its content and looks up resources. The name is a
        /// path relative to this assembly's component root.
        /// </summary>
        public RealisticControlBase(string associatedResourceDictionaryName)
        {
            LoadResource(associatedResourceDictionaryName);
        }

        public FaceplateSystem FaceplateSystem
        {
            get { return (FaceplateSystem)GetValue(FaceplateSystemProperty); }
            set { SetValue(FaceplateSystemProperty, value); }
        }

        /// <summary>
        /// Change callback for FaceplateSystemProperty. It passes both the sender and the change
        /// arguments to the virtual hook, and WPF calls it only when the effective value actually
        /// changes.
        /// </summary>
        public static void FaceplateSystemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RealisticControlBase)d).SetPropertiesForArchitecturalModel(d, e);
        }

        /// <summary>
        /// Empty by default; a derived control overrides it to restyle itself for the new
        /// FaceplateSystem value.
        /// </summary>
        protected virtual void SetPropertiesForArchitecturalModel(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The default is NotApplicable. AffectsRender makes WPF redraw the control on every
        /// change, in addition to running FaceplateSystemChanged.
        /// </summary>
        public static readonly DependencyProperty FaceplateSystemProperty =
            DependencyProperty.Register("FaceplateSystem", typeof(FaceplateSystem), typeof(RealisticControlBase),
                                      new FrameworkPropertyMetadata(FaceplateSystem.NotApplicable,
                                          FrameworkPropertyMetadataOptions.AffectsRender, 
                                          FaceplateSystemChanged));

        /// <summary>
        /// The shared tracker in RealisticControlResourceManager records the names already merged,
        /// so a second control with the same name skips the merge and the dictionary is not added
        /// twice to Application.Current.Resources.
        /// </summary>
        private void LoadResource(string associatedResourceDictionaryName)
        {
            if (!RealisticControlResourceManager.ResourceDictionaryTracker.ContainsKey(associatedResourceDictionaryName))
            {
                var sekcontrolsProvider = new ResourceDictionary();
                // Builds a relative URI of the form "AssemblyName;component/Name", so the
                // dictionary is read from the resources of the assembly running this code.
                string resourceDictionary = string.Concat(Assembly.GetExecutingAssembly().GetName().Name, ";component/", associatedResourceDictionaryName);
                sekcontrolsProvider.Source = new Uri(resourceDictionary, UriKind.Relative);
                // Merging at application level makes the dictionary's keys visible to every
                // element in the application, not only to this instance.
                Application.Current.Resources.MergedDictionaries.Add(sekcontrolsProvider);
                // The name is recorded only after the merge succeeds, so if setting Source or
                // merging throws, the name stays unrecorded and the next construction tries again.
                RealisticControlResourceManager.ResourceDictionaryTracker.Add(associatedResourceDictionaryName, true);
            }
        }

        public bool IsThumbnailView
        {
            set { SetValue(IsThumbnailViewProperty, value); }
            get { return (bool)GetValue(IsThumbnailViewProperty); }
        }

        /// <summary>
        /// No change callback; the flag is only stored for templates or derived controls to read.
        /// </summary>
        public static readonly DependencyProperty IsThumbnailViewProperty =
            DependencyProperty.Register("IsThumbnailView", typeof(bool), typeof(RealisticControlBase),
                                        new PropertyMetadata(false));

        public FaceplateStyles FaceplateStyle
        {
            set { SetValue(FaceplateStyleProperty, value); }
            get { return (FaceplateStyles)GetValue(FaceplateStyleProperty); }
        }

        /// <summary>
        /// A default value never triggers a change callback, so the Designer state is not entered
        /// until the style has changed at least once.
        /// </summary>
        public static readonly DependencyProperty FaceplateStyleProperty =
            DependencyProperty.Register("FaceplateStyle", typeof(FaceplateStyles), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(FaceplateStyles.Designer, FaceplateStyleChanged));

        /// <summary>
        /// Maps the new style to the visual state of the same name in FaceplateTypes. Any other
        /// enum value leaves the current state as it is.
        /// </summary>
        private static void FaceplateStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newStyle = (FaceplateStyles)e.NewValue;
            var control = (RealisticControlBase)d;
            switch (newStyle)
            {
                case FaceplateStyles.Architectural:
                    {
                        control.GoToState("Architectural");
                    }
                    break;
                case FaceplateStyles.Designer:
                    {
                        control.GoToState("Designer");
                    }
                    break;
            }
        }

        #region CommonProperty

        public ColorFinish Finish
        {
            set { SetValue(FinishProperty, value); }
            get { return (ColorFinish)GetValue(FinishProperty); }
        }

        /// <summary>
        /// Maps each ColorFinish to its state in the Finishes group; Glossy maps to the state named
        /// Gloss. None, or any value not listed, moves to no state.
        /// </summary>
        private static void FinishChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RealisticControlBase) d;
            switch ((ColorFinish) e.NewValue)
            {
                case ColorFinish.Matte:
                    control.GoToState("Matte");
                    break;
                case ColorFinish.Gloss:
                    control.GoToState("Gloss");
                    break;
                case ColorFinish.Stone:
                    control.GoToState("Stone");
                    break;
                case ColorFinish.BrightMetal:
                    control.GoToState("BrightMetal");
                    break;
                case ColorFinish.SatinMetal:
                    control.GoToState("SatinMetal");
                    break;
                case ColorFinish.AntiqueMetal:
                    control.GoToState("AntiqueMetal");
                    break;
                case ColorFinish.AnodizedAluminum:
                    control.GoToState("AnodizedAluminum");
                    break;
            }
            // Raised after every change, whether or not a state matched, so INotifyPropertyChanged
            // listeners always get the new Finish.
            control.OnPropertyChanged("Finish");
        }

        /// <summary>
        /// Because the default is None, no Finishes state is entered until a real finish is
        /// assigned.
        /// </summary>
        public readonly static DependencyProperty FinishProperty =
            DependencyProperty.Register("Finish", typeof(ColorFinish), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(ColorFinish.None, FinishChanged));

        /// <summary>
        /// Bubbling event raised by EngravingTextbox_Selected. Its Source is the text box's Tag,
        /// which tells parent elements which engraving box was picked.
        /// </summary>
        public static readonly RoutedEvent FaceplateEngravingTextboxSelectedEvent = EventManager.RegisterRoutedEvent("FaceplateEngravingTextboxSelected", 
                                                                                        RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FaceplateSystemResources));


        public Visibility RightEndCapVisibility
        {
            set { SetValue(RightEndCapVisibilityProperty, value); }
            get { return (Visibility)GetValue(RightEndCapVisibilityProperty); }
        }

        /// <summary>
        /// Both end caps default to Visible. Neither property has a callback, so templates bind to
        /// them directly.
        /// </summary>
        public readonly static DependencyProperty RightEndCapVisibilityProperty =
            DependencyProperty.Register("RightEndCapVisibility", typeof(Visibility), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(Visibility.Visible));

        public Visibility LeftEndCapVisibility
        {
            set { SetValue(LeftEndCapVisibilityProperty, value); }
            get { return (Visibility)GetValue(LeftEndCapVisibilityProperty); }
        }

        public readonly static DependencyProperty LeftEndCapVisibilityProperty =
            DependencyProperty.Register("LeftEndCapVisibility", typeof(Visibility), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(Visibility.Visible));

        public Brush EngravingTextColor
        {
            set { SetValue(EngravingTextColorProperty, value); }
            get { return (Brush)GetValue(EngravingTextColorProperty); }
        }

        /// <summary>
        /// The default black brush is created once at registration and shared by every control that
        /// keeps the default.
        /// </summary>
        public readonly static DependencyProperty EngravingTextColorProperty =
            DependencyProperty.Register("EngravingTextColor", typeof(Brush), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(new SolidColorBrush(Colors.Black)));

        public OpeningType Opening
        {
            set { SetValue(OpeningProperty, value); }
            get { return (OpeningType)GetValue(OpeningProperty); }
        }

        /// <summary>
        /// Only Designer shows the rectangle; NoOpening and None hide it. Setting ShowInsertRectangle
        /// runs its own callback, so when that value changes, PropertyChanged for
        /// ShowInsertRectangle is raised before PropertyChanged for Opening.
        /// </summary>
        private static void OpeningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RealisticControlBase)d;
            switch ((OpeningType)e.NewValue)
            {
                case OpeningType.Designer:
                    control.ShowInsertRectangle = true;
                    break;
                case OpeningType.NoOpening:
                    control.ShowInsertRectangle = false;
                    break;
                case OpeningType.None:
                    control.ShowInsertRectangle = false;
                    break;
            }
            control.OnPropertyChanged("Opening");
        }

        /// <summary>
        /// A default of None matches the default of false for ShowInsertRectangle, so the two
        /// values agree before any change is made.
        /// </summary>
        public readonly static DependencyProperty OpeningProperty =
          DependencyProperty.Register("Opening", typeof(OpeningType), typeof(RealisticControlBase),
                                        new PropertyMetadata(OpeningType.None, OpeningChanged));

        public FaceplateEngravingModeType FaceplateEngravingMode
        {
            set { SetValue(FaceplateEngravingModeProperty, value); }
            get { return (FaceplateEngravingModeType)GetValue(FaceplateEngravingModeProperty); }
        }

        /// <summary>
        /// The engraving mode properties only store their values; nothing in this class reacts to
        /// them.
        /// </summary>
        public readonly static DependencyProperty FaceplateEngravingModeProperty =
            DependencyProperty.Register("FaceplateEngravingMode", typeof(FaceplateEngravingModeType), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(FaceplateEngravingModeType.AlwaysEngravable));

        public DeviceButtonEngravingModeType DeviceButtonEngravingMode
        {
            set { SetValue(DeviceButtonEngravingModeProperty, value); }
            get { return (DeviceButtonEngravingModeType)GetValue(DeviceButtonEngravingModeProperty); }
        }

        public readonly static DependencyProperty DeviceButtonEngravingModeProperty =
            DependencyProperty.Register("DeviceButtonEngravingMode", typeof(DeviceButtonEngravingModeType), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(DeviceButtonEngravingModeType.None));

        public event RoutedEventHandler FaceplateEngravingTextboxSelected {
            add { AddHandler(FaceplateEngravingTextboxSelectedEvent, value); }
            remove { RemoveHandler(FaceplateEngravingTextboxSelectedEvent, value); }
        }

        /// <summary>
        /// Handler for engraving text boxes. It first records, on the enclosing
        /// RealisticControlStationListBox, which device item and which box were chosen. It then
        /// raises FaceplateEngravingTextboxSelectedEvent from this control, with the box's Tag as
        /// Source.
        /// </summary>
        protected void EngravingTextbox_Selected(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                //We need to keep track of this device since if RoomView fails to scroll to that index, the interactive panel device
                //will be within the thumbnailview and we will be scrolling to an incorrect index
                RealisticControlBase rControlBase = UIHelper.FindVisualParent<RealisticControlBase>(tb);
                RealisticControlStationListBox stationListBox = UIHelper.FindVisualParent<RealisticControlStationListBox>(tb);
                if (stationListBox != null)
                {
                    // IndexOf compares the device's DataContext with the list items and returns -1
                    // when the DataContext is not one of them.
                    stationListBox.IndexOfDeviceSelectedForFaceplateEngraving = stationListBox.Items.IndexOf(rControlBase.DataContext);
                    // The cast requires the Tag to be a string or null.
                    stationListBox.EngravingTextboxTag = (string)tb.Tag;
                }

                // The station list box bookkeeping above happens for every text box; the event is
                // raised only when the enclosing control is enabled and the box has a Tag.
                if (rControlBase != null && rControlBase.IsEnabled && tb.Tag != null)
                {
                    RoutedEventArgs newEventArgs = new RoutedEventArgs();
                    newEventArgs.RoutedEvent = FaceplateEngravingTextboxSelectedEvent;
                    newEventArgs.Source = tb.Tag;
                    // Raised from this control rather than from the text box, so routing starts
                    // here and bubbles upward.
                    RaiseEvent(newEventArgs);
                }
            }
        }

        public bool ShowInsertRectangle
        {
            set { SetValue(ShowInsertRectangleProperty, value); }
            get { return (bool)GetValue(ShowInsertRectangleProperty); }
        }

        public readonly static DependencyProperty ShowInsertRectangleProperty =
            DependencyProperty.Register("ShowInsertRectangle", typeof(bool), typeof(RealisticControlBase),
                                        new PropertyMetadata(false, ShowInsertRectangleChanged));

        /// <summary>
        /// Only passes the dependency property change on as PropertyChanged, so
        /// INotifyPropertyChanged bindings refresh.
        /// </summary>
        private static void ShowInsertRectangleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RealisticControlBase)d;
            control.OnPropertyChanged("ShowInsertRectangle");
        }

        public Brush FaceplateColor
        {
            set { SetValue(FaceplateColorProperty, value); }
            get { return (Brush)GetValue(FaceplateColorProperty); }
        }

        /// <summary>
        /// As with EngravingTextColor, one white brush instance is shared by every control that
        /// keeps this default, and the same holds for InsertColor.
        /// </summary>
        public readonly static DependencyProperty FaceplateColorProperty =
            DependencyProperty.Register("FaceplateColor", typeof(Brush), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        public Brush InsertColor
        {
            set { SetValue(InsertColorProperty, value); }
            get { return (Brush)GetValue(InsertColorProperty); }
        }

        public readonly static DependencyProperty InsertColorProperty =
            DependencyProperty.Register("InsertColor", typeof(Brush), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        public bool IsSelected
        {
            set { SetValue(IsSelectedProperty, value); }
            get { return (bool)GetValue(IsSelectedProperty); }
        }

        /// <summary>
        /// Switches between Selected and NotSelected. The default of false raises no callback, so
        /// NotSelected is entered only after a selection has been cleared.
        /// </summary>
        private static void IsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RealisticControlBase)d;
            if ((bool)e.NewValue)
                control.GoToState("Selected");
            else
                control.GoToState("NotSelected");
        }

        public readonly static DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(false, IsSelectedChanged));

        public bool IsInteractionEnabled
        {
            set { SetValue(IsInteractionEnabledProperty, value); }
            get { return (bool)GetValue(IsInteractionEnabledProperty); }
        }

        /// <summary>
        /// A plain flag with no callback; nothing in this class reads it.
        /// </summary>
        public readonly static DependencyProperty IsInteractionEnabledProperty =
            DependencyProperty.Register("IsInteractionEnabled", typeof(bool), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(false));

        public bool ShowActivationHints
        {
            set { SetValue(ShowActivationHintsProperty, value); }
            get { return (bool)GetValue(ShowActivationHintsProperty); }
        }

        /// <summary>
        /// VisualStateManager returns false and changes nothing if the template defines no state
        /// with either name.
        /// </summary>
        private static void ShowActivationHintsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RealisticControlBase)d;
            if ((bool)e.NewValue)
                control.GoToState("ShowActivationHintsState");
            else
                control.GoToState("NoActivationHintsState");
        }

        public readonly static DependencyProperty ShowActivationHintsProperty =
            DependencyProperty.Register("ShowActivationHints", typeof(bool), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(false, ShowActivationHintsChanged));

        public IDictionary<uint, EngravingData> KeypadButtonEngravings
        {
            set { SetValue(KeypadButtonEngravingsProperty, value); }
            get { return (IDictionary<uint, EngravingData>)GetValue(KeypadButtonEngravingsProperty); }
        }

        /// <summary>
        /// Runs only when a different dictionary instance is assigned. Adding or changing entries
        /// in the same dictionary is not a property change, so a new dictionary must be assigned to
        /// refresh the engravings.
        /// </summary>
        private static void EngravingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RealisticControlBase)d;
            control.UpdateEngravings();
        }

        /// <summary>
        /// Empty by default; a derived control overrides it to redraw button engravings from
        /// KeypadButtonEngravings.
        /// </summary>
        protected virtual void UpdateEngravings()
        {
        }

        public readonly static DependencyProperty KeypadButtonEngravingsProperty =
            DependencyProperty.Register("KeypadButtonEngravings", typeof(IDictionary<uint, EngravingData>), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(null, EngravingChanged));

        /// <summary>
        /// Unlike KeypadButtonEngravingsProperty, it has no change callback, so assigning it never
        /// calls UpdateEngravings.
        /// </summary>
        public readonly static DependencyProperty ContactClosureButtonEngravingsProperty =
            DependencyProperty.Register("ContactClosureButtonEngravings", typeof(IDictionary<uint, EngravingData>), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(null));

        public IDictionary<uint, EngravingData> ContactClosureButtonEngravings
        {
            set { SetValue(ContactClosureButtonEngravingsProperty, value); }
            get { return (IDictionary<uint, EngravingData>)GetValue(ContactClosureButtonEngravingsProperty); }
        }

        #endregion

        #region CommonMethod

        /// <summary>
        /// Uses transitions, and looks the state up in the visual state groups of this control's
        /// template root.
        /// </summary>
        protected void GoToState(string state)
        {
            VisualStateManager.GoToState(this, state, true);
        }

        /// <summary>
        /// Collapsed rather than Hidden, so the hidden elements give up their layout space.
        /// </summary>
        protected static void Hide(params FrameworkElement[] controls)
        {
            foreach (var control in controls)
                control.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Every element gets the same height. For example, Show(40, a, b) makes a and b visible,
        /// each 40 units tall.
        /// </summary>
        protected static void Show(uint height, params FrameworkElement[] controls)
        {
            foreach (var control in controls)
            {
                control.Visibility = Visibility.Visible;
                control.Height = height;
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so code outside the class can also raise PropertyChanged for a property name.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
            OnPropertyChanged(e);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With the local copy and the null-conditional call, a missing handler list simply
            // raises nothing.
            PropertyChangedEventHandler changed = PropertyChanged;
            changed?.Invoke(this, e);
        }
    }
}
