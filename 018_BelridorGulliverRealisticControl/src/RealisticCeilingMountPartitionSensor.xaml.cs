/*
 * Code-behind for the ceiling-mount partition sensor picture; it only loads its XAML and, unlike
 * the sibling pictures, passes no resource dictionary name to its base.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticCeilingMountPartitionSensor : RealisticControlBase 
    {
        #region Constructor(s)
        public RealisticCeilingMountPartitionSensor()                                      
        {            
            InitializeComponent();
        }
        #endregion
    }
}
