/*
 * Code-behind for the device properties popup, which implements ICallOutView only to expose a
 * Close delegate that its host may assign; nothing in this class calls that delegate itself.
 */
using System;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for DevicePropertiesPopupView.xaml
    /// </summary>
    public partial class DevicePropertiesPopupView : ICallOutView
    {
        #region Constructor
        public DevicePropertiesPopupView()
        {
            InitializeComponent(); 
        }
        #endregion
        #region Public Properties
        public Func<bool> Close { get; set; }
        #endregion
    }
}
