/*
 * Passes the plug-in power supply dictionary path to the base constructor and builds its layout;
 * it declares no properties of its own.
 */
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPlugInPowerSupply : RealisticControlBase
    {
        private const string ResourceDictionaryName = "PlugInPowerSupply/PlugInPowerSupplyResources.xaml";


        #region DependencyProperties

        #region Constructor
        public RealisticPlugInPowerSupply()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
        #endregion Constructor
        #endregion
    }
}
