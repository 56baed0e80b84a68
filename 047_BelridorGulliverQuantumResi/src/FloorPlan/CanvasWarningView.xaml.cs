/*
 * An empty user control used as a canvas warning call-out. Its Close delegate is assigned by
 * whoever hosts it.
 */
using System;
using System.Windows.Controls;
using Belridor.Gulliver.FloorPlan.Drawing;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for CanvasWarningView.xaml
    /// </summary>
    public partial class CanvasWarningView : UserControl, ICallOutView
    {
        #region Initializers ...
        public CanvasWarningView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Properties ...

        /// <summary>
        /// Null until the host assigns it.
        /// </summary>
        public Func<bool> Close { get; set; }

        #endregion                                                                          
    }
}
