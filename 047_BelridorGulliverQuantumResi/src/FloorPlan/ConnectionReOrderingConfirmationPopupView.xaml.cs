/*
 * Code-behind for a popup that closes itself when the left mouse button is released anywhere over
 * it, by calling whatever Close delegate its host has supplied.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ConnectionReOrderingConfirmationPopupView.xaml
    /// </summary>
    public partial class ConnectionReOrderingConfirmationPopupView : ICallOutView
    {
        #region Constructor
        public ConnectionReOrderingConfirmationPopupView()
        {
            InitializeComponent();
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Set by the hosting callout; while it is null a click does nothing, and its bool result
        /// is ignored here.
        /// </summary>
        public Func<bool> Close { get; set; }
        #endregion
        #region Private Methods
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.Close != null)
            {
                this.Close();
            }
        }
        #endregion
    }
    
}
