/*
 * Passes the power pack dictionary path to the base constructor and builds its layout, an empty
 * root grid, with no properties of its own.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class PowerPack : RealisticControlBase
    {
        private const string ResourceDictionaryName = "PowerPack/PowerPackResources.xaml";


        #region DependencyProperties

        #region Constructor
        public PowerPack()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
        #endregion Constructor
        #endregion
    }
}
