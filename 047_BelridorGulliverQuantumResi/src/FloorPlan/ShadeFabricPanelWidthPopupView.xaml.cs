/*
 * Code-behind of the call-out for editing a fabric panel's width: a text box bound to
 * ShadeParameters.Width and an OK button. The host supplies Close. A click outside the popup while
 * it holds mouse capture, the Enter key, and the button each mark the event handled and call
 * Close. When the control itself loses capture, it takes capture back for its subtree unless the
 * pointer is over the button, so later outside clicks still reach MouseDown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ShadeFabricPanelWidthPopupView.xaml
    /// </summary>
    public partial class ShadeFabricPanelWidthPopupView : UserControl, Belridor.Gulliver.FloorPlan.Drawing.ICallOutView
    {
        public ShadeFabricPanelWidthPopupView()
        {
            InitializeComponent();
        }

        public Func<bool> Close
        {
            get;
            set;
        }
        
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Point mousePoint = e.GetPosition(this);
            if (IsMouseClickOutSidePopup(mousePoint) && this.IsMouseCaptured)
            {
                e.Handled = true;
                if (Close != null)
                    Close();
            }
           
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                if (Close != null)
                    Close();
            }
        }

        /// <summary>
        /// Edges are exclusive at the far side: with ActualWidth 120, x = 120 or x = -1 counts as
        /// outside and x = 119 as inside.
        /// </summary>
        private bool IsMouseClickOutSidePopup(Point mousePoint)
        {
           return mousePoint.X < 0 || mousePoint.Y < 0 || mousePoint.X >= ActualWidth || mousePoint.Y >= ActualHeight;
        }
        /// <summary>
        /// Expects a point relative to DoneBtn, so its own ActualWidth and ActualHeight bound the
        /// inside area.
        /// </summary>
        private bool IsMouseClickOutSideButton(Point mousePoint)
        {
            return mousePoint.X < 0 || mousePoint.Y < 0 || mousePoint.X >= DoneBtn.ActualWidth || mousePoint.Y >= DoneBtn.ActualHeight;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (Close != null)
                Close();
        }
        private void UserControl_LostMouseCapture(object sender, MouseEventArgs e)
        {
            if (e.OriginalSource == this)
            {
                // Taking the position relative to the button lets a release on OK give up capture
                // so the button can receive its click.
                Point mousePoint = e.GetPosition(DoneBtn);
                if (IsMouseClickOutSideButton(mousePoint))
                {
                    Mouse.Capture(this, CaptureMode.SubTree);
                }
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusing and selecting the whole value lets typing replace the width at once.
            WidthTextBox.Focus();
            this.WidthTextBox.SelectAll();
        }
    }
}
