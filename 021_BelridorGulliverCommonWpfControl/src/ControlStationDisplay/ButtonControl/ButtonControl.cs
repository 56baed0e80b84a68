/*
 * Builds a toggle button that draws one physical keypad button. The constructor merges the button
 * style dictionary and looks up a ButtonDrawingInfo for the button's PhysicalButtonType in a
 * static table shared by all buttons. It then binds an inner canvas to the button's size minus 2,
 * places an LED on that canvas when the button has one, and lets the drawing info set the name,
 * size and look. Each drawing info stores a size and LED offset that are DPI-scaled once, when the
 * table is built. Callers later switch the pressed look with DrawAsClicked/DrawAsUnclicked and the
 * light with DrawLedOn/DrawLedOff.
 */
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.LedControl;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ButtonControl
{
    /// <summary>
    /// It inherits from <see cref="ToggleButton"/> cause there is pressedDown and clicked events
    /// available as part of ToggleButton
    /// </summary>
    public class ButtonControl : ToggleButton
    {
        /// <summary>
        /// Filled once, by the first ButtonControl constructed, and shared afterwards. One
        /// drawing-info instance serves every button of its type, so a subclass must keep no
        /// per-button state. A type missing from the table makes the constructor's lookup throw
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<PhysicalButtonType, ButtonDrawingInfo> buttonDict;

        /// <summary>
        /// Show it gray Button
        /// </summary>
        public static readonly DependencyProperty IsGrayButtonProperty = DependencyProperty.Register("IsGrayButton", typeof(bool), typeof(ButtonControl), new UIPropertyMetadata(false));

        /// <summary>
        /// Show it gray Button
        /// </summary>
        public bool IsGrayButton
        {
            get { return (bool)GetValue(IsGrayButtonProperty); }
            set { SetValue(IsGrayButtonProperty, value); }
        }

        /// <summary>
        /// Content Canvas
        /// </summary>
        public Canvas contentCanvas = new Canvas();

        private readonly ButtonInfo buttonInfo;

        /// <summary>
        /// Gets the button info.
        /// </summary>
        /// <value>
        /// The button information.
        /// </value>
        public ButtonInfo ButtonInfo { get { return buttonInfo; } }

        /// <summary>
        /// The button position information
        /// </summary>
        public readonly ButtonPositionInfo buttonPositionInfo;

        /// <summary>
        /// Set from buttonDict in the constructor and read for the LED offset and the Draw call;
        /// the Maestro methods re-read the same shared entry.
        /// </summary>
        private ButtonDrawingInfo buttonDrawingInfo;

        /// <summary>
        /// Created in the constructor only when buttonInfo.LedInfo is non-null; otherwise it stays
        /// null.
        /// </summary>
        private LedControl.LedControl ledControl;

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonControl"/> class.
        /// </summary>
        /// <param name="buttonInfo">The button information.</param>
        /// <param name="buttonPositionInfo">The button position information.</param>
        /// <param name="button">The button.</param>
        public ButtonControl(ButtonInfo buttonInfo, ButtonPositionInfo buttonPositionInfo, object button)
        {
            this.buttonInfo = buttonInfo;
            this.buttonPositionInfo = buttonPositionInfo;
            this.MouseRightButtonDown += ButtonControl_MouseRightButtonDown;
            this.InitializeButtonDictionary();
            // Apply the button's style dictionary.
            
            System.Windows.ResourceDictionary resource = new System.Windows.ResourceDictionary();
            // Merged into this button's own Resources before Draw runs, so the TryFindResource
            // calls made by the drawing infos find the button styles here. Every button loads its
            // own copy of the dictionary from this component URI.
            resource.Source = new System.Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/ButtonControl/ButtonsStyle.xaml", System.UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resource);

            // For Unassigned the lookup succeeds but yields null, because the table stores null
            // for that type.
            this.buttonDrawingInfo = buttonDict[buttonPositionInfo.PhysicalButtonType];

            // Several Draw implementations set Content again, for example LowButtonDraw with an
            // arrow and MaestroButtonDraw with a TextBlock. That replaces this canvas, and any LED
            // on it, for those buttons.
            this.Content = this.contentCanvas;

            //For IOS-5250 it was added the -2 to the button with and height, that was causing the margins with negative values.
            //Clicking on the HyperLink was causing this error.
            //For compensate -2, these margins were added 

            Binding wbinding = new Binding("Width");
            // The converter makes the canvas 2 smaller than the button: a button Width of 40 gives
            // a canvas width of 38. Until Draw sets Width it is NaN, and NaN - 2 stays NaN, so the
            // canvas sizes automatically until then.
            wbinding.Converter = new ArithmeticConverter();
            wbinding.Source = this;
            this.contentCanvas.SetBinding(FrameworkElement.WidthProperty, wbinding);
            
            Binding hbinding = new Binding("Height");
            hbinding.Converter = new ArithmeticConverter();
            hbinding.Source = this;
            this.contentCanvas.SetBinding(FrameworkElement.HeightProperty, hbinding);


            this.contentCanvas.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            this.contentCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            // With top and left alignment, this margin puts the canvas origin 2 above and to the
            // left of the content origin. The LED margin below adds the 2 back, so LED offsets
            // stay measured from the content origin.
            this.contentCanvas.Margin = new System.Windows.Thickness(-2, -2, 0, 0);

            // Only SeeTouchOnOffButton and PicoButton1 are marked gray; every other type leaves
            // IsGrayButton at its default of false.
            this.IsGrayButton = buttonPositionInfo.PhysicalButtonType == (PhysicalButtonType.SeeTouchOnOffButton) || 
                (buttonPositionInfo.PhysicalButtonType == (PhysicalButtonType.PicoButton1));

                    
            if (buttonInfo.LedInfo != null)
            {
                this.ledControl = Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.LedControl.LedControl.Create(buttonInfo, buttonPositionInfo);
                // The +2 cancels the canvas's -2 margin. For a Maestro button, the LED lands at
                // the scaled -0.28125 plus 2 across and the scaled 0.005 plus 2 down.
                var ledMarginX = (this.buttonDrawingInfo != null ? this.buttonDrawingInfo.LedPositionX : 0) + 2;
                var ledMarginY = (this.buttonDrawingInfo != null ? this.buttonDrawingInfo.LedPositionY : 0) + 2;
                // The LED always starts in the off drawing; later changes go through DrawLedOn and
                // DrawLedOff.
                this.ledControl.DrawLedOff();
                this.ledControl.Margin = new System.Windows.Thickness(ledMarginX, ledMarginY, 0, 0);
                this.ledControl.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                this.ledControl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                this.contentCanvas.Children.Add(this.ledControl);
            }
            // Draw runs last, so the name, style, size and any replacement Content come from the
            // drawing info. Setting Width and Height here also resizes the canvas through the
            // bindings made above.
            if (this.buttonDrawingInfo != null)
            {
                this.buttonDrawingInfo.Draw(this);
            }
        }

        /// <summary>
        /// Right-click only moves keyboard focus to the button and leaves IsChecked alone. The
        /// event is not marked handled, so it keeps routing.
        /// </summary>
        protected void ButtonControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Focus();
        }

        public void DrawAsClicked()
        {
            this.IsChecked = true;
            // IsChecked is set for every type, but only QSMaestroKeypad also redraws its content.
            // The type check keeps the cast to MaestroButtonDraw from running on other drawing
            // infos.
            if (this.buttonPositionInfo.PhysicalButtonType == PhysicalButtonType.MaestroLargeButton)
            {
                // Re-reading the table returns the same shared instance the constructor stored.
                this.buttonDrawingInfo = buttonDict[this.buttonPositionInfo.PhysicalButtonType];
                ((MaestroButtonDraw)this.buttonDrawingInfo).DrawAsClicked(this);
            }
        }

        public void DrawAsUnclicked()
        {
            this.IsChecked = false;
            if (this.buttonPositionInfo.PhysicalButtonType == PhysicalButtonType.MaestroLargeButton)
            {
                this.buttonDrawingInfo = buttonDict[this.buttonPositionInfo.PhysicalButtonType];
                ((MaestroButtonDraw)this.buttonDrawingInfo).DrawAsUnclicked(this);
            }
        }

        /// <summary>
        /// Draws as an LED on
        /// </summary>
        public void DrawLedOn()
        {
            // This is guarded by HasLed, not by ledControl being non-null. The LED's children are
            // cleared before DrawLedOn draws, so the on drawing does not sit beside an earlier
            // one.
            if (buttonInfo.HasLed)
            {
                this.ledControl.Children.Clear();
                this.ledControl.DrawLedOn();
            }
        }

        /// <summary>
        /// Draws as an LED off
        /// </summary>
        public void DrawLedOff()
        {
            // Same pattern as DrawLedOn: check HasLed, clear the LED's children, then draw the off
            // state.
            if (this.buttonInfo.HasLed)
            {
                this.ledControl.Children.Clear();
                this.ledControl.DrawLedOff();
            }
        }

        /// <summary>
        /// Builds the table only while buttonDict is null. Dictionary.Add throws on a duplicate
        /// key, so each type may appear only once. A new PhysicalButtonType needs an entry here
        /// before a button of that type can be constructed.
        /// </summary>
        private void InitializeButtonDictionary()
        {
            if (buttonDict == null)
            {
                buttonDict = new Dictionary<PhysicalButtonType, ButtonDrawingInfo>();
                // Unassigned is stored as null rather than left out, so looking it up does not
                // throw.
                buttonDict.Add(PhysicalButtonType.Unknown, null);
                buttonDict.Add(PhysicalButtonType.QSMaestroKeypadUserDefined, new QSButtonDraw());
                buttonDict.Add(PhysicalButtonType.seeTouchLower, new LowButtonDraw());
                buttonDict.Add(PhysicalButtonType.seeTouchRaise, new RaiseButtonDraw());
                buttonDict.Add(PhysicalButtonType.seeTouch, new SeeTouchDraw());
                // SeeTouchButton, SeeTouchFavoriteButton and SeeTouchOnOffButton each get their
                // own SeeTouchDraw. Of these, only the on/off button is drawn gray, through
                // IsGrayButton.
                buttonDict.Add(PhysicalButtonType.SeeTouchFavoriteButton, new SeeTouchDraw());
                buttonDict.Add(PhysicalButtonType.SeeTouchOnOffButton, new SeeTouchDraw());
                buttonDict.Add(PhysicalButtonType.SeeTouchRaiseLower, new SeeTouchWithIRDraw());
                buttonDict.Add(PhysicalButtonType.Slim, new SlimDraw());
                buttonDict.Add(PhysicalButtonType.Grx8ITRound, new Grx8ITRoundDraw());
                buttonDict.Add(PhysicalButtonType.Grx8ITRaise, new Grx8ITRaiseDraw());
                buttonDict.Add(PhysicalButtonType.Grx8ITLower, new Grx8ITLowerDraw());
                buttonDict.Add(PhysicalButtonType.IRTransmitterHalfHeight, new IRTransmitterHalfHeightDraw());
                buttonDict.Add(PhysicalButtonType.IRTransmitterRaiseLower, new IRTransmitterRaiseLowerDraw());
                // Here the constructor argument picks the color inside IRFavoriteDraw.Draw: orange
                // for Favorite1, gray for Favorite2.
                buttonDict.Add(PhysicalButtonType.CFlrcFavorite, new IRFavoriteDraw(PhysicalButtonType.CFlrcFavorite));
                buttonDict.Add(PhysicalButtonType.MirItfsFavorite, new IRFavoriteDraw(PhysicalButtonType.MirItfsFavorite));
                buttonDict.Add(PhysicalButtonType.SmartKeypad, new SZKeypadDraw());
                buttonDict.Add(PhysicalButtonType.DimmerSwitchButton1, new SZDimmerSwitchDraw(PhysicalButtonType.DimmerSwitchButton1));
                buttonDict.Add(PhysicalButtonType.DimmerSwitchButton2, new SZDimmerSwitchDraw(PhysicalButtonType.DimmerSwitchButton2));
                buttonDict.Add(PhysicalButtonType.StanzaSocketDimmer, new StanzaSocketDimmerDraw());
                buttonDict.Add(PhysicalButtonType.MaestroLargeButton, new MaestroButtonDraw());
                buttonDict.Add(PhysicalButtonType.RepeaterButton, new RepeaterButtonDraw());
                buttonDict.Add(PhysicalButtonType.PicoSeeTouchButton, new PICOseeTouchDraw());
                buttonDict.Add(PhysicalButtonType.PicoButton1, new PICOseeTouchDraw());
                buttonDict.Add(PhysicalButtonType.PICOseeTouchRaise, new PICOseeTouchRaiseDraw());
                buttonDict.Add(PhysicalButtonType.PICOseeTouchLower, new PICOseeTouchLowerDraw());
                buttonDict.Add(PhysicalButtonType.PICOseeTouchFavorite, new PICOseeTouchFavoriteDraw());
                // PicoRaiseButton reuses the same drawer class as SeeTouchRaiseButton, and
                // PicoButton1 shares PICOseeTouchDraw with PicoSeeTouchButton.
                buttonDict.Add(PhysicalButtonType.PicoRaiseButton, new RaiseButtonDraw());
                buttonDict.Add(PhysicalButtonType.PICO2BOnOff, new PICO2BOnOffDraw());
                buttonDict.Add(PhysicalButtonType.PicoButton2BUpperHalf, new PICO2BOnOffDraw());
                buttonDict.Add(PhysicalButtonType.Pico3BFavorite, new PICO3BFavoriteDraw());

            }
        }
    }

    /// <summary>
    /// A <see cref="IValueConverter"/> that handles the subtraction of 2,<br />
    /// so that the buttons appear to have proper padding.
    /// </summary>
    /// IOS-5250  It was added the -2 to the button with and height, that was causing the margins with negative values.
    /// Clicking on the HyperLink was causing this error.
    /// For compensate -2, the drawing are done with 2 less.
    [ValueConversion(typeof(double), typeof(double))]
    public class ArithmeticConverter : IValueConverter
    {
        /// <summary>
        /// Subtracts 2 from the bound size, and ConvertBack adds it back: 40 becomes 38, and 38
        /// returns 40. The value must be a boxed double, or the cast throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value - 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value + 2;
        }

    }

    /// <summary>
    /// This is used to determine the proper placement of the LED on a button depending on the control station layout it is
    /// being inserted into.
    /// </summary>
    public class MarginConverter : IMultiValueConverter
    {
        /// <summary>
        /// Reads values in this order: left, top, LED height, container height, and a bool at index
        /// 4. An unset value counts as 0.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The LED Marging does not need to be compensated for "widthless" control stations.
            if ((bool)values[4] == false)
            {
                return new System.Windows.Thickness(0, 0, 0, 0);
            }
            double left = values[0] == DependencyProperty.UnsetValue ? 0 : (double)values[0];
            double top = values[1] == DependencyProperty.UnsetValue ? 0 : (double)values[1];
            double height = values[2] == DependencyProperty.UnsetValue ? 0 : (double)values[2];
            double containerHeight = values[3] == DependencyProperty.UnsetValue ? 0 : (double)values[3];
            // Moves top down by half the container height minus the LED height. With top 5, height
            // 8 and containerHeight 40, top becomes 5 + (20 - 8) = 17, giving the margin (left,
            // 17, 0, 0).
            top += ((containerHeight / 2) - height);
            return new Thickness(left, top, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only forward conversion is supported; binding back throws NotImplementedException.
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Holds one button type's size and LED offset, already scaled, plus a Draw that applies them
    /// to a ButtonControl. Instances live in ButtonControl's shared table, so one instance serves
    /// every button of its type.
    /// </summary>
    abstract class ButtonDrawingInfo
    {
        private double height;
        private double width;
        private double ledPositionX;
        private double ledPositionY;

        /// <summary>
        /// Height comes before width in both constructors. Without an explicit LED Y, the LED sits
        /// a third of the way down: a height of 0.2 gives an LED Y of about 0.0667 before scaling.
        /// </summary>
        protected ButtonDrawingInfo(double height, double width, double ledPositionX) : this(height, width, ledPositionX, height / 3)
        {
        }

        protected ButtonDrawingInfo(double height, double width, double ledPositionX, double ledPositionY)
        {
            // Height and LED Y go through CalculateDpiY, and width and LED X through
            // CalculateDpiX. The properties therefore return already-scaled values.
            this.height = Belridor.Gulliver.UIFramework.WpfCore.ScreenDpiInfo.CalculateDpiY(height);
            this.width = Belridor.Gulliver.UIFramework.WpfCore.ScreenDpiInfo.CalculateDpiX(width);
            this.ledPositionX = Belridor.Gulliver.UIFramework.WpfCore.ScreenDpiInfo.CalculateDpiX(ledPositionX);
            this.ledPositionY = Belridor.Gulliver.UIFramework.WpfCore.ScreenDpiInfo.CalculateDpiY(ledPositionY);
        }

        public double Height
        {
            get { return height; }
        }

        public double Width
        {
            get { return width; }
        }

        public double LedPositionX
        {
            get { return ledPositionX; }
        }

        public double LedPositionY
        {
            get { return ledPositionY; }
        }

        /// <summary>
        /// Called once, at the end of the ButtonControl constructor, after the LED has been placed.
        /// Implementations set the button's Name and size, and some also set Style, Background or
        /// Content.
        /// </summary>
        public abstract void Draw(ButtonControl bc);
    }

    class Grx8ITLowerDraw : ButtonDrawingInfo
    {
        public Grx8ITLowerDraw() : base(0.2, 0.5, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "Grx8ITLower";
            bc.Style = bc.TryFindResource("ButtonGrx8ITLower") as Style;

            // These local values take precedence over the style's setters for Padding, Background
            // and BorderBrush, so those three stay empty whatever the style declares.
            bc.Padding = new Thickness(0, 0, 0, 0);
            bc.Background = null;
            bc.BorderBrush = null;

            // button size
            bc.Width = this.Width;
            // Before scaling, the button is 0.5 wide by 0.2 high, with the LED at X 0 and Y one
            // third of the height.
            bc.Height = this.Height;
        }
    }

    class Grx8ITRaiseDraw : ButtonDrawingInfo
    {
        public Grx8ITRaiseDraw() : base(0.2, 0.5, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "Grx8ITRaise";
            bc.Style = bc.TryFindResource("ButtonGrx8ITRaise") as Style;

            bc.Padding = new Thickness(0, 0, 0, 0);
            bc.Background = null;
            bc.BorderBrush = null;

            // button size
            bc.Width = this.Width;
            bc.Height = this.Height;
        }
    }

    class Grx8ITRoundDraw : ButtonDrawingInfo
    {
        /// <summary>
        /// Both width and height are 0.125 before scaling, so the round button is square.
        /// </summary>
        public Grx8ITRoundDraw() : base(0.125, 0.125, 0)
        {
        }
        
        public override void Draw(ButtonControl bc)
        {
            bc.Name = "Grx8ITRound";
            bc.Style = bc.TryFindResource("ButtonGrx8ITRound") as Style;

            bc.Padding = new Thickness(0, 0, 0, 0);
            bc.Background = null;
            bc.BorderBrush = null;

            // button size
            bc.Width = this.Width;
            bc.Height = this.Height;
        }
    }

    class IRFavoriteDraw : ButtonDrawingInfo
    {
        private PhysicalButtonType buttonType;

        public IRFavoriteDraw(PhysicalButtonType buttonType) : base(0.46875, 0.46875, 0)
        {
            this.buttonType = buttonType;
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "IRFavorite";
            bc.Style = bc.TryFindResource("ButtonIRFavorite") as Style;

            // Any type other than the two favorites gets no Background here and keeps whatever the
            // style supplies.
            if (buttonType == PhysicalButtonType.MirItfsFavorite)
            {
                bc.Background = (Brush)new BrushConverter().ConvertFromString("#FFC7C7C5");  // gray
            }
            else if (buttonType == PhysicalButtonType.CFlrcFavorite)
            {
                bc.Background = (Brush)new BrushConverter().ConvertFromString("#FFFA6D02");  // orange
            }
            bc.BorderBrush = null;

            bc.Width = this.Width;
            bc.Height = this.Height;
        }
    }

    class IRTransmitterHalfHeightDraw : ButtonDrawingInfo
    {
        public IRTransmitterHalfHeightDraw() : base(0.40625, 0.625, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            // No style resource is looked up here; only the name, a gray background and the size
            // are set.
            bc.Name = "IRTransmitterHalfHeight";

            bc.Background = (Brush)new BrushConverter().ConvertFromString("#FFA8A8A4");    // gray
            bc.Height = this.Height;
            bc.Width = this.Width;
        }
    }

    class IRTransmitterRaiseLowerDraw : ButtonDrawingInfo
    {
        /// <summary>
        /// It has the same height as the half-height button (0.40625) but a narrower width of
        /// 0.15625 before scaling.
        /// </summary>
        public IRTransmitterRaiseLowerDraw() : base(0.40625, 0.15625, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "IRTransmitterHalfHeightDraw";

            bc.Background = (Brush)new BrushConverter().ConvertFromString("#FFA8A8A4");    // gray
            bc.Height = this.Height;
            bc.Width = this.Width;
        }
    }

    class LowButtonDraw : ButtonDrawingInfo
    {
        public LowButtonDraw() : base(0.3125, 0.415, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "seeTouchLower";
            bc.Height = this.Height;
            bc.Width = this.Width;
            // Replacing Content with the arrow drops the content canvas built by the constructor,
            // together with any LED placed on it.
            System.Windows.Shapes.Path downArrow = DrawDownArrow(bc);
            bc.Content = downArrow;
        }

        private Path DrawDownArrow(ButtonControl bc)
        {
            Path pathArrow = new Path();
            pathArrow.Style = bc.TryFindResource("ButtonDownArrow") as Style;
            // Before scaling, the arrow is 0.3 by 0.17, inside a button that is 0.415 wide by
            // 0.3125 high.
            pathArrow.Width = ScreenDpiInfo.CalculateDpiX(0.3);
            pathArrow.Height = ScreenDpiInfo.CalculateDpiY(0.17);

            return pathArrow;
        }
    }

    class MaestroButtonDraw : ButtonDrawingInfo
    {
        /// <summary>
        /// LED Y is passed explicitly as 0.005, and LED X is negative, so the LED is placed left of
        /// the content origin before the +2 adjustment.
        /// </summary>
        public MaestroButtonDraw() : base(0.09375, 0.5, -0.28125, 0.005)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "Maestro";
            bc.Style = bc.TryFindResource("MaestroButton") as Style;
            bc.BorderBrush = Brushes.Black;
            // The button size is fixed at 94 by 222 and does not use the scaled Height and Width
            // given to the base constructor; only the LED offsets are taken from there.
            bc.Width = 94;
            bc.Height = 222;
            // Starts in the unclicked look. The TextBlock this installs replaces the content
            // canvas and any LED on it.
            this.DrawAsUnclicked(bc);
        }

        public void DrawAsClicked(ButtonControl bc)
        {
            TextBlock tb = new TextBlock();
            // Width and Height are read from the button, so this must run after Draw has set them.
            tb.Width = bc.Width;
            tb.Height = bc.Height;
            // The third argument is the angle in degrees: a white-to-cornflower-blue gradient
            // tilted 10 degrees.
            tb.Background = new LinearGradientBrush(Colors.White, Colors.CornflowerBlue, 10);
            bc.Content = tb;
        }

        public void DrawAsUnclicked(ButtonControl bc)
        {
            TextBlock tb = new TextBlock();
            tb.Width = bc.Width;
            tb.Height = bc.Height;
            tb.Background = Brushes.White;
            bc.Content = tb;
        }
    }

    public class PhantomButtonControl : ComboBox
    {
        private readonly ModelInfo modelInfo;

        public ModelInfo ModelInfo { get { return modelInfo; } }

        /// <summary>
        /// Lists the buttons of the device the picker stands for; the selected item is a KeypadButton.
        /// </summary>
        public PhantomButtonControl(object tagDevice, ModelInfo modelInfo)
        {
            this.modelInfo = modelInfo;
            this.Tag = tagDevice;
            this.MergeDictionary();
            this.ItemsSource = (tagDevice as Belridor.Gulliver.DomainObjects.DomainDeviceBase)?.GetChildButtons();
        }

        /// <summary>
        /// Merges the same ButtonsStyle.xaml dictionary that ButtonControl merges, so resources
        /// looked up from this combo box resolve against it.
        /// </summary>
        private void MergeDictionary()
        {
            System.Windows.ResourceDictionary resource = new System.Windows.ResourceDictionary();
            resource.Source = new System.Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/ButtonControl/ButtonsStyle.xaml", System.UriKind.Relative);
            this.Resources.MergedDictionaries.Add(resource);
        }
    }

    class PICO2BOnOffDraw : ButtonDrawingInfo
    {
        /// <summary>
        /// Shared by PICO2BOnOff and PicoButton2BUpperHalf. Before scaling, it is 1.64 high by 1.33
        /// wide, and only the name and size are set.
        /// </summary>
        public PICO2BOnOffDraw() : base(1.64, 1.33, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "PICO2BOnOffDraw";
            bc.Height = this.Height;
            bc.Width = this.Width;
        }
    }

    class PICO3BFavoriteDraw : ButtonDrawingInfo
    {
        /// <summary>
        /// Before scaling, it is 1.43 high by 1.33 wide, with no style or background set.
        /// </summary>
        public PICO3BFavoriteDraw() : base(1.43, 1.33, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "PICO3BFavoriteDraw";
            bc.Height = this.Height;
            bc.Width = this.Width;
        }
    }

    class PICOseeTouchDraw : ButtonDrawingInfo
    {
        /// <summary>
        /// Before scaling, it is 0.9775 high by 1.325 wide. PicoButton1 uses it too and is
        /// additionally marked gray through IsGrayButton.
        /// </summary>
        public PICOseeTouchDraw() : base(0.9775, 1.325, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "PICOseeTouch";
            bc.Height = this.Height;
            bc.Width = this.Width;
        }
    }
}
