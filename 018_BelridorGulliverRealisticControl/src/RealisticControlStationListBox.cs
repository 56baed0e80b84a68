/*
 * List box for control stations that exposes display options as dependency properties: pedestal
 * and logo flags, obsolete indication, faceplate style, finish and engraving mode, brushes for
 * faceplate, insert, button kit and engraving text, and an engraving data provider. It also turns
 * focus on an engraving text box into one of two bubbling routed events. A caller invokes
 * RaiseEngravingTextBoxSelected with the text box and a flag; the flag is stored, then the focused
 * box's Tag is sent as the event source, and the flag decides whether the button event or the
 * faceplate event is raised. OnDispose releases the drag and drop bindings held for the list box.
 */
using System;
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Media;
using System.Windows.Controls;
using DD = Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.MicroWebControls;

namespace Belridor.Gulliver.RealisticControls
{
    public class RealisticControlStationListBox : BelridorListBox
    {
        /// <summary>
        /// Obsolete indication and the logo are off by default, while both pedestal flags and
        /// faceplate engraving are on.
        /// </summary>
        public static readonly DependencyProperty ShowObsoleteIndicationProperty =
            DependencyProperty.Register("ShowObsoleteIndication", typeof(Boolean), typeof(RealisticControlStationListBox),new UIPropertyMetadata(false));

        public static readonly DependencyProperty ShowPICOPedestalProperty =
            DependencyProperty.Register("ShowPICOPedestal", typeof(Boolean), typeof(RealisticControlStationListBox), new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowFaceplateEngravingProperty =
            DependencyProperty.Register("ShowFaceplateEngraving", typeof(Boolean), typeof(RealisticControlStationListBox), new UIPropertyMetadata(true));

        /// <summary>
        /// Finish starts as ColorFinish.Invalid until a finish is assigned.
        /// </summary>
        public static readonly DependencyProperty FinishProperty =
            DependencyProperty.Register("Finish", typeof(ColorFinish), typeof(RealisticControlStationListBox), new UIPropertyMetadata((ColorFinish)ColorFinish.Invalid));

        public static readonly DependencyProperty ShowBelridorLogoProperty =
            DependencyProperty.Register("ShowBelridorLogo", typeof(Boolean), typeof(RealisticControlStationListBox), new UIPropertyMetadata(false));

        /// <summary>
        /// Engraving mode defaults to None and, below, the faceplate style to Designer.
        /// </summary>
        public static readonly DependencyProperty FaceplateEngravingModeProperty =
            DependencyProperty.Register("FaceplateEngravingMode", typeof(FaceplateEngravingModeType), typeof(RealisticControlStationListBox), new UIPropertyMetadata(FaceplateEngravingModeType.None));

        public static readonly DependencyProperty DisplayPicoPedestalProperty =
            DependencyProperty.Register("DisplayPicoPedestal", typeof(Boolean), typeof(RealisticControlStationListBox), new UIPropertyMetadata(true));

        public static readonly DependencyProperty FaceplateStyleProperty =
            DependencyProperty.Register("FaceplateStyle", typeof(FaceplateStyles), typeof(RealisticControlStationListBox), new UIPropertyMetadata(FaceplateStyles.Designer));

        /// <summary>
        /// Faceplate, insert and button kit brushes default to white and the engraving text to
        /// black. Each default brush instance is shared by every list box that does not set its
        /// own.
        /// </summary>
        public static readonly DependencyProperty FaceplateColorProperty =
            DependencyProperty.Register("FaceplateColor", typeof(Brush), typeof(RealisticControlStationListBox), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        public static readonly DependencyProperty EngravingTextColorProperty =
            DependencyProperty.Register("EngravingTextColor", typeof(Brush), typeof(RealisticControlStationListBox), new UIPropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty InsertColorProperty =
            DependencyProperty.Register("InsertColor", typeof(Brush), typeof(RealisticControlStationListBox), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// No metadata is given, so the provider is null until it is assigned.
        /// </summary>
        public static readonly DependencyProperty EngravingProviderProperty = DependencyProperty.Register("EngravingProvider",
            typeof(IMicroWebControlDataProvider), typeof(RealisticControlStationListBox));
        /// <summary>
        /// Holds a text box Tag as a string, starting at "0".
        /// </summary>
        public static DependencyProperty EngravingTextboxTagProperty = DependencyProperty.Register("EngravingTextboxTag",
            typeof(string), typeof(RealisticControlStationListBox), new UIPropertyMetadata("0"));
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticControlStationListBox), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        //Routed event declaration
        public static readonly RoutedEvent EngravingTextboxSelectedEvent =
            EventManager.RegisterRoutedEvent("EngravingTextboxSelected",
                                             RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler),
                                             typeof(FaceplateSystemResources));

        //Routed event declaration
        public static readonly RoutedEvent ButtonEngravingTextboxSelectedEvent =
            EventManager.RegisterRoutedEvent("ButtonEngravingTextboxSelected",
                                             RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler),
                                             typeof(RealisticPalladiomEngravingControl));

        public Boolean ShowObsoleteIndication
        {
            get { return ((Boolean)(GetValue(ShowObsoleteIndicationProperty))); }
            set { SetValue(ShowObsoleteIndicationProperty, value); }
        }

        public Boolean ShowPICOPedestal
        {
            get { return ((Boolean)(GetValue(ShowPICOPedestalProperty))); }
            set { SetValue(ShowPICOPedestalProperty, value); }
        }

        public Boolean ShowFaceplateEngraving
        {
            get { return ((Boolean)(GetValue(ShowFaceplateEngravingProperty))); }
            set { SetValue(ShowFaceplateEngravingProperty, value); }
        }

        public ColorFinish Finish
        {
            get { return ((ColorFinish)(GetValue(FinishProperty))); }
            set { SetValue(FinishProperty, value); }
        }

        public Boolean ShowBelridorLogo
        {
            get { return ((Boolean)(GetValue(ShowBelridorLogoProperty))); }
            set { SetValue(ShowBelridorLogoProperty, value); }
        }

        public FaceplateEngravingModeType FaceplateEngravingMode
        {
            get { return ((FaceplateEngravingModeType)(GetValue(FaceplateEngravingModeProperty))); }
            set { SetValue(FaceplateEngravingModeProperty, value); }
        }

        public Boolean DisplayPicoPedestal
        {
            get { return ((Boolean)(GetValue(DisplayPicoPedestalProperty))); }
            set { SetValue(DisplayPicoPedestalProperty, value); }
        }

        public FaceplateStyles FaceplateStyle
        {
            get { return ((FaceplateStyles)(GetValue(FaceplateStyleProperty))); }
            set { SetValue(FaceplateStyleProperty, value); }
        }

        public Brush FaceplateColor
        {
            get { return ((Brush)(GetValue(FaceplateColorProperty))); }
            set { SetValue(FaceplateColorProperty, value); }
        }

        public Brush EngravingTextColor
        {
            get { return ((Brush)(GetValue(EngravingTextColorProperty))); }
            set { SetValue(EngravingTextColorProperty, value); }
        }

        public Brush InsertColor
        {
            get { return ((Brush)(GetValue(InsertColorProperty))); }
            set { SetValue(InsertColorProperty, value); }
        }

        public  IMicroWebControlDataProvider EngravingProvider
        {
            get { return (IMicroWebControlDataProvider)GetValue(EngravingProviderProperty); }
            set { SetValue(EngravingProviderProperty,value); }
        }
        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }
        public String EngravingTextboxTag
        {
            get { return (String)GetValue(EngravingTextboxTagProperty); }
            set { SetValue(EngravingTextboxTagProperty, value); }
        }

        public Int32 IndexOfDeviceSelectedForFaceplateEngraving { get; set; }
        /// <summary>
        /// Written only by RaiseEngravingTextBoxSelected and read only when choosing which event to
        /// raise; like the public index above, it has no change notification.
        /// </summary>
        private Boolean IsButtonEngravingTextBoxSelected { get; set; }

        /// <summary>
        /// Notfies that the engraving text box is in focus.
        /// </summary>
        public void RaiseEngravingTextBoxSelected(Object sender, RoutedEventArgs e, Boolean isButtonEngravingTextBoxSSelected)
        {
            // The flag must be stored before the call below, because
            // PublishEngravingTextboxSelectedEvent reads it to pick the event. It stays set until
            // the next call, so it also governs later direct calls of EngravingTextbox_Selected
            // from subclasses.
            IsButtonEngravingTextBoxSelected = isButtonEngravingTextBoxSSelected;
            EngravingTextbox_Selected(sender, e);
        }

        // Provide CLR accessors for the event 
        public event RoutedEventHandler EngravingTextboxSelected
        {
            // Handlers attached here are stored on this list box, so they fire when the event is
            // raised from it or bubbles through it.
            add { AddHandler(EngravingTextboxSelectedEvent, value); }
            remove { RemoveHandler(EngravingTextboxSelectedEvent, value); }
        }
        public event RoutedEventHandler ButtonEngravingTextboxSelected
        {
            add { AddHandler(ButtonEngravingTextboxSelectedEvent, value); }
            remove { RemoveHandler(ButtonEngravingTextboxSelectedEvent, value); }
        }
        protected void EngravingTextbox_Selected(Object sender, RoutedEventArgs e)
        {
            // The sender is cast, not tested, so anything other than a TextBox throws
            // InvalidCastException. Nothing is raised when the box is not focused or has no Tag.
            // For example, a focused box with Tag 1 publishes the string "1".
            if (((TextBox)sender).IsFocused && ((TextBox)sender).Tag != null)
            {
                String tag = ((TextBox)sender).Tag.ToString();
                PublishEngravingTextboxSelectedEvent(tag);
            }
        }

        protected void PublishEngravingTextboxSelectedEvent(String engravingSlotNumber)
        {
            RoutedEventArgs args = new RoutedEventArgs();
            // True selects ButtonEngravingTextboxSelected and false selects
            // EngravingTextboxSelected. Both are raised from this list box with Bubble routing, so
            // ancestors can listen for either.
            args.RoutedEvent = IsButtonEngravingTextBoxSelected ? RealisticControlStationListBox.ButtonEngravingTextboxSelectedEvent :
                                                          RealisticControlStationListBox.EngravingTextboxSelectedEvent;
            if (engravingSlotNumber != null)
            {
                // Handlers receive the slot as a string in e.Source rather than the text box
                // itself.
                args.Source = engravingSlotNumber;
                base.RaiseEvent(args);
            }
        }
        public RealisticControlStationListBox()
            : base()
        {
        }

        #region Dispose Code

        public  void OnDispose()
        {
            // Removes the drag and drop bindings that the drag and drop managers hold for this
            // list box. The class never calls this itself, so its owner has to call it when the
            // list box is discarded.
            DD.DragManager.Instance.RemoveElementsDragBindings(this);
            DD.DropManager.Instance.RemoveElementsDropBindings(this);
        }
        #endregion

    }
}
