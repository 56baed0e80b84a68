/*
 * The button drawers that ButtonControl's table names and the first commit does not hold, written from
 * that table and from the drawers beside them in ButtonControl.cs: each sets the button's name and size
 * (the raise button also its arrow, as LowButtonDraw does). The sizes (inches before scaling) are not in the first commit:
 * a full seeTouch button is the width of the raise and lower pair (2 x 0.415) and as high.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Shapes;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ButtonControl
{
    /// <summary>
    /// Passes the same three base values as SeeTouchDraw, SeeTouchWithIRDraw, SZKeypadDraw and
    /// StanzaSocketDimmerDraw, so these buttons differ only in the Name that Draw sets.
    /// </summary>
    class QSButtonDraw : ButtonDrawingInfo
    {
        public QSButtonDraw() : base(0.3125, 0.83, 0.06)
        {
        }

        /// <summary>
        /// Copies the base's Width and Height onto the control and leaves its Content as it was.
        /// </summary>
        public override void Draw(ButtonControl bc)
        {
            bc.Name = "QSButton";
            bc.Width = this.Width;
            bc.Height = this.Height;
        }
    }

    /// <summary>
    /// Its second base value, 0.415, is half the 0.83 that the full-size drawers pass.
    /// </summary>
    class RaiseButtonDraw : ButtonDrawingInfo
    {
        public RaiseButtonDraw() : base(0.3125, 0.415, 0)
        {
        }

        /// <summary>
        /// Unlike most drawers here, this one also replaces the control's Content, so any content
        /// set on it earlier is lost.
        /// </summary>
        public override void Draw(ButtonControl bc)
        {
            bc.Name = "seeTouchRaise";
            bc.Height = this.Height;
            bc.Width = this.Width;
            Path upArrow = new Path();
            // TryFindResource searches up from the control and gives null when no ButtonUpArrow
            // resource is found; the cast with as then leaves the path with no style.
            upArrow.Style = bc.TryFindResource("ButtonUpArrow") as Style;
            // Width and height are converted on their own axes, X and Y, so the arrow follows each
            // screen resolution apart.
            upArrow.Width = ScreenDpiInfo.CalculateDpiX(0.3);
            upArrow.Height = ScreenDpiInfo.CalculateDpiY(0.17);
            bc.Content = upArrow;
        }
    }

    /// <summary>
    /// Both base values are 0.125, so this button is square, and much smaller than the others.
    /// </summary>
    class RepeaterButtonDraw : ButtonDrawingInfo
    {
        public RepeaterButtonDraw() : base(0.125, 0.125, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "RepeaterButton";
            bc.Width = this.Width;
            bc.Height = this.Height;
        }
    }

    class SeeTouchDraw : ButtonDrawingInfo
    {
        public SeeTouchDraw() : base(0.3125, 0.83, 0.06)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "seeTouch";
            bc.Width = this.Width;
            bc.Height = this.Height;
        }
    }

    /// <summary>
    /// Draws the same way as SeeTouchDraw and differs only in the Name it sets.
    /// </summary>
    class SeeTouchWithIRDraw : ButtonDrawingInfo
    {
        public SeeTouchWithIRDraw() : base(0.3125, 0.83, 0.06)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "seeTouchWithIRWindow";
            bc.Width = this.Width;
            bc.Height = this.Height;
        }
    }

    /// <summary>
    /// The only drawer whose first base value is 0.25; the other two values match SeeTouchDraw's.
    /// </summary>
    class SlimDraw : ButtonDrawingInfo
    {
        public SlimDraw() : base(0.25, 0.83, 0.06)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "Slim";
            bc.Width = this.Width;
            bc.Height = this.Height;
        }
    }

    class SZKeypadDraw : ButtonDrawingInfo
    {
        public SZKeypadDraw() : base(0.3125, 0.83, 0.06)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "SZKeypad";
            bc.Width = this.Width;
            bc.Height = this.Height;
        }
    }

    class SZDimmerSwitchDraw : ButtonDrawingInfo
    {
        /// <summary>
        /// Set once by the constructor, and read only by Draw to choose the name.
        /// </summary>
        private PhysicalButtonType buttonType;

        /// <summary>
        /// Whichever half is drawn, both get the same base size of 0.9 and 0.83.
        /// </summary>
        public SZDimmerSwitchDraw(PhysicalButtonType buttonType) : base(0.9, 0.83, 0)
        {
            this.buttonType = buttonType;
        }

        public override void Draw(ButtonControl bc)
        {
            // The two halves of the dimmer's rocker: button 1 the upper, button 2 the lower.
            bc.Name = buttonType == PhysicalButtonType.DimmerSwitchButton1 ? "SZDimmerSwitchUpper" : "SZDimmerSwitchLower";
            // Any button type other than DimmerSwitchButton1, not only the second button, falls
            // through to the lower name above.
            bc.Width = this.Width;
            bc.Height = this.Height;
        }
    }

    class StanzaSocketDimmerDraw : ButtonDrawingInfo
    {
        public StanzaSocketDimmerDraw() : base(0.3125, 0.83, 0.06)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "StanzaSocketDimmer";
            bc.Width = this.Width;
            bc.Height = this.Height;
        }
    }

    /// <summary>
    /// Raise and lower pass the same base values, 0.45 and 1.325, so they draw to the same size and
    /// differ only in name.
    /// </summary>
    class PICOseeTouchRaiseDraw : ButtonDrawingInfo
    {
        /// <summary>
        /// Unlike RaiseButtonDraw, Draw puts no arrow in this button's Content.
        /// </summary>
        public PICOseeTouchRaiseDraw() : base(0.45, 1.325, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "PICOseeTouchRaise";
            bc.Height = this.Height;
            bc.Width = this.Width;
        }
    }

    class PICOseeTouchLowerDraw : ButtonDrawingInfo
    {
        public PICOseeTouchLowerDraw() : base(0.45, 1.325, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "PICOseeTouchLower";
            bc.Height = this.Height;
            bc.Width = this.Width;
        }
    }

    /// <summary>
    /// Both base values are 0.45, giving a square button whose side matches the raise and lower
    /// buttons' first value.
    /// </summary>
    class PICOseeTouchFavoriteDraw : ButtonDrawingInfo
    {
        public PICOseeTouchFavoriteDraw() : base(0.45, 0.45, 0)
        {
        }

        public override void Draw(ButtonControl bc)
        {
            bc.Name = "PICOseeTouchFavorite";
            bc.Height = this.Height;
            bc.Width = this.Width;
        }
    }
}
