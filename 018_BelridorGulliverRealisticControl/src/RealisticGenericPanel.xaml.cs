/*
 * Passes the power panel dictionary path to the base constructor and builds a layout that holds
 * only a selection highlight rectangle, with no Device picture.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticGenericPanel : RealisticControlBase
    {
        private const string ResourceDictionaryName = "PowerPanel/PowerPanelResources.xaml";


        #region DependencyProperties

        public RealisticGenericPanel()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
